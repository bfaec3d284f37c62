/*
 * Drives one player's Rigidbody2D from Rewired axes during MAIN and turns the body to face the
 * input. PlayerData's state decides when input is ignored.
 */
using UnityEngine;
using Rewired;

public class PlayerControl : MonoBehaviour
{
    [HideInInspector]

    public float speed = 5f;
    public int playerId;

    public Transform body;

    private Player player;
    private Rigidbody2D rb;
    private PlayerData playerData;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        playerData = GetComponent<PlayerData>();
        // Binds the Rewired player using playerId as it stands at wake; Initialize repeats this
        // after playerId changes.
        player = ReInput.players.GetPlayer(playerId);
    }

    public void Initialize()
    {
        player = ReInput.players.GetPlayer(playerId);
    }

    // Update is called once per frame
    void Update()
    {
        // A stunned body keeps its knockback velocity in MAIN; outside MAIN every body is stopped
        // below.
        if (playerData.state == PlayerData.State.STUNNED && GameManager.S.cur_state == GameManager.STATE.MAIN) return;

        if(playerData.state != PlayerData.State.USING && GameManager.S.cur_state == GameManager.STATE.MAIN)
        {
            float moveX = player.GetAxis("Horizontal");
            float moveY = player.GetAxis("Vertical");

            Vector2 movement = new Vector2();
            // The angle is measured from straight down: stick right (1, 0) gives atan2(5, 0) =
            // 90°, and stick up (0, 1) gives atan2(0, -5) = 180°.
            float angle = Mathf.Atan2(moveX * speed, -moveY * speed) * Mathf.Rad2Deg;

            if (moveX != 0)
            {
                movement.x = speed * moveX;
            }
            if (moveY != 0)
            {
                movement.y = speed * moveY;
            }

            if (moveX != 0 || moveY != 0)
            {
                // Rotating only on nonzero input keeps the last facing when the stick is released.
                body.rotation = Quaternion.AngleAxis(angle, body.forward);
            }

            // Velocity is replaced each frame rather than added to, so zero input stops the body
            // at once.
            rb.velocity = movement;

        } else
        {
            rb.velocity = Vector2.zero;
        }


    }
}

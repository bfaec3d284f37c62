/*
 * Moves as a physics projectile, expires after travelling a set distance, and resolves trigger
 * hits by what it touched. Opposing bullets wear each other down through a health pool seeded from
 * damage. Shields either reflect the bullet back to the other side or absorb it, while walls and
 * machinery only get sound and hit effects. Any other collider destroys the bullet, after stunning
 * a player it hit. Each bullet runs this logic for its own side of a collision, so both
 * participants update independently.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float damage = 5.0f;
    public float distance = 20.0f;
    public float curDistance;
    public bool isTopTrainBullet = true;

    public bool ____________;

    /// <summary>
    /// True until the first Update, so triggers raised before then are ignored.
    /// </summary>
    private bool invulnFrame = true;

    private float health;

    public Material topBullet;
    public Material bottomBullet;
    public bool shouldBounce;

    public Rigidbody2D rb2d;
    public Vector2 velocity;

    private Flasher flasher;

    private void Initialize(float speed, float damage)
    {
        this.damage = damage;
    }

    // Use this for initialization
    void Start()
    {
        rb2d = gameObject.GetComponent<Rigidbody2D>();
        health = damage;
        flasher = GetComponent<Flasher>();
    }


    // Update is called once per frame
    void Update()
    {
        if(invulnFrame)
        {
            invulnFrame = false;
        }
    }


    void FixedUpdate()
    {
        // Accumulates travelled distance from the current speed; at speed 10 with distance 20 the
        // bullet is destroyed after about two seconds.
        curDistance += Time.deltaTime * rb2d.velocity.magnitude;
        if(curDistance >= distance)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if(invulnFrame)
        {
            return;
        }

        //if bullet hits bullet
        if(coll.gameObject.GetComponent<Bullet>())
        {
            Bullet otherBullet = coll.gameObject.GetComponent<Bullet>();

            // Only bullets from opposite trains interact. When damage 5 meets damage 3, this
            // bullet keeps 2 health, while the other is destroyed because 3 is not above 5.
            if (otherBullet.isTopTrainBullet != isTopTrainBullet)
            {
                if (health > otherBullet.damage)
                {
                    health -= otherBullet.damage;
                }
                else
                {
                    Destroy(gameObject);
                    // Bullets named Laser(Clone) skip the spawned hit effect and sound, here and
                    // in the branches below.
                    if (name != "Laser(Clone)")
                    {
                        Instantiate(GameManager.S.hit["BulletHit"], transform.position, transform.rotation);
                    }
                }
                if (flasher != null)
                {
                    flasher.FlashOneShot(Constants.BulletFlashDuration);
                }
            }
        }

        else if (coll.gameObject.GetComponent<ControllableShield>())
        {
            if (shouldBounce)
            {
                coll.gameObject.GetComponent<ControllableShield>().PlayRandomBounceSound();
                // Reflecting off a downward normal flips only the vertical component, so (2, -5)
                // becomes (2, 5); the bullet then switches sides and material.
                Vector2 newVelocity = Vector2.Reflect(rb2d.velocity, Vector2.down);
                rb2d.velocity = newVelocity;
                velocity = newVelocity;
                isTopTrainBullet = !isTopTrainBullet;

                SpriteRenderer sprR = GetComponent<SpriteRenderer>();
                sprR.material = (isTopTrainBullet) ? topBullet : bottomBullet;
                // Updates the flasher's default material so flashing returns to the new side's
                // material.
                flasher.matDefault = sprR.material;
            }
            else
            {
                if (name != "Laser(Clone)")
                {
                    coll.gameObject.GetComponent<ControllableShield>().PlayRandomSound();
                    Instantiate(GameManager.S.hit["ShieldHit"], transform.position, transform.rotation);
                }

                ControllableShield shield = coll.gameObject.GetComponent<ControllableShield>();
                // A bullet leaves its own side's shield without being destroyed; on an enemy shield
                // the shield's TakeDamage destroys it.
                if (shield.isTopCar == isTopTrainBullet)
                {
                    return;
                }
            }
        }
        else if (coll.gameObject.GetComponent<WallUpgrade>())
        {
            // Walls and vital machinery only play a sound and spawn an effect here; the bullet
            // itself is not destroyed in these branches.
            if (name != "Laser(Clone)")
            {
                coll.gameObject.GetComponent<WallUpgrade>().PlayRandomSound();
                Instantiate(GameManager.S.hit["WallHit"], transform.position, transform.rotation);
            }
        }
        else if (coll.gameObject.GetComponent<TrainVitalMachinery>())
        {
            if (name != "Laser(Clone)")
            {
                coll.gameObject.GetComponent<TrainVitalMachinery>().PlayRandomSound();
                Instantiate(GameManager.S.hit["VitalHit"], transform.position, transform.rotation);
            }
        }
        else
        {
            // Any collider not matched above destroys the bullet. A player it hits is stunned only
            // if not already stunned, leaves any terminal in use first, and is pushed at 30% of
            // the bullet's velocity.
            if (coll.tag == "Player")
            {
                PlayerData pd = coll.gameObject.GetComponent<PlayerData>();
                Rigidbody2D playerBody = coll.gameObject.GetComponent<Rigidbody2D>();

                //Stun
                if (pd.state != PlayerData.State.STUNNED)
                {
                    if (pd.curTerminal != null && pd.state == PlayerData.State.USING)
                    {
                        pd.LeaveTerminal();
                    }
                    pd.Stun();
                    playerBody.velocity = rb2d.velocity * 0.3f;
                }
            }
            Destroy(gameObject);
        }
    }
}

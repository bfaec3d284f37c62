using UnityEngine;
using Rewired;

public class PlayerData : MonoBehaviour
{

    public float maxSpeed;
    private PlayerControl playerControl;
    public TrainData trainData;
    public Transform spriteTransform;
    private Rewired.Player player;

    public enum State
    {
        WALKING,
        USING,
        STUNNED,
    };

    private Vector2 movementInputInfo;
    private bool[] controllerInputInfo;

    public State state = State.WALKING;
    public float stunnedDur = 0f;

    public float speedFraction = 500;

    public float stunnedTimer = 0.25f;

    public TerminalData curTerminal = null;

    public bool stateInit = true;

    public bool _______________;

    /// <summary>
    /// Only this path sets stateInit. Stun and the terminal code write state directly.
    /// </summary>
    public void change_state(State newState) {
        state = newState;
        stateInit = true;
    }


    void Start()
    {
        // The player must be nested under an object with TrainData.
        trainData = GetComponentInParent<TrainData>();
        // Assumes the first child is the sprite.
        spriteTransform = gameObject.transform.GetChild(0);
        state = State.WALKING;
        playerControl = GetComponent<PlayerControl>();
        player = Rewired.ReInput.players.GetPlayer(playerControl.playerId);
    }

    // Update is called once per frame
    void Update()
    {
        // ignore any input if not playing
        if (GameManager.S.cur_state != GameManager.STATE.MAIN) return;
        
        if(state != State.STUNNED)
        {
            ProcessTerminalUse();
        } else
        {
            // The stun wears off after stunnedTimer seconds of MAIN-state frames. The early return
            // above pauses it outside MAIN.
            stunnedDur += Time.deltaTime;

            if(stunnedDur >= stunnedTimer)
            {
                state = State.WALKING;
                stunnedDur = 0f;
            }
        }

    }

    void ProcessTerminalUse()
    {
        if (curTerminal)
        {
            // if current player using terminal, pass along input it receives
            if (state == State.USING)
            {
                // Leave terminal by pressing B
                if (player.GetButtonDown("B"))
                {
                    LeaveTerminal();
                }
                else
                {
                    // Input is forwarded only on frames without a B press, so the exit press never
                    // reaches the terminal.
                    curTerminal.ReceivePlayerInput(player);
                }
            } 
            // otherwise, see if player has indicated they want to use terminal
            else
            {
                // Access terminal by pressing A
                if (curTerminal.currentPlayer == null && player.GetButtonUp("A") 
                        && state == State.WALKING)
                {
                    // Prevent player from movement and indicate they're using terminal now
                    transform.position = curTerminal.transform.position;
                    // Enlarged while at the terminal. LeaveTerminal restores scale 1 but not
                    // rotation.
                    this.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
                    this.transform.rotation = Quaternion.Euler(0, 0, 0);

                    curTerminal.ReceivePlayerInput(player);
                    curTerminal.access();
                    state = State.USING;
                }

                // add upgrade slot by pressing X (will only add one slot)
                if (curTerminal.currentPlayer == null && player.GetButtonUp("X")
                        && state == State.WALKING)
                {
                    // Resets only an idle, non-repair terminal that is OPEN or BUILD, and leaves
                    // it OPEN.
                    if (curTerminal.state == TerminalData.State.OPEN
                            || curTerminal.state == TerminalData.State.BUILD)
                    {
                        if (curTerminal.GetComponent<RepairTerminal>() == null)
                        {
                            curTerminal.ResetUpgrade();
                            curTerminal.state = TerminalData.State.OPEN;
                        }
                    }                    
                }
            }
        }
    }

    public void LeaveTerminal()
    {
        // Requires curTerminal to be set.
        curTerminal.leave();
        curTerminal = null;

        // put player back down to normal state
        state = State.WALKING;
        this.transform.localScale = new Vector3(1f, 1f, 1f);

    }

    public void Stun()
    {
        // Sets state directly. stateInit and curTerminal are left as they are, and recovery
        // returns to WALKING.
        state = State.STUNNED;
    }
}

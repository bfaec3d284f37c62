/*
 * Base lifecycle for train upgrades, moving through PREVIEW, BUILD, READY, USE and COOLDOWN.
 * FixedUpdate holds back every state handler until curCoolDownTime exceeds coolDown, then calls
 * the handler for the current state each step. DoBuild and DoCooldown drive the built-in
 * transitions, and subclasses supply DoReady, DoUse and TakeDamage. The state setter keeps active
 * and the object's alpha in step with each change, and ReceiveUserInput stores the controlling
 * player that decides where a finished build goes.
 */
using UnityEngine;

public abstract class TrainUpgrade : MonoBehaviour, IDamageable
{
    public bool ____TRAIN_UPGRADE____;

    public enum State { PREVIEW, BUILD, READY, COOLDOWN, USE};

    public bool active;
    public bool autoUse;
    public bool _______________;
    public float buildTime = 5f;
    public float removeTime = 3f;

    public bool usable = true;

    public float health = 100f;
    public float curActiveTime;
    public float activeTime = 10f;

    public float coolDown = 1f;
    public float curCoolDownTime;
    public float curBuildTime;

    [SerializeField]
    private State _state = State.READY;

    public State state
    {
        get { return _state; }
        set
        {
            // BUILD restarts the build timer even when already building. READY and USE set active
            // before the same-state check, while the alpha changes only on a real transition.
            switch (value)
            {
                case State.PREVIEW:
                    if (_state == value)
                    {
                        return;
                    }
                    Utilities.set_object_alpha(gameObject, Constants.TrainUpgradePreviewAlpha);
                    break;
                case State.BUILD:
                    curBuildTime = 0f;
                    break;
                case State.READY:
                    active = false;
                    if (_state == value)
                    {
                        return;
                    }
                    Utilities.set_object_alpha(gameObject, Constants.TrainUpgradeBuiltAlpha);
                    break;
                case State.COOLDOWN:
                    break;
                case State.USE:
                    active = true;
                    if (_state == value)
                    {
                        return;
                    }
                    Utilities.set_object_alpha(gameObject, Constants.TrainUpgradeBuiltAlpha);
                    break;
            }
            _state = value;
        }
    }

    public Rewired.Player currentPlayer = null;

    CircleCollider2D coll;

    public float burnOutTime;

    protected float curHealth;

    protected Flasher flasher;

    public virtual void Start()
    {
        coll = GetComponent<CircleCollider2D>();
        state = State.PREVIEW;
        flasher = GetComponent<Flasher>();
        // Starting at coolDown means the first fixed step moves the timer past it, so handlers run
        // from the second step. With coolDown 1 and a 0.02 step, the timer goes from 1 to 1.02 and
        // then dispatches.
        curCoolDownTime = coolDown;
        curHealth = health;
    }


    public virtual void Update()
    {
        if (coll != null)
        {
            // The circle collider is off while previewing or building, so an unbuilt upgrade
            // cannot be hit.
            if (state == State.PREVIEW || state == State.BUILD)
            {
                coll.enabled = false;
            }
            else
            {
                coll.enabled = true;
            }
        }
    }

    public virtual void FixedUpdate()
    {
        // While the timer is at or below coolDown, it only counts up and no state handler runs.
        if (curCoolDownTime <= coolDown)
        {
            curCoolDownTime += Time.deltaTime;
        }
        else
        {
            //state controller for child classes
            switch (state)
            {
                case State.PREVIEW:
                    DoPreview();
                    break;
                case State.BUILD:
                    DoBuild();
                    break;
                case State.READY:
                    DoReady();
                    break;
                case State.COOLDOWN:
                    DoCooldown();
                    break;
                case State.USE:
                    DoUse();
                    break;
            }
        }
    }

    public virtual void DoPreview()
    {

    }

    public virtual void DoBuild()
    {
        curBuildTime += Time.deltaTime;
        if (curBuildTime >= buildTime)
        {
            // A finished build goes straight to USE when a player is assigned, otherwise to READY.
            state = (currentPlayer != null) ? State.USE : State.READY;
        }
        // Alpha fades in with build progress but never drops below the preview alpha; with
        // buildTime 5, at 2.5 seconds it is 0.5 unless the preview alpha is higher.
        Utilities.set_object_alpha(gameObject, Mathf.Max(Constants.TrainUpgradePreviewAlpha, curBuildTime / buildTime));
    }

    public virtual void DoCooldown()
    {
        curCoolDownTime += Time.deltaTime;
        if (curCoolDownTime >= coolDown)
        {
            // Returns to USE only if still active, which the READY and USE setters maintain.
            if (active)
            {
                state = State.USE;
            }
            else
            {
                state = State.READY;
            }
        }
    }

    public void ReceiveUserInput(Rewired.Player player)
    {
        currentPlayer = player;
    }

    public virtual float GetHealth()
    {
        return curHealth;
    }

    public virtual bool IsDestroyed()
    {
        return curHealth <= 0;
    }

    public abstract void DoReady();

    public abstract void DoUse();

    public abstract void TakeDamage(float damage);
}

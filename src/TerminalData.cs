/*
 * Runs one upgrade slot on a train as a state machine that Update advances every frame. OPEN
 * idles, SELECT lets the present player cycle through preview prefabs loaded from a Resources
 * folder chosen by type, BUILD waits for the upgrade's own build to finish, CONTROL forwards input
 * to it, and REMOVE tears it down. Trigger contacts bind a PlayerData to this terminal, and access
 * and leave move between states when a player starts or stops using it. The terminal owns at most
 * one instantiated upgrade through curTrainUpgradeObj and curTrainUpgrade. It keeps
 * TrainData.weaponsNum in step as weapons are committed, removed or shot down.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;
using UnityEngine.UI;

public class TerminalData : MonoBehaviour {
    /// <summary>
    /// REMOVE is reached only from DoControl by holding X, and DoRemove passes straight back to
    /// SELECT.
    /// </summary>
    public enum State {
        OPEN,
        SELECT,
        BUILD,
        CONTROL,
        REMOVE
    };
    /// <summary>
    /// Start uses Type to pick both the prefab folder and the action tip text.
    /// </summary>
    public enum Type {
        ATTACK,
        DEFEND,
        REPAIR,
        CONDUCTOR
    };
    /// <summary>
    /// Label for the A-button tip, shown to a player at this terminal unless it holds a weapon in
    /// OPEN or BUILD.
    /// </summary>
    private string action_text = string.Empty;
    public bool _TERMINAL_DATA_;
    public State state;
    public Type type;
    public Player currentPlayer;

    public bool active = true;
    public GameObject curTrainUpgradeObj;

    /// <summary>
    /// Filled in Start. curTrainUpgradeIndex wraps within its Count in DoSelect, and
    /// CreateUpgradeObject indexes it directly, so the folder needs at least one prefab.
    /// </summary>
    private List<GameObject> trainUpgradeList;
    private int curTrainUpgradeIndex;
    public TrainUpgrade curTrainUpgrade;

    public GameObject terminalCanvasObj;
    protected TerminalCanvas terminalCanvas;
    /// <summary>
    /// Seconds the stick has been held past 0.5 since the last index change. Zero means the next
    /// push moves the selection at once.
    /// </summary>
    private float cycleThresholdDuration = 0f;
    /// <summary>
    /// Drops by 0.02 on each Update while above -1, and the running value is handed to
    /// TerminalCanvas.HideUpgradeHealth.
    /// </summary>
    public float displayUpgradeHealthTime;

    private float upgradeBuildTime;
    private float curRemoveTime;

    protected AudioSource audioSource;
    public ParticleSystem gunDestroy;

    AudioClip[] repairClips;
    /// <summary>
    /// Seconds since the last build sound in DoBuild. It carries over between builds.
    /// </summary>
    float buildSoundInterval;

    protected virtual void Awake() {
        state = State.OPEN;
        terminalCanvas = terminalCanvasObj.GetComponent<TerminalCanvas>();
        audioSource = GetComponent<AudioSource>();

        // Loaded once. PlayRandomRepairClip picks from this array, so the folder must hold at
        // least one clip.
        repairClips = Resources.LoadAll<AudioClip>("Sounds/_Repair");
    }

    protected virtual void Start() {
        string folderpath = string.Empty;
        switch (type) {
            case Type.ATTACK:
                folderpath = "Prefabs/TrainUpgrades/Weapons";
                action_text = "Build";
                break;
            case Type.DEFEND:
                folderpath = "Prefabs/TrainUpgrades/Defense";
                action_text = "Shield";
                break;
            case Type.REPAIR:
                folderpath = "Prefabs/TrainUpgrades/Repairs";
                action_text = "Repair";
                break;
            case Type.CONDUCTOR:
                folderpath = "Prefabs/TrainUpgrades/Conductor";
                action_text = "Speed";
                break;
            default:
                break;
        }
        curTrainUpgradeIndex = 0;
        trainUpgradeList = new List<GameObject>(Resources.LoadAll<GameObject>(folderpath));
        // For defend, repair and conductor terminals the upgrade exists from the start and sits
        // READY, so access goes straight to CONTROL. Attack terminals start empty and go through
        // SELECT.
        if(type == Type.CONDUCTOR || type == Type.REPAIR || type == Type.DEFEND) {
            if(curTrainUpgradeObj == null) {
                CreateUpgradeObject();
                curTrainUpgrade.state = TrainUpgrade.State.READY;
                state = State.OPEN;
            }
            
        }
    }
    
    /// <summary>
    /// TrainData calls this with true when weaponsNum reaches 4 and with false when it returns to
    /// 3. A terminal that already holds an upgrade stays usable at the limit, so only empty ones
    /// are dimmed to 30% alpha and blocked in access.
    /// </summary>
    public void setActiveStatus(bool limitReached) {
        if(curTrainUpgradeObj == null && limitReached) {
            active = false;
            Utilities.set_object_alpha(gameObject, 0.3f);
            return;
        }
        active = true;
        Utilities.set_object_alpha(gameObject, 1f);
    }

    public bool can_build(int upgradeIndex) {
        return true;
    }

    protected virtual void Update() {
        switch (state) {
            case State.OPEN:
                DoOpen();
                break;
            case State.SELECT:
                DoSelect();
                break;
            case State.BUILD:
                DoBuild();
                break;
            case State.CONTROL:
                DoControl();
                break;
            case State.REMOVE:
                DoRemove();
                break;
            default:
                break;
        }
        // The cooldown bar is drawn only while a placed upgrade is cooling down. Cooldowns of 1 or
        // less are never drawn.
        if (curTrainUpgrade && curTrainUpgrade.curCoolDownTime < curTrainUpgrade.coolDown && curTrainUpgrade.state != TrainUpgrade.State.PREVIEW && curTrainUpgrade.coolDown > 1) {
            terminalCanvas.SetProgressFill(curTrainUpgrade.curCoolDownTime, curTrainUpgrade.coolDown);
        }

        if (displayUpgradeHealthTime > -1.0f) {
            displayUpgradeHealthTime -= 0.02f;
            // Health above 1 and at most 30 keeps the health display at a fixed 1.0; otherwise it
            // follows the draining timer.
            if (terminalCanvas.upgradeFill && curTrainUpgrade && curTrainUpgrade.GetHealth() > 1 && (curTrainUpgrade.GetHealth() <= 30))
            {
                terminalCanvas.HideUpgradeHealth(1.0f);
            } else if(terminalCanvas.upgradeFill)
            {
                terminalCanvas.HideUpgradeHealth(displayUpgradeHealthTime);
            }
        }

    }

    public void ReceivePlayerInput(Player player) {
        currentPlayer = player;
    }

    /// <summary>
    /// An empty terminal goes to SELECT with Build and Select tips. A READY upgrade switches to USE
    /// with the terminal in CONTROL. Any other upgrade state leaves everything unchanged.
    /// </summary>
    public virtual void access() {
        if (!active)
            return;
        if (curTrainUpgradeObj == null) {//if no trainUpgrades have been built, build one.
            state = State.SELECT;
            terminalCanvas.ResetTips();
            terminalCanvas.SetTip(0, "Build", terminalCanvas.aButtSprite);
            terminalCanvas.SetTip(1, "Select", terminalCanvas.lStickSprite);
        }
        else if (curTrainUpgrade.state == TrainUpgrade.State.READY) {
            curTrainUpgrade.state = TrainUpgrade.State.USE;
            state = State.CONTROL;
            terminalCanvas.ResetTips();
            terminalCanvas.SetTip(0, "Exit", terminalCanvas.bButtSprite);
        }
        else if (curTrainUpgrade.state == TrainUpgrade.State.COOLDOWN) {
            //do nothing
        }
    }

    /// <summary>
    /// A preview is discarded. An upgrade still building keeps going with the terminal left in
    /// BUILD, so DoBuild parks it READY once no player is present. Any other upgrade is set READY
    /// and inactive. The player reference is cleared in every case.
    /// </summary>
    public virtual void leave() {
        if (curTrainUpgrade != null) {
            curTrainUpgrade.currentPlayer = null;
            if (curTrainUpgrade.state == TrainUpgrade.State.PREVIEW) {
                state = State.OPEN;
                ResetUpgrade();
            }
            else if (curTrainUpgrade.state == TrainUpgrade.State.BUILD) {
                //Do Nothing
            }
            else {
                state = State.OPEN;
                curTrainUpgrade.active = false;
                curTrainUpgrade.state = TrainUpgrade.State.READY;
            }
        }
        currentPlayer = null;
        terminalCanvas.ResetTips();
    }

    /// <summary>
    /// Weapons reach this through the parentTerminal link set in CreateUpgradeObject. The broken
    /// object is not destroyed here. A player who is still present drops to SELECT to pick a
    /// replacement, which first clears the old object through ResetUpgrade.
    /// </summary>
    public void UpgradeDestroyed() {
        if (gunDestroy != null)
        {
            gunDestroy.Play();
        }
        terminalCanvas.HideProgress();
        // Only weapons report their destruction here.
        transform.root.GetComponent<TrainData>().weaponsNum--;
        if (currentPlayer != null) {
            state = State.SELECT;
        }
        else {
            state = State.OPEN;
        }
    }

    /// <summary>
    /// Destroys the instance and clears both references together. Does nothing when the slot is
    /// empty.
    /// </summary>
    public void ResetUpgrade() {
        if (curTrainUpgradeObj) {
            // A weapon counts from the moment it is committed to be built; previews don't, and a
            // shot-down one was already uncounted by UpgradeDestroyed.
            if (curTrainUpgradeObj.GetComponent<ControllableWeapon>() && curTrainUpgrade.state != TrainUpgrade.State.PREVIEW && !curTrainUpgrade.IsDestroyed()) {
                transform.root.GetComponent<TrainData>().weaponsNum--;
            }
            UnityEngine.Object.Destroy(curTrainUpgradeObj);
            curTrainUpgradeObj = null;
            curTrainUpgrade = null;
            terminalCanvas.HideProgress();
        }
    }

    /// <summary>
    /// Any preview still present while idle is discarded. An upgrade that is building keeps its
    /// progress bar updated even with nobody at the terminal.
    /// </summary>
    protected virtual void DoOpen() {
        if (curTrainUpgrade && curTrainUpgrade.state == TrainUpgrade.State.PREVIEW) {
            ResetUpgrade();
        }
        if (curTrainUpgrade && curTrainUpgrade.state == TrainUpgrade.State.BUILD) {
            terminalCanvas.SetProgressFill(curTrainUpgrade.curBuildTime, curTrainUpgrade.buildTime);
        }
    }

    protected virtual void DoSelect() {
        if (currentPlayer != null) {
            //Check for scrolling through items
            if (Mathf.Abs(currentPlayer.GetAxis("Horizontal")) > 0.5) {
                int oldID = curTrainUpgradeIndex;
                //Right
                if (currentPlayer.GetAxis("Horizontal") > 0f) {
                    // A push made while the timer is 0 moves at once. The timer is then reset and
                    // grows by deltaTime, so holding the stick steps again only after it passes
                    // Constants.TerminalUpgradeCycleDuration.
                    if (cycleThresholdDuration > Constants.TerminalUpgradeCycleDuration || cycleThresholdDuration == 0f) {
                        curTrainUpgradeIndex = (curTrainUpgradeIndex + 1) % trainUpgradeList.Count;
                    }
                }
                //Left
                if (currentPlayer.GetAxis("Horizontal") < 0f) {
                    if (cycleThresholdDuration > Constants.TerminalUpgradeCycleDuration || cycleThresholdDuration == 0f) {
                        // Left from 0 wraps to the last entry: with 3 prefabs, 0 becomes 2. Right
                        // from 2 gives (2 + 1) % 3 = 0.
                        curTrainUpgradeIndex = curTrainUpgradeIndex == 0 ? trainUpgradeList.Count - 1 : curTrainUpgradeIndex - 1;
                        curTrainUpgradeIndex %= trainUpgradeList.Count;
                    }
                }
                // Changing the selection destroys the old preview, and the empty-slot check below
                // instantiates the new one in the same frame.
                if (oldID != curTrainUpgradeIndex) {
                    ResetUpgrade();
                    cycleThresholdDuration = 0f;
                }
                cycleThresholdDuration += Time.deltaTime;
            }
            else {
                cycleThresholdDuration = 0f;
            }

            // can_build returns true for every index, so a preview appears whenever the slot is
            // empty.
            if (can_build(curTrainUpgradeIndex)) {
                if (curTrainUpgradeObj == null) {
                    CreateUpgradeObject();
                }
            }

            // A commits the preview: the terminal and the upgrade both enter BUILD. A weapon
            // counts toward weaponsNum from this point, and ResetUpgrade undoes that count if it
            // is removed later.
            if (currentPlayer.GetButtonDown("A")) {
                if (curTrainUpgradeObj) {
                    terminalCanvas.ResetTips();
                    terminalCanvas.SetTip(0, "Exit", terminalCanvas.bButtSprite);
                    state = State.BUILD;
                    curTrainUpgradeObj.GetComponent<TrainUpgrade>().state = TrainUpgrade.State.BUILD;
                    if (curTrainUpgradeObj.GetComponent<ControllableWeapon>()) {
                        transform.root.GetComponent<TrainData>().weaponsNum++;
                    }
                    if (currentPlayer != null) {
                        curTrainUpgrade.active = true;
                    } else {
                        curTrainUpgrade.active = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns the selected prefab as a child of this terminal in PREVIEW state, offset 0.53 times
    /// the terminal's up y.
    /// </summary>
    protected virtual void CreateUpgradeObject() {
        Vector3 instantiatePos = this.transform.position;
        curTrainUpgradeObj = trainUpgradeList[curTrainUpgradeIndex];
        instantiatePos.y += this.transform.up.y * .53f;
        Quaternion rotation = Quaternion.identity;
        
        GameObject trainTopOrBot = transform.parent.parent.gameObject;
        // Terminals whose grandparent is named Train_top spawn upgrades turned 180 degrees.
        if(trainTopOrBot.name == "Train_top") {
            rotation = Quaternion.Euler(0, 0, 180);
        }
        curTrainUpgradeObj = Instantiate(curTrainUpgradeObj, instantiatePos, rotation, this.transform);
        curTrainUpgrade = curTrainUpgradeObj.GetComponent<TrainUpgrade>();
        curTrainUpgrade.state = TrainUpgrade.State.PREVIEW;
        ControllableWeapon weapon = curTrainUpgradeObj.GetComponent<ControllableWeapon>();
        // Gives weapons the back link they use to call UpgradeDestroyed.
        if(weapon) {
            weapon.parentTerminal = this;
        }
    }

    protected virtual void DoBuild() {
        terminalCanvas.SetProgressFill(curTrainUpgrade.curBuildTime, curTrainUpgrade.buildTime);
        buildSoundInterval += Time.deltaTime;
        // Plays a repair clip each time the accumulated time passes Constants.BuildSoundInterval.
        if (buildSoundInterval > Constants.BuildSoundInterval) {
            PlayRandomRepairClip();
            buildSoundInterval = 0f;
        }
        // The upgrade leaves BUILD on its own. Once it is READY or USE, the terminal hands it to
        // the player present, or parks it READY and inactive in OPEN if nobody is there.
        if (curTrainUpgrade.state == TrainUpgrade.State.READY ||
            curTrainUpgrade.state == TrainUpgrade.State.USE) {
            if (currentPlayer != null) {
                state = State.CONTROL;
                curTrainUpgrade.active = true;
                curTrainUpgrade.state = TrainUpgrade.State.USE;
            }
            else {
                state = State.OPEN;
                curTrainUpgrade.active = false;
                curTrainUpgrade.state = TrainUpgrade.State.READY;
            }
        }
    }

    /// <summary>
    /// curRemoveTime counts how long X is held and is reset when X is released, so holding X for
    /// longer than removeTime reaches REMOVE.
    /// </summary>
    protected virtual void DoControl() {
        float removeTime = curTrainUpgrade.removeTime;
        if (currentPlayer != null) {
            if (currentPlayer.GetButton("X")) {
                curRemoveTime += Time.deltaTime;
                if (curRemoveTime > removeTime) {
                    state = State.REMOVE;
                }
            }
            else {
                curRemoveTime = 0f;
            }
            // Input reaches the upgrade every frame, including the frame in which the X hold
            // passes removeTime.
            curTrainUpgrade.ReceiveUserInput(currentPlayer);
        }
    }

    /// <summary>
    /// Finishes in a single frame: sound, then ResetUpgrade (which uncounts a committed weapon),
    /// then SELECT so the player can choose again.
    /// </summary>
    protected virtual void DoRemove() {
        PlayRandomRepairClip();
        ResetUpgrade();
        state = State.SELECT;
    }

    void OnTriggerStay2D(Collider2D other) {
        if (other.tag == "Player") {
            // A player already bound to a terminal is left alone, so the first terminal whose
            // trigger they stay in claims them.
            if (other.gameObject.GetComponent<PlayerData>().curTerminal == null) {
                other.gameObject.GetComponent<PlayerData>().curTerminal = this;
                terminalCanvasObj.SetActive(true);
                if (other.gameObject.GetComponent<PlayerData>().state == PlayerData.State.WALKING) { //Temporarily only working when both is in an idle state
                    // A weapon in OPEN or BUILD offers Remove on X and Attack on A. Otherwise tip
                    // 1 is cleared and A shows this terminal type's action text.
                    if (this.curTrainUpgrade != null && (state == State.OPEN || state == State.BUILD) && (this.curTrainUpgrade.GetComponent<ControllableWeapon>() != null)) {
                        terminalCanvas.SetTip(1, "Remove", terminalCanvas.xButtSprite);
                        terminalCanvas.SetTip(0, "Attack", terminalCanvas.aButtSprite);
                    }
                    else {
                        terminalCanvas.ResetTip(1);
                        terminalCanvas.SetTip(0, action_text, terminalCanvas.aButtSprite);
                    }
                }
            }
        }
    }
    void OnTriggerExit2D(Collider2D other) {
        if (other.tag == "Player") {
            // Clears curTerminal without checking which terminal the player was bound to.
            other.gameObject.GetComponent<PlayerData>().curTerminal = null;
            terminalCanvasObj.GetComponent<TerminalCanvas>().ResetTips();
        }
    }

    protected void PlayRandomRepairClip() {
        // The integer Random.Range excludes its upper bound, so the index stays within the array.
        int randomClipIndex = Random.Range(0, repairClips.Length);
        AudioClip clip = repairClips[randomClipIndex];
        audioSource.PlayOneShot(clip, .8f);
    }
}

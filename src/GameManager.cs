/*
 * Runs the match flow as a state machine: menu, tutorial slideshow, three-second countdown, main
 * phase, and a game-over screen that reloads the scene. Update polls Rewired input in MENU and
 * TUTORIAL, then applies any pending new_state and runs that state's entry action once. The
 * coroutines those actions start later write new_state themselves, so each phase hands off to the
 * next. Other scripts read the static S and cur_state to gate movement and input. During MAIN it
 * also spawns dynamic walls on a timer and keeps loaded particle prefabs in hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;

public class GameManager : MonoBehaviour
{

    // Global reference for easy access
    public static GameManager S = null;
    // Prefab for spawning the train
    public GameObject trainPrefab;

    [Header("Rewired Related")]
    public GameObject[] ReadyUI;
    public GameObject readyHolder;
    public GameObject gameOver;
    public GameObject gameOverText;
    /// <summary>
    /// Filled in Start from every prefab under Resources/Prefabs/ParticleSystems, keyed by prefab
    /// name; two prefabs with the same name make Add throw.
    /// </summary>
    public Dictionary<string, GameObject> hit = new Dictionary<string, GameObject>();
    public GameObject attackSlide;
    public GameObject weaponSlide;
    public GameObject conductorSlide;
    public GameObject shieldSlide;
    public GameObject machinerySlide;
    public GameObject repairSlide;
    public GameObject titleText;
    public GameObject pressButton;
    public GameObject skipText;
    public GameObject continueText;
    public GameObject countdownText;

    /// <summary>
    /// One flag per Rewired player id, so ids must stay within 0 to 3; each player's flag is set at
    /// most once and counted into skipCount.
    /// </summary>
    bool[] skipTutorial = new bool[4];


    // STATE MACHINE RELATED STUFF
    public enum STATE
    {
        MENU,
        TUTORIAL,
        COUNTDOWN,
        MAIN,
        GAMEOVER,
        NONE
    }
    /// <summary>
    /// cur_state is the state whose entry action has already run; new_state is a requested state
    /// that Update applies on its next pass.
    /// </summary>
    public STATE cur_state;
    public STATE new_state;
    /// <summary>
    /// Picks the game-over text: true names the bottom car as winner, false the top car.
    /// </summary>
    public bool topLoss;
    public GameObject dynamicWallSpawnAnchor;
    GameObject dynamicWallPrefab;
    GameObject curDynamicWall;

    AudioSource aSource;
    public AudioSource bgm;
    public AudioClip yeehaw;
    public AudioClip cheer;
    public AudioClip three;
    public AudioClip two;
    public AudioClip one;
    public AudioClip background;
    GameObject[] hitEffect;

    /// <summary>
    /// Counts distinct players who pressed B during the tutorial; at 4, every remaining
    /// WaitForPlayersReady ends at once.
    /// </summary>
    private int skipCount;
    // Awake is called when the script instance is being loaded.
    // This function is called immediately on object instantiation.
    private void Awake()
    {
        
        if (GameManager.S == null)
        {
            //If not, set instance to this
            GameManager.S = this;
        }
        //If instance already exists and it's not this:
        else if (GameManager.S != this)
        {

            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a GameManager.
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Starting from NONE with MENU pending makes the first Update see a change and run MENU's
        // empty entry case.
        cur_state = STATE.NONE;
        new_state = STATE.MENU;
        aSource = GetComponent<AudioSource>();

        dynamicWallPrefab = Resources.Load("Prefabs/DynamicWalls/DynamicWall") as GameObject;

        hitEffect = Resources.LoadAll<GameObject>("Prefabs/ParticleSystems");
        foreach (GameObject fx in hitEffect)
        {
            hit.Add(fx.name, fx);
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (cur_state == STATE.MENU)
        {
            // Any button from any player leaves the menu, and the change is applied later in this
            // same Update.
            foreach (Player player in Rewired.ReInput.players.Players)
            {
                if (player.GetAnyButtonDown())
                {
                    new_state = STATE.TUTORIAL;
                }
            }
        }

        if (cur_state == STATE.TUTORIAL)
        {
            foreach (Player player in Rewired.ReInput.players.Players)
            {
                // Repeated B presses by one player count only once toward skipCount.
                if (player.GetButtonDown("B"))
                {
                    if (!skipTutorial[player.id])
                    {
                        skipTutorial[player.id] = true;
                        skipCount++;
                    }
                    
                }
            }
        }

        // Entry actions below run only on the frame the state changes; on every other frame Update
        // stops here.
        if (new_state != cur_state)
        {
            cur_state = new_state;
        }
        else
        {
            return;
        }

        switch (cur_state)
        {
            case STATE.MENU:
                break;
            case STATE.TUTORIAL:
                titleText.SetActive(false);
                pressButton.SetActive(false);
                skipText.SetActive(true);
                continueText.SetActive(true);
                ShowSlides();
                break;
            case STATE.COUNTDOWN:
                StartCountDown();
                break;
            case STATE.MAIN:
                PlayGame();
                break;
            case STATE.GAMEOVER:
                if (topLoss) {
                    gameOverText.GetComponent<Text>().text = "Bottom Car is Triumphant!";
                }
                else
                {
                    gameOverText.GetComponent<Text>().text = "Top Car is Triumphant!";

                }
                gameOver.SetActive(true);
                StartCoroutine(GameOver());
                break;
            default:
                break;
        }
    }

    void PlayGame()
    {
        // Started by name, the wall loop keeps running until the object is destroyed or the
        // coroutine is stopped, for example by the scene reload after game over.
        StartCoroutine("SpawnDynamicWalls");
        aSource.clip = yeehaw;
        aSource.volume = 1f;
        aSource.Play();
        bgm.clip = background;
        bgm.Play();
    }

    IEnumerator GameOver()
    {
        aSource.clip = cheer;
        aSource.volume = 0.4f;
        aSource.Play();

        // The cheer plays for seven seconds before the active scene is reloaded by name.
        yield return new WaitForSeconds(7.0f);

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    void StartCountDown()
    {
        StartCoroutine(CountDown());
    }

    /// <summary>
    /// Runs three one-second steps. Clip three plays while countdownText shows whatever it already
    /// holds, then two plays with "2", then one plays with "1". After the third second the text
    /// hides and MAIN is requested, so MAIN begins about 3 s after COUNTDOWN.
    /// </summary>
    IEnumerator CountDown()
    {
        aSource.volume = 0.15f;
        aSource.clip = three;
        aSource.Play();

        countdownText.SetActive(true);
        Text text = countdownText.GetComponent<Text>();

        yield return new WaitForSeconds(1.0f);
        aSource.clip = two;
        aSource.Play();

        text.text = "2";

        yield return new WaitForSeconds(1.0f);
        aSource.clip = one;
        aSource.Play();
        text.text = "1";


        yield return new WaitForSeconds(1.0f);
        countdownText.SetActive(false);

        new_state = STATE.MAIN;
    }

    void ShowSlides()
    {
        StartCoroutine(Slideshow());
    }
    /// <summary>
    /// Shows six slides in a fixed order, each held until WaitForPlayersReady finishes. The last
    /// slide also hides the skip and continue prompts, then MAIN's countdown is requested after a
    /// 0.2 s pause.
    /// </summary>
    IEnumerator Slideshow()
    {
        attackSlide.SetActive(true);
        yield return WaitForPlayersReady();
        attackSlide.SetActive(false);

        weaponSlide.SetActive(true);
        yield return WaitForPlayersReady();
        weaponSlide.SetActive(false);

        repairSlide.SetActive(true);
        yield return WaitForPlayersReady();
        repairSlide.SetActive(false);

        shieldSlide.SetActive(true);
        yield return WaitForPlayersReady();
        shieldSlide.SetActive(false);

        conductorSlide.SetActive(true);
        yield return WaitForPlayersReady();
        conductorSlide.SetActive(false);

        machinerySlide.SetActive(true);
        yield return WaitForPlayersReady();
        skipText.SetActive(false);
        continueText.SetActive(false);
        machinerySlide.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        new_state = STATE.COUNTDOWN;
    }

    /// <summary>
    /// Yields once per frame until each of the four players has pressed A once, or until all four
    /// have voted to skip. ReadyCheck blocks repeat presses, so readyCount reaches 4 only after
    /// four distinct players press.
    /// </summary>
    IEnumerator WaitForPlayersReady()
    {

        // show all the indicators
        readyHolder.SetActive(true);

        bool[] ReadyCheck = new bool[]
        {
            false,false,false,false
        };

        bool AllReady = false;
        int readyCount = 0;

        while (!AllReady)
        {
            // Checked before any yield, so once all four have skipped, each wait finishes in the
            // calling frame and the slides pass without pausing until the 0.2 s delay.
            if(skipCount == 4)
            {
                break;
            }
            // stop if all ready
            if (readyCount == 4)
            {
                // Setting the flag lets this pass finish and yield once more; the loop exits on
                // the following frame.
                AllReady = true;
            }

            // input checks and state changes
            // player 0
            if (Rewired.ReInput.players.Players[0].GetButtonDown("A") && !ReadyCheck[0])
            {
                // A green parent Image marks player 0 ready. The same block repeats for players 1
                // to 3, so Rewired must define at least four players and ReadyUI needs four
                // entries whose parents carry an Image.
                ReadyCheck[0] = true;
                ReadyUI[0].SetActive(true);
                ReadyUI[0].transform.parent.GetComponent<Image>().color = Color.green;
                readyCount++;
            }
            if (Rewired.ReInput.players.Players[1].GetButtonDown("A") && !ReadyCheck[1])
            {
                ReadyCheck[1] = true;
                ReadyUI[1].SetActive(true);
                ReadyUI[1].transform.parent.GetComponent<Image>().color = Color.green;
                readyCount++;
            }
            if (Rewired.ReInput.players.Players[2].GetButtonDown("A") && !ReadyCheck[2])
            {
                ReadyCheck[2] = true;
                ReadyUI[2].SetActive(true);
                ReadyUI[2].transform.parent.GetComponent<Image>().color = Color.green;
                readyCount++;
            }
            if (Rewired.ReInput.players.Players[3].GetButtonDown("A") && !ReadyCheck[3])
            {
                ReadyCheck[3] = true;
                ReadyUI[3].SetActive(true);
                ReadyUI[3].transform.parent.GetComponent<Image>().color = Color.green;
                readyCount++;
            }


            yield return null;
        }

        // turn off indicators
        for (int i = 0; i < 4; i++)
        {
            // Resets every indicator to hidden with a red parent, so the next slide starts with
            // nobody ready.
            ReadyUI[i].SetActive(false);
            ReadyUI[i].transform.parent.GetComponent<Image>().color = Color.red;
        }

        readyHolder.SetActive(false);
    }

    IEnumerator SpawnDynamicWalls()
    {

        while (true)
        {
            // Each cycle places a fresh wall group at the anchor and keeps it for
            // DynamicWallOnDuration seconds. It then flags every child to despawn and waits
            // DynamicWallOffDuration before the next cycle.
            curDynamicWall = Instantiate(dynamicWallPrefab, dynamicWallSpawnAnchor.transform.position, Quaternion.identity);
            yield return new WaitForSeconds(Constants.DynamicWallOnDuration);
            for (int i = 0; i < curDynamicWall.transform.childCount; i++)
            {
                GameObject wall = curDynamicWall.transform.GetChild(i).gameObject;
                LoopedMove lm = wall.GetComponent<LoopedMove>();

                // Each child must carry a LoopedMove; the group object itself is not destroyed
                // here, only its children are told to despawn.
                lm.despawn = true;
            }
            curDynamicWall = null;
            yield return new WaitForSeconds(Constants.DynamicWallOffDuration);
        }
    }
}

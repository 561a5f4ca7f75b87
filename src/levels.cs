/*
 * Drives a mission scene: each frame it turns an on-foot or in-car arrow toward the objective
 * target picked by levelState and levelObjectivsState, advances the elapsed-time label and toggles
 * pause on Escape. Progress goes through the public Objectives(), which Update also calls from two
 * police polls. Each call advances levelObjectivsState one step, swaps which Target entry is
 * active, moves currentObjectiv and usually drops a banner that a coroutine raises five seconds
 * later. The last step of a level ends in MissionCompleted, and the failure methods share the same
 * shutdown: listeners off, HUD hidden, time frozen after three seconds. PlayerPrefs integer flags
 * carry the pause, game-over and level-clear signals, and Start resets them to 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Levels : MonoBehaviour {

    /// <summary>
    /// Selects which branch of Update and Objectives runs; it is set in the inspector and never
    /// changed by this class.
    /// </summary>
    public Levels.LevelState levelState;
    /// <summary>
    /// Progress within the level; only Objectives() changes it, starting from whatever the
    /// inspector holds, normally EMPTY.
    /// </summary>
    public Levels.LevelObjectivsState levelObjectivsState;

    public Transform Arrow;
    public Transform CarArrow;
    /// <summary>
    /// Ordered objective markers. The highest index read depends on the level: level 5 reads up to
    /// 1, levels 1, 2 and 4 up to 3, and level 3 up to 4. A shorter array throws once the state
    /// reaches the higher index.
    /// </summary>
    public Transform[] Target;

    public Transform MissionFailed;
    public Transform MissionComplete;
    public Transform MessageObjectiveComplete;
    /// <summary>
    /// Copied into txtObjective by both early level 1 steps and by level 2's OBJECTIVE2 step; it is
    /// not changed per step, so each of those steps shows the same string.
    /// </summary>
    public string ObjectiveString;

    public AudioClip objectiveSound;
    public Transform audioSource;
    public GameObject[] TP;
    /// <summary>
    /// The target whose Objectives component gets its player reference swapped by TurnToCar;
    /// Objectives() moves it to the newly activated target at each step.
    /// </summary>
    public Transform currentObjectiv;
    /// <summary>
    /// Flipped together with isInCar by TurnToCar: true after switching to the car, false after
    /// switching back.
    /// </summary>
    public bool changeFrom;

    public Transform player;
    public Transform car;
    public Transform miniMap;
    /// <summary>
    /// Picks Arrow or CarArrow in Update, and decides in Pause whether RCCCanvas comes back on
    /// resume.
    /// </summary>
    public bool isInCar;

    public Transform mainAudioSourcePlayer;
    public Transform mainAudioSourceCar;

    public Transform changeToCar;
    public GameObject MiniMapCar;
    public GameObject MiniMapGanstar;

    public Transform pauseMenu;
    public bool isPause;
    bool isPauseFirstTime;

    /// <summary>
    /// Set by the first pause that writes the ad flags; while it is true, later pauses skip them.
    /// </summary>
    public bool playAdOnce;
    /// <summary>
    /// Realtime seconds that DisableTimeScale waits before it reasserts the zero time scale.
    /// </summary>
    public float DisableTime;

    MouseLook playerMouseLook;
    bool isPCControllers;

    public GameObject partner1;
    public GameObject partner2;
    public Transform partner1Pos;
    public Transform partner2Pos;
    /// <summary>
    /// Gate for PoliceDie: while it is true the next policeRef entry is activated and the gate
    /// closes; this class never sets it back to true.
    /// </summary>
    public bool WaitForDiePolice = true;


    public Transform policeAction;
    public GameObject policeActionCamera;
    public GameObject PoliceThere;


    public GameObject policeSiren;
    public Transform[] policeRef;

    public GameObject CCTV;
    public GameObject CCTVConvas;
    /// <summary>
    /// Scaled seconds for each CCTV phase in CcTvTime; the second phase lasts one second longer.
    /// </summary>
    public float cctvBreakTime;

    public GameObject UI;
    public GameObject Traffic;

    public Transform RCCobjective;
    public Transform UIobjective;

    public int currentPoliceActive;
    public int totalPoliceSpawn;

    /// <summary>
    /// Next index into policeRef that PoliceDie activates; it grows by one per activation and stops
    /// at policeRef.Length.
    /// </summary>
    public int policeGenerateCounter;

    public GameObject policeCarsCutScene;
    public GameObject policeCuteScene;

    public GameObject NeerToCar;
    public AudioClip shootSound;
    public GameObject objective1Briefcase;
    public GameObject objective2Briefcase;
    public GameObject playerBriefcase;
    /// <summary>
    /// Read only by MessageObjectiveCompleteUp; level 3 and level 4 steps set it, after which that
    /// coroutine mutes its target but leaves it active.
    /// </summary>
    bool doNotDisable;
    bool isAgainObjective;

    public GameObject kidnapCutScene;
    /// <summary>
    /// Objective steps. Objectives() only moves upward from EMPTY, and no assignment in this class
    /// reaches OBJECTIVE4 or OBJECTIVE5, so those states come only from the inspector.
    /// </summary>
    public enum LevelObjectivsState
    {
        EMPTY=0,
        OBJECTIVE1=1,
        OBJECTIVE2=2,
        OBJECTIVE3=3,
        OBJECTIVE4=4,
        OBJECTIVE5=5
    }

    /// <summary>
    /// Only compared for equality in Update and Objectives; the numeric values are not read.
    /// </summary>
    public enum LevelState
    {
        EMPTY=0,
        LEVEL1=1,
        LEVEL2=2,
        LEVEL3=3,
        LEVEL4=4,
        LEVEL5=5
    }

    public GameObject RCCCanvas;
    public GameObject RCCNavigator;
    public GameObject Laoding;
    public Sprite sprite;
    /// <summary>
    /// One string serves as both the scene loaded by nextLevel and the PlayerPrefs key set to 1 on
    /// completion.
    /// </summary>
    public string nextLevelName;
    ChangeToCar changeToCarS;
    Player playerS;
    public Text ObjectiveCompletedText;
    public string initialObjectString;
    public GameObject fade;
    /// <summary>
    /// Resets the six PlayerPrefs flags that the pause, failure and completion paths later set to
    /// 1, caches the Player and ChangeToCar components, and shows the opening banner, which
    /// MessageObjectiveCompleteUp2 raises after five seconds. When isPCControllers is true the
    /// player needs a MouseLook component, because Pause dereferences playerMouseLook.
    /// </summary>
    void Start () {

        PlayerPrefs.SetInt("adss_gameover", 0);
        PlayerPrefs.SetInt("adss_pause", 0);
        PlayerPrefs.SetInt("adss_clear", 0);

        PlayerPrefs.SetInt("Pause", 0);
        PlayerPrefs.SetInt("GameOver", 0);
        PlayerPrefs.SetInt("LevelClear", 0);

        playerS = player.GetComponent<Player>();
        changeToCarS = changeToCar.GetComponent<ChangeToCar>();

        StartCoroutine(HideObjectsAtStart());
        isPCControllers = player.GetComponent<Player>().isPCControllers;
        if (isPCControllers)
        {
            playerMouseLook = player.GetComponent<MouseLook>();
        }
        if (isPCControllers)
        {
        }



        // Level start tracks the first marker, so a TurnToCar before any Objectives() call
        // retargets Target[0].
        currentObjectiv = Target[0];




        MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
        audioSource.GetComponent<AudioSource>().PlayOneShot(objectiveSound, 1);
        StartCoroutine(MessageObjectiveCompleteUp2());
    }
    /// <summary>
    /// Banner texts indexed per step: levels 1 and 4 read index 0, levels 2 and 3 read indexes 0
    /// and 1, so two entries cover every branch.
    /// </summary>
    public string[] objectMsgs;

    /// <summary>
    /// Elapsed scaled seconds since load; TimeCounter adds Time.deltaTime each frame, so the clock
    /// stops while timeScale is 0.
    /// </summary>
    public float timer;
    public Text txtTimer;
    public Text txtObjective;
    /// <summary>
    /// Picks the yaw that CcTvTime forces on the player: 180 degrees when false, 0 when true.
    /// </summary>
    public bool is180minus;
    /// <summary>
    /// Each frame this advances the clock, aims the arrow for the current level and step, runs the
    /// two polls that call Objectives(), and then handles Escape. Steps with no case here leave
    /// both arrows where they last pointed.
    /// </summary>
    void Update () {
        TimeCounter();
        if (levelState == Levels.LevelState.LEVEL1)
        {
            if (levelObjectivsState == Levels.LevelObjectivsState.EMPTY)
            {
                if (!isInCar)
                {
                    Arrow.LookAt(Target[0].position);
                }
                else
                {
                    CarArrow.LookAt(Target[0].position);
                }
      
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE1)
            {
                if (!isInCar)
                {
                    Arrow.LookAt(Target[1].position);
                }
                else
                {
                    CarArrow.LookAt(Target[1].position);
                }
        
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE2)
            {
                if (!isInCar)
                {
                    Arrow.LookAt(Target[2].position);
                }
                else
                {
                    CarArrow.LookAt(Target[2].position);
                }
       
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE3)
            {
                // This step only ever turns CarArrow, even when the player is on foot.
                CarArrow.LookAt(Target[3].position);
            }
        }
        else if (levelState == Levels.LevelState.LEVEL2)
        {

            if (levelObjectivsState == Levels.LevelObjectivsState.EMPTY)
            {
                if (!isInCar)
                {                   
                    Arrow.LookAt(Target[0].position);
                    
                }
                else
                {
                    CarArrow.LookAt(Target[0].position);
                }
             
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE1)
            {
                if (!isInCar)
                {
                    Arrow.LookAt(Target[1].position);
                }
                else
                {
                    CarArrow.LookAt(Target[1].position);
                }

            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE2)
            {
                if (!isInCar)
                {
                    Arrow.LookAt(Target[2].position);

                }
                else
                {
                    CarArrow.LookAt(Target[2].position);
                }
                // Polls the police container every frame. Once its last child is gone, the
                // partners are reset and Objectives() moves to OBJECTIVE3, which leaves this
                // branch, so the block runs once. If PoliceThere has no children when OBJECTIVE2
                // begins, it fires on that first frame.
                if (PoliceThere.transform.childCount <= 0)
                {
                    partner1.GetComponent<Partner>().rob = false;
                    partner2.GetComponent<Partner>().rob = false;
                    partner1.transform.position = partner1Pos.position;
                    partner2.transform.position = partner2Pos.position;
                    partner1.SetActive(true);
                    partner2.SetActive(true);
                    Objectives();
                }

            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE3)
            {
                if (!isInCar)
                {
                    Arrow.LookAt(Target[3].position);

                }
                else
                {
                    CarArrow.LookAt(Target[3].position);
                }

            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE4)
            {
            }
        }
        else if (levelState == Levels.LevelState.LEVEL3)
        {
            if (levelObjectivsState == Levels.LevelObjectivsState.EMPTY)
            {
                if (!isInCar)
                {                   
                    Arrow.LookAt(Target[0].position);
                }
                else
                {
                    CarArrow.LookAt(Target[0].position);
                }


            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE1)
            {
                if (!isInCar)
                {
                    Arrow.LookAt(Target[1].position);

                }
                else
                {
                    CarArrow.LookAt(Target[1].position);
                }

            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE2)
            {
                if (!isInCar)
                {
                    Arrow.LookAt(Target[2].position);

                }
                else
                {
                    CarArrow.LookAt(Target[2].position);
                }


            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE3)
            {
                if (!isInCar)
                {
                    Arrow.LookAt(Target[3].position);

                }
                else
                {
                    CarArrow.LookAt(Target[3].position);
                }

            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE4)
            {
                if (!isInCar)
                {
                    Arrow.LookAt(Target[4].position);

                }
                else
                {
                    CarArrow.LookAt(Target[4].position);
                }

            }

        }
        else if (levelState == Levels.LevelState.LEVEL4)
        {
            if (levelObjectivsState == Levels.LevelObjectivsState.EMPTY)
            {
                if (!isInCar)
                {
                    Arrow.LookAt(Target[0].position);
                }
                else
                {
                    CarArrow.LookAt(Target[0].position);
                }
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE1)
            {
                if (!isInCar)
                {
                    Arrow.LookAt(Target[1].position);

                }
                else
                {
                    CarArrow.LookAt(Target[1].position);
                }
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE2)
            {
                if (!isInCar)
                {
                    // Level 4's OBJECTIVE2 still points at Target[1]; that step later plays
                    // Target[1]'s second cutscene, and no new marker is activated until
                    // OBJECTIVE3.
                    Arrow.LookAt(Target[1].position);

                }
                else
                {
                    CarArrow.LookAt(Target[1].position);
                }

            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE3)
            {
                if (!isInCar)
                {
                    Arrow.LookAt(Target[3].position);

                }
                else
                {
                    CarArrow.LookAt(Target[3].position);
                }



            }


        }
        else if (levelState == Levels.LevelState.LEVEL5)
        {
            if (levelObjectivsState == Levels.LevelObjectivsState.EMPTY)
            {
                if (!isInCar)
                {
                    Arrow.LookAt(Target[0].position);
                }
                else
                {
                    CarArrow.LookAt(Target[0].position);
                }
                // Same poll as level 2, but from EMPTY: an empty PoliceThere makes Objectives()
                // move to OBJECTIVE1 and schedule MissionCompleted.
                if (PoliceThere.transform.childCount <= 0)
                {
                    Objectives();
                }
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE1)
            {
                if (!isInCar)
                {
                    Arrow.LookAt(Target[1].position);

                }
                else
                {
                    CarArrow.LookAt(Target[1].position);
                }
            }
            
         

        }
        // GetKeyDown is true only on the press frame, so each press toggles pause once; Update
        // still runs at timeScale 0, so Escape also resumes.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Pause();
        }
    }

    /// <summary>
    /// Advances one step for the current level. A middle step usually clears the finished target's
    /// Objective flag, enables its AudioSource, hides its minimap icon, activates the next Target
    /// entry, moves currentObjectiv to it and drops the banner with an objectMsgs text. A final
    /// step either calls MissionCompleted at once (level 1) or shows fade and invokes it after 2
    /// scaled seconds. A state with no branch for the level, such as OBJECTIVE4 in level 1, does
    /// nothing.
    /// </summary>
    public void Objectives()
    {
        if (levelState == Levels.LevelState.LEVEL1)
        {
            if (levelObjectivsState == Levels.LevelObjectivsState.EMPTY)
            {
                levelObjectivsState = Levels.LevelObjectivsState.OBJECTIVE1;
                txtObjective.text = ObjectiveString;
                audioSource.GetComponent<AudioSource>().PlayOneShot(objectiveSound, 1);
                Target[0].GetComponent<CinemaDirector.Objectives>().Objective = false;
                Target[0].GetComponent<AudioSource>().enabled = true;
                Target[0].GetChild(0).gameObject.SetActive(false);
                Target[0].GetComponent<Animator>().SetTrigger("PeopleRun");
                Target[0].GetComponent<bl_MiniMapItem>().HideItem();

                Target[1].gameObject.SetActive(true);
                Target[1].GetComponent<CinemaDirector.Objectives>().Objective = true;
                currentObjectiv = Target[1];
                // Level 1's first step clears the banner text and fires no "Down", so no banner
                // coroutine starts; DoAction puts Target[0] into its found state instead.
                ObjectiveCompletedText.text = string.Empty;
                DoAction(Target[0]);
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE1)
            {
                levelObjectivsState = Levels.LevelObjectivsState.OBJECTIVE2;
                txtObjective.text = ObjectiveString;
                Target[1].GetComponent<CinemaDirector.Objectives>().Objective = false;
                Target[1].GetComponent<AudioSource>().enabled = true;
                Target[1].GetChild(0).gameObject.SetActive(false);
                Target[1].GetComponent<Animator>().SetTrigger("PeopleRun");
                Target[1].GetComponent<bl_MiniMapItem>().HideItem();
                Target[2].gameObject.SetActive(true);
                Target[2].GetComponent<CinemaDirector.Objectives>().Objective = true;
                Target[2].GetChild(0).gameObject.SetActive(true);
                currentObjectiv = Target[2];
                ObjectiveCompletedText.text = objectMsgs[0];
                MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
                // MessageObjectiveCompleteUp deactivates Target[1] five seconds later, unless
                // doNotDisable was set earlier.
                StartCoroutine(MessageObjectiveCompleteUp(Target[1]));
                DoAction(Target[1]);

            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE2)
            {

                // Reaching OBJECTIVE2 or OBJECTIVE3 ends level 1 at once with no fade delay; the
                // state stays unchanged, so a repeat call runs MissionCompleted again.
                MissionCompleted();
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE3)
            {
                MissionCompleted();

            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE5)
            {
                MissionCompleted();
            }
        }
        else if (levelState == Levels.LevelState.LEVEL2)
        {
            if (levelObjectivsState == Levels.LevelObjectivsState.EMPTY)
            {
                levelObjectivsState = Levels.LevelObjectivsState.OBJECTIVE1;
                audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1);
                // Levels 2 and 4 both begin by arming the player and deactivating Target[0]
                // directly, without waiting for a banner coroutine to hide it.
                playerS.pickGun();
                Target[0].gameObject.SetActive(false);
                Target[0].GetComponent<CinemaDirector.Objectives>().Objective = false;
                Target[0].GetComponent<CinemaDirector.Objectives>().ObjectiveUI.SetActive(false);
                Target[0].GetComponent<AudioSource>().enabled = true;
                Target[0].GetComponent<bl_MiniMapItem>().HideItem();
                Target[1].gameObject.SetActive(true);
                Target[1].GetComponent<CinemaDirector.Objectives>().Objective = true;
                currentObjectiv = Target[1];
                ObjectiveCompletedText.text = objectMsgs[0];
                MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
                StartCoroutine(MessageObjectiveCompleteUp2());
            
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE1)
            {
                levelObjectivsState = Levels.LevelObjectivsState.OBJECTIVE2;
            
                Target[1].GetComponent<CinemaDirector.Objectives>().Cutscene.Play();

                Target[1].GetComponent<CinemaDirector.Objectives>().Objective = false;
                Target[1].GetComponent<CinemaDirector.Objectives>().ObjectiveUI.SetActive(false);
                Target[1].GetComponent<AudioSource>().enabled = true;
                Target[1].GetComponent<bl_MiniMapItem>().HideItem();
                Target[1].gameObject.SetActive(false);
                // When this step fires in the car, useCar and TurnToCar run while currentObjectiv
                // is still Target[1], so TurnToCar's player reassignment goes to Target[1]. The
                // partners are then hidden and the player object is activated.
                if (isInCar)
                {
                    changeToCarS.useCar();
                    TurnToCar();
                    partner1.SetActive(false);
                    partner2.SetActive(false);
                    player.gameObject.SetActive(true);
                }
                Target[2].gameObject.SetActive(true);
                Target[2].GetComponent<CinemaDirector.Objectives>().Objective = true;
                // sprite is pushed to Target[2] here and to Target[3] on the next step.
                Target[2].GetComponent<CinemaDirector.Objectives>().sprite = sprite;
                currentObjectiv = Target[2];

                ObjectiveCompletedText.text = objectMsgs[1];
                MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
                StartCoroutine(MessageObjectiveCompleteUp(Target[1]));
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE2)
            {
                levelObjectivsState = Levels.LevelObjectivsState.OBJECTIVE3;
                txtObjective.text = ObjectiveString;
             
                Target[2].GetComponent<CinemaDirector.Objectives>().Objective = false;
                Target[2].GetComponent<CinemaDirector.Objectives>().ObjectiveUI.SetActive(false);
                Target[2].GetComponent<AudioSource>().enabled = true;
                Target[2].GetComponent<bl_MiniMapItem>().HideItem();
                Target[2].gameObject.SetActive(false);
                Target[3].gameObject.SetActive(true);
                Target[3].GetComponent<CinemaDirector.Objectives>().Objective = true;
                Target[3].GetComponent<CinemaDirector.Objectives>().sprite = sprite;
                currentObjectiv = Target[3];

                // The banner drops without new text, so it shows what the previous step left in
                // ObjectiveCompletedText, which is objectMsgs[1].
                MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
                StartCoroutine(MessageObjectiveCompleteUp(Target[2]));
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE3)
            {

                // fade appears at once and Invoke calls MissionCompleted after 2 scaled seconds;
                // the state is not changed, so a second call within that window schedules a second
                // MissionCompleted.
                fade.SetActive(true);
                Invoke("MissionCompleted",2);

            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE5)
            {

                MissionCompleted();

            }
        }
        else if (levelState == Levels.LevelState.LEVEL3)
        {
            if (levelObjectivsState == Levels.LevelObjectivsState.EMPTY)
            {
                levelObjectivsState = Levels.LevelObjectivsState.OBJECTIVE1;
                audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1);
                Target[0].GetComponent<CinemaDirector.Objectives>().Objective = false;
                Target[0].GetComponent<bl_MiniMapItem>().HideItem();
                Target[1].gameObject.SetActive(true);
                Target[1].GetComponent<CinemaDirector.Objectives>().Objective = true;
                currentObjectiv = Target[1];
                ObjectiveCompletedText.text = objectMsgs[0];
                MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
                // doNotDisable is set before the coroutine starts, so Target[0] stays active when
                // the banner goes up. Nothing in this class clears the flag, so every later
                // MessageObjectiveCompleteUp in this scene also leaves its target active.
                doNotDisable = true;
                StartCoroutine(MessageObjectiveCompleteUp(Target[0]));
                // Swaps which briefcase is visible: here from objective1Briefcase to
                // playerBriefcase, and on the next step from playerBriefcase to
                // objective2Briefcase.
                objective1Briefcase.SetActive(false);
                playerBriefcase.SetActive(true);
                
                
                if (isInCar)
                {
                    // Points the new objective at the car when the step completes in a vehicle;
                    // this uses the car field, whereas TurnToCar uses changeToCarS.currentCar.
                    currentObjectiv.GetComponent <CinemaDirector.Objectives>().player = car;
                }
        
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE1)
            {
                levelObjectivsState = Levels.LevelObjectivsState.OBJECTIVE2;
                audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1);
                Target[1].GetComponent<CinemaDirector.Objectives>().Objective = false;
                Target[1].GetComponent<bl_MiniMapItem>().HideItem();
                Target[2].gameObject.SetActive(true);
                Target[2].GetComponent<CinemaDirector.Objectives>().Objective = true;
                currentObjectiv = Target[2];
                MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
                ObjectiveCompletedText.text = objectMsgs[1];
                doNotDisable = true;
                StartCoroutine(MessageObjectiveCompleteUp(Target[1]));
                objective2Briefcase.SetActive(true);
                playerBriefcase.SetActive(false);
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE2)
            {

                fade.SetActive(true);
                Invoke("MissionCompleted", 2);
            }
        }
        else if (levelState == Levels.LevelState.LEVEL4)
        {
            // Level 4's first step shows no banner; currentObjectiv moves to Target[1].
            if (levelObjectivsState == Levels.LevelObjectivsState.EMPTY)
            {
                levelObjectivsState = Levels.LevelObjectivsState.OBJECTIVE1;
                audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1);
                playerS.pickGun();
                Target[0].gameObject.SetActive(false);
                Target[0].GetComponent<CinemaDirector.Objectives>().Objective = false;
                Target[0].GetComponent<CinemaDirector.Objectives>().ObjectiveUI.SetActive(false);
                Target[0].GetComponent<AudioSource>().enabled = true;
                Target[0].GetComponent<bl_MiniMapItem>().HideItem();
                Target[1].gameObject.SetActive(true);
                Target[1].GetComponent<CinemaDirector.Objectives>().Objective = true;
                currentObjectiv = Target[1];

            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE1)
            {
                levelObjectivsState = Levels.LevelObjectivsState.OBJECTIVE2;
                Target[1].GetComponent<CinemaDirector.Objectives>().Cutscene.Play();
                Target[1].GetComponent<CinemaDirector.Objectives>().ObjectiveUI.SetActive(false);
                // ObjectiveAnimation runs as a coroutine owned by this component, not by
                // Target[1], so deactivating Target[1] does not stop it, while disabling this
                // object does.
                StartCoroutine(Target[1].GetComponent<CinemaDirector.Objectives>().ObjectiveAnimation());
                doNotDisable = true;
                // No "Down" trigger precedes this call. After five seconds it still sends "Up" and
                // mutes Target[1]'s AudioSource, and doNotDisable keeps Target[1] active.
                StartCoroutine(MessageObjectiveCompleteUp(Target[1]));
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE2)
            {
                levelObjectivsState = Levels.LevelObjectivsState.OBJECTIVE3;
                audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1);
                Target[1].GetComponent<CinemaDirector.Objectives>().Cutscene2.Play();
                Target[1].GetComponent<CinemaDirector.Objectives>().Objective = false;
                Target[1].GetComponent<AudioSource>().enabled = true;
                Target[1].gameObject.SetActive(false);
                Target[1].GetComponent<bl_MiniMapItem>().HideItem();
                Target[3].gameObject.SetActive(true);
                Target[3].GetComponent<CinemaDirector.Objectives>().Objective = true;
                currentObjectiv = Target[3];
                doNotDisable = true;
                ObjectiveCompletedText.text = objectMsgs[0];
                MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
                StartCoroutine(MessageObjectiveCompleteUp(Target[1]));
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE3)
            {
                // The state is reassigned to its current value, so repeated calls keep landing
                // here and each schedules another MissionCompleted.
                levelObjectivsState = Levels.LevelObjectivsState.OBJECTIVE3;
                audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1);
                fade.SetActive(true);
                Invoke("MissionCompleted", 2);
            }
        }
        else if (levelState == Levels.LevelState.LEVEL5)
        {
            // Every handled level 5 state ends the mission after the 2-second fade; the EMPTY call
            // can come from the PoliceThere poll in Update.
            if (levelObjectivsState == Levels.LevelObjectivsState.EMPTY)
            {
                levelObjectivsState = Levels.LevelObjectivsState.OBJECTIVE1;
                audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1);
                fade.SetActive(true);

                Invoke("MissionCompleted",2);
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE1)
            {
               
                levelObjectivsState = Levels.LevelObjectivsState.OBJECTIVE1;
                audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1);
                fade.SetActive(true);
                Invoke("MissionCompleted", 2);
            }
            else if (levelObjectivsState == Levels.LevelObjectivsState.OBJECTIVE2)
            {
                fade.SetActive(true);
                Invoke("MissionCompleted", 2);
            }
        }
    }

    public int counterPolice;

    public float distanceFromCar;

    /// <summary>
    /// Formats timer as minutes:seconds. For timer = 125.4, timer / 60 floors to 2 and timer % 60
    /// floors to 5, giving "02" and "05". The format string receives these as strings, so its
    /// specifiers change nothing and the label reads "02:05". Past 99 minutes the minutes field
    /// grows to three digits.
    /// </summary>
    public void TimeCounter()
    {
        timer += Time.deltaTime;        
        string minutes = Mathf.Floor(timer / 60).ToString("00");
        string seconds = Mathf.Floor(timer % 60).ToString("00");
        txtTimer.text = string.Format("{0:0}:{1:00}", minutes, seconds);
    }

    /// <summary>
    /// After 5 s of scaled time, this raises the banner, mutes the target's AudioSource, and hides
    /// the target unless doNotDisable is set. trans must be non-null and have an AudioSource.
    /// </summary>
    IEnumerator MessageObjectiveCompleteUp(Transform trans)
    {
        yield return new WaitForSeconds(5);
        MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Up");
        // Undoes the AudioSource enabling that Objectives did when the banner went down.
        trans.GetComponent<AudioSource>().enabled = false;
        if (!doNotDisable)
        {
            trans.gameObject.SetActive(false);
        }
        
        StopCoroutine(MessageObjectiveCompleteUp(null));
    }

    /// <summary>
    /// Raises the banner after 5 scaled seconds without touching any target; Start and level 2's
    /// first step use it, and that step deactivates Target[0] directly.
    /// </summary>
    IEnumerator MessageObjectiveCompleteUp2()
    {

        yield return new WaitForSeconds(5);
        MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Up");
        StopCoroutine(MessageObjectiveCompleteUp2());


    }


    /// <summary>
    /// Puts the given target into its found state: it calls setFoundDestination, fires "PeopleRun"
    /// only when isNotHuman is true, turns off its CapsuleCollider and sets its NavMeshAgent speed
    /// to 5. The transform needs Objectives, CapsuleCollider and NavMeshAgent components, plus an
    /// Animator when isNotHuman is set. Objectives already fires "PeopleRun" on the level 1 targets
    /// before calling this, so isNotHuman targets receive it twice.
    /// </summary>
    public void DoAction(Transform trans)
    {
        trans.GetComponent<CinemaDirector.Objectives>().setFoundDestination();
        if (trans.GetComponent<CinemaDirector.Objectives>().isNotHuman)
        {
            trans.GetComponent<Animator>().SetTrigger("PeopleRun");
        }
        trans.GetComponent<CapsuleCollider>().enabled = false;
        trans.GetComponent<NavMeshAgent>().speed = 5;
        trans.GetComponent<CinemaDirector.Objectives>().found = true;



    }

    /// <summary>
    /// Flips between on foot and in car, treating changeFrom as the current mode. From foot it
    /// points currentObjectiv's player at changeToCarS.currentCar and sets isInCar; from the car it
    /// points it back at the player transform. It does not check the player's real state, so
    /// callers must invoke it once per actual mode change.
    /// </summary>
    public void TurnToCar()
    {
        if (changeFrom)
        {
            currentObjectiv.GetComponent<CinemaDirector.Objectives>().player = player;
            isInCar = false;
            changeFrom = false;
        }
        else
        {
            currentObjectiv.GetComponent<CinemaDirector.Objectives>().player = changeToCarS.currentCar;
            isInCar = true;
            changeFrom = true;
        }
    }



    /// <summary>
    /// Hides the HUD and car canvas, disables both audio listeners, stores the unlock key, plays
    /// the completion panel and sets the clear flags; MissionCompleteTime freezes time three
    /// seconds later. Every call repeats all of this, including another freeze coroutine.
    /// </summary>
    public void MissionCompleted()
    {
        UI.SetActive(false);
        RCCCanvas.SetActive(false);

        mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;
        mainAudioSourceCar.GetComponent<AudioListener>().enabled = false;
        
        PlayerPrefs.SetInt(nextLevelName, 1);
        MissionComplete.GetComponent<Animator>().SetTrigger("PauseFarword");
        StartCoroutine(MissionCompleteTime());
        PlayerPrefs.SetInt("adss_clear", 1);
        PlayerPrefs.SetInt("LevelClear", 1);
    }


    /// <summary>
    /// Disables mouse look at once, then sets timeScale to 0 after 3 scaled seconds. The failure
    /// paths share it too. Because the wait uses scaled time, a pause during those 3 seconds holds
    /// the coroutine until resume.
    /// </summary>
    IEnumerator MissionCompleteTime()
    {
        player.GetComponent<MouseLook>().enabled = false;
        yield return new WaitForSeconds(3);
        Time.timeScale = 0;
    }


    /// <summary>
    /// Toggles pause using isPause. Resuming restores the HUD, the car canvas only if isInCar,
    /// timeScale 1 and only the player's audio listener. Pausing zeroes timeScale, hides both
    /// canvases, silences the player listener and starts DisableTimeScale. Both paths copy the
    /// camera orbit sensitivity from its slider, so a slider change made in the pause menu applies
    /// on resume.
    /// </summary>
    public void Pause()
    {
        if (isPause)
        {
            UI.SetActive(true);
            if (isInCar)
            {
                RCCCanvas.SetActive(true);
            }
            pauseMenu.GetComponent<Animator>().SetTrigger("PauseBack");
            Time.timeScale = 1;
            isPause = false;
            mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = true;
            if (isPCControllers)
            {
                player.GetComponent<Player>().isPause = false;
                playerMouseLook.enabled = true;
            }
        }
        else
        {
            Time.timeScale = 0;
            UI.SetActive(false);
            RCCCanvas.SetActive(false);
            // The ad flags are written at most once: after the first such pause playAdOnce is
            // true, and later pauses skip them unless that public field is cleared.
            if (isPauseFirstTime)
            {
                isPauseFirstTime = true;
            }
            else if (!playAdOnce)
            {
                Debug.Log("Pause Ad Shown");
                PlayerPrefs.SetInt("adss_pause", 1);
                PlayerPrefs.SetInt("Pause", 1);
                playAdOnce = true;
            }
            mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;
            pauseMenu.GetComponent<Animator>().SetTrigger("PauseFarword");
            StartCoroutine(DisableTimeScale());
            if (isPCControllers)
            {
                player.GetComponent<Player>().isPause = true;
                playerMouseLook.enabled = false;
            }
            isPause = true;
        }
        mainAudioSourcePlayer.GetComponent<MouseOrbitImproved>().sensitivity = mainAudioSourcePlayer.GetComponent<MouseOrbitImproved>().slide.value;
    }

    /// <summary>
    /// Waits in realtime because timeScale is already 0 and a scaled wait would never finish. It
    /// then sets timeScale to 0 again only if still paused; if the player resumed within
    /// DisableTime, the running game is left alone.
    /// </summary>
    IEnumerator DisableTimeScale()
    {
        yield return new WaitForSecondsRealtime(DisableTime);
        if (isPause)
            Time.timeScale = 0;
        StopCoroutine(DisableTimeScale());
    }



    /// <summary>
    /// Same mode switch as level 2's in-car step: ChangeToCar.useCar first, then TurnToCar to
    /// retarget currentObjectiv and flip isInCar.
    /// </summary>
    public void PcControllerGetInCar()
    {
        changeToCar.GetComponent<ChangeToCar>().useCar();
        TurnToCar();
    }

    /// <summary>
    /// Runs a timed police sequence on scaled time. With cctvBreakTime = 4: at 1 s the CCTV view
    /// and police cutscene appear, at 5 s the CCTV view closes and the police action camera plays,
    /// and at 10 s the HUD and PoliceThere return and the player is set to IDLE. isCutScene stays
    /// true throughout, and the partners it hides are not shown again here.
    /// </summary>
    IEnumerator CcTvTime()
    {

        UI.SetActive(false);
        partner1.SetActive(false);
        partner2.SetActive(false);

        if (player.GetComponent<Player>().FpsEnable)
        {

            player.GetComponent<Player>().SwitchToFirstPerson();
            mainAudioSourcePlayer.GetComponent<MainCamera>().SwitchToFirstPerson();
        }
 
        player.GetComponent<Player>().isCutScene = true;
        if (!is180minus)
        {
            // Sets a fixed yaw before the CCTV view opens; is180minus picks 0 instead of 180.
            player.eulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            player.eulerAngles = new Vector3(0, 0, 0);
        }

        if (isPCControllers)
        {
            player.GetComponent<MouseLook>().enabled = false;
        }
        yield return new WaitForSeconds(1);
        CCTV.SetActive(true);
        CCTVConvas.SetActive(true);
        policeCuteScene.SetActive(true);
        yield return new WaitForSeconds(cctvBreakTime);
        CCTV.SetActive(false);
        CCTVConvas.SetActive(false);
        policeActionCamera.SetActive(true);
        policeAction.GetComponent<Animator>().SetBool("PoliceAcion", true);
        yield return new WaitForSeconds(cctvBreakTime+1);
        UI.SetActive(true);
        policeActionCamera.SetActive(false);
        PoliceThere.SetActive(true);
        if (isPCControllers)
        {
            player.GetComponent<MouseLook>().enabled = true;
        }
        player.GetComponent<Player>().playerState = Player.PlayerState.IDLE;
        player.GetComponent<Player>().isCutScene = false;

        

    }
    /// <summary>
    /// Activates one more policeRef entry each time the gate is open. With three entries and the
    /// gate open, the first call activates policeRef[0], moves the counter to 1 and closes the
    /// gate; further calls do nothing until WaitForDiePolice is true again. Once the counter
    /// reaches the array length nothing more spawns, and the gate then stays open.
    /// </summary>
    public void PoliceDie(bool iAmLast)
    {
        if (WaitForDiePolice)
        {
            if (policeGenerateCounter < policeRef.Length)
            {
                policeRef[policeGenerateCounter].gameObject.SetActive(true);
                policeGenerateCounter++;
                WaitForDiePolice = false;
            }

        }
        else
        {
        }
    }
    /// <summary>
    /// Shared by Missionfailed and GameOver, so those two write the game-over flags only once
    /// between them; the other two failure methods write the flags without checking it.
    /// </summary>
    bool gameoveronce;
    /// <summary>
    /// Missionfailed and GameOver do the same work in a different order. Each call replays the
    /// failure panel and starts another freeze coroutine.
    /// </summary>
    public void Missionfailed()
    {
        mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;
        mainAudioSourceCar.GetComponent<AudioListener>().enabled = false;
        MissionFailed.GetComponent<Animator>().SetTrigger("PauseFarword");
        UI.SetActive(false);
        RCCCanvas.SetActive(false);
        StartCoroutine(MissionCompleteTime());

        if (!gameoveronce)
        {
            PlayerPrefs.SetInt("adss_gameover", 1);
            PlayerPrefs.SetInt("GameOver", 1);
            Debug.Log("GameOver");
            gameoveronce = true;
        }
    }
    public void GameOver()
    {

        mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;

        mainAudioSourceCar.GetComponent<AudioListener>().enabled = false;

        UI.SetActive(false);
        RCCCanvas.SetActive(false);
        MissionFailed.GetComponent<Animator>().SetTrigger("PauseFarword");
        StartCoroutine(MissionCompleteTime());
        if (!gameoveronce)
        {
            PlayerPrefs.SetInt("adss_gameover", 1);
            PlayerPrefs.SetInt("GameOver", 1);
            Debug.Log("GameOver");
            gameoveronce = true;
        }
    }
    
    /// <summary>
    /// Like Missionfailed, but it marks the player dead first and writes the flags on every call.
    /// </summary>
    public void MissionfailedOfWatar()
    {
        player.GetComponent<Player>().playerDie = true;
        mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;
        mainAudioSourceCar.GetComponent<AudioListener>().enabled = false;
        MissionFailed.GetComponent<Animator>().SetTrigger("PauseFarword");
        UI.SetActive(false);
        RCCCanvas.SetActive(false);
        
        StartCoroutine(MissionCompleteTime());
        PlayerPrefs.SetInt("adss_gameover", 1);
        PlayerPrefs.SetInt("GameOver", 1);
    }

    /// <summary>
    /// Must be started with StartCoroutine. It shows the failure panel at once and waits one frame
    /// before starting the freeze and writing the flags.
    /// </summary>
    public IEnumerator MissiionFailed2()
    {
        mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;

        mainAudioSourceCar.GetComponent<AudioListener>().enabled = false;

        UI.SetActive(false);
        RCCCanvas.SetActive(false);
        MissionFailed.GetComponent<Animator>().SetTrigger("PauseFarword");
        yield return null;
        StartCoroutine(MissionCompleteTime());
        PlayerPrefs.SetInt("adss_gameover", 1);
        PlayerPrefs.SetInt("GameOver", 1);
    }

    /// <summary>
    /// Shows the loading overlay, stores the unlock key again and starts loading the scene named by
    /// nextLevelName without waiting for it.
    /// </summary>
    public void nextLevel()
    {
        Laoding.SetActive(true);
        PlayerPrefs.SetInt(nextLevelName, 1);
        Application.LoadLevelAsync(nextLevelName);
    }

    /// <summary>
    /// Candidates for pursuePolice, checked one per tick in array order.
    /// </summary>
    public GameObject[] policePursue;

    /// <summary>
    /// Every 0.1 scaled seconds it checks one entry against car, activates that entry when it is
    /// closer than distanceFromCar, then starts a fresh copy of itself and moves counterPolice on.
    /// The copy starts before the counter moves, which works because the copy waits 0.1 s before
    /// reading it. The counter wraps from Length - 1 to 0, so three entries are checked 0, 1, 2, 0.
    /// An empty array throws on the first index.
    /// </summary>
    IEnumerator pursuePolice()
    {
        yield return new WaitForSeconds(0.1f);
        if (Vector3.Distance( policePursue[counterPolice].transform.position, car.transform.position) < distanceFromCar)
        {
            policePursue[counterPolice].SetActive(true);
        }
        if (counterPolice > policePursue.Length)
        {
            StopCoroutine(pursuePolice());
        }
        else
        {
            StartCoroutine(pursuePolice());
            if (counterPolice < policePursue.Length-1)
            {
                counterPolice++;
            }
            else
            {
                counterPolice = 0;
            }
        }
    }



    /// <summary>
    /// Waits 0.1 scaled seconds after Start, then hides RCCCanvas.
    /// </summary>
    IEnumerator HideObjectsAtStart()
    {
        yield return new WaitForSeconds(0.1f);
        RCCCanvas.SetActive(false);
    }
    bool once;
    /// <summary>
    /// Activates PoliceThere on the first call only; once stays true, so later calls never
    /// reactivate it if something else hid it.
    /// </summary>
    public void EnablePolice()
    {
        if (!once)
        {
            PoliceThere.SetActive(true);
            once = true;
        }

    }



}

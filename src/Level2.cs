/*
 * Runs one mission as a state machine held in levelObjectivs. Each frame, Update refreshes the
 * elapsed-time text and turns the on-foot or in-car arrow toward the Target entry for the current
 * state. Each call to Objectives advances the state and changes which Target is active and marked.
 * Finishing the first objective starts the CcTvTime coroutine, a timed run of CCTV view and police
 * camera that sets OBJECTIVE2 and activates the PoliceAreadyThere group. Once that group has no
 * children, Update restores the partners and calls Objectives again. TurnToCar keeps the minimap
 * and current objective following player or car, and MissionCompleted or Missionfailed play an end
 * animation and freeze the game three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level2 : MonoBehaviour
{
    //===============================================
    public LevelObjectivs levelObjectivs;
    /// <summary>
    /// Arrow is turned while on foot and CarArrow while isInCar is true; each frame only one of
    /// them is aimed.
    /// </summary>
    public Transform Arrow;
    public Transform CarArrow;
    /// <summary>
    /// Indexed by state: EMPTY aims at Target[0], OBJECTIVE1 at Target[1], OBJECTIVE2 at Target[2]
    /// and OBJECTIVE3 at Target[3], so the array needs four entries once OBJECTIVE3 is reached.
    /// Entries are expected to carry People, MapMarker and AudioSource components.
    /// </summary>
    public Transform[] Target;
    public string ObjectiveString;
    public float timer;
    public Text txtTimer;
    public Text txtObjective;
    public Transform missionFailed;
    public Transform missionComplete;
    public Transform messageObjectiveComplete;
    public Transform changeToCar;
    public Transform foundDestination;
    public AudioClip shootSound;
    public Transform audioSource;
    public Transform mainAudioSourcePlayer;
    public Transform mainAudioSourceCar;
    public GameObject[] TP;
    public Transform player;
    public Transform car;
    public Transform miniMap;
    /// <summary>
    /// Holds the current mode for TurnToCar: true after it switches to the car, false after it
    /// switches back to the player.
    /// </summary>
    public bool changeFrom;
    public GameObject CCTV;
    /// <summary>
    /// Sets both timed phases of CcTvTime: the CCTV view lasts cctvBreakTime seconds and the police
    /// camera cctvBreakTime + 1 seconds.
    /// </summary>
    public float cctvBreakTime;
    public GameObject UI;
    public GameObject Traffic;
    public GameObject partner1;
    public GameObject partner2;
    public Transform partner1Pos;
    public Transform partner2Pos;
    public Transform policeAction;
    public GameObject policeActionCamera;
    /// <summary>
    /// While the state is OBJECTIVE2, Update watches this object's child count, and reaching zero
    /// children ends that phase.
    /// </summary>
    public GameObject PoliceAreadyThere;
    /// <summary>
    /// PoliceDie activates these in array order, and policeGenerateCounter is the index of the next
    /// one.
    /// </summary>
    public Transform[] policePrefebs;
    public Transform[] spawnPoits;
    public int currentPoliceActive;
    public int totalPoliceSpawn;
    public int policeGenerateCounter;
    public GameObject police;
    public Transform currentObjectiv;
    public bool isInCar;
    public GameObject cutScene;
    public string nextLevelName;
    public Transform RCCobjective;
    public Transform UIobjective;
    /// <summary>
    /// When true, Start keeps the objective text set in the scene, NeerToCar stays on after the
    /// first objective, and finishing OBJECTIVE2 completes the mission at once.
    /// </summary>
    public bool isLevelFive;
    public GameObject policeSiren;
    public GameObject NeerToCar;



    //========================================
    //============== Methode==================
    //=========================================
    void Start()
    {
        if (isLevelFive == false)
        {
            txtObjective.text = ObjectiveString;
        }
        // TurnToCar writes into whichever transform is current, so one is set from the start;
        // Target must not be empty.
        currentObjectiv = Target[0];
    }

    void Update()
    {
        // The timer advances by Time.deltaTime, so it stops once MissionCompleteTime sets
        // timeScale to zero.
        TimeCounter();
        if (levelObjectivs == LevelObjectivs.EMPTY)
        {
            if (isInCar == false)
            {
                Arrow.LookAt(Target[0].position);
            }
            else
            {
                CarArrow.LookAt(Target[0].position);
            }
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE1)
        {
            if (isInCar == false)
            {
                Arrow.LookAt(Target[1].position);
            }
            else
            {
                CarArrow.LookAt(Target[1].position);
            }
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE2)
        {
            if (isInCar == false)
            {
                Arrow.LookAt(Target[2].position);
            }
            else
            {
                CarArrow.LookAt(Target[2].position);
            }
            // childCount is read whether or not the group is active. Because Objectives moves the
            // state on to OBJECTIVE3, this block runs once.
            if (PoliceAreadyThere.transform.childCount <= 0)
            {
                // The state is already OBJECTIVE2 here; the Objectives call below advances it to
                // OBJECTIVE3.
                levelObjectivs = LevelObjectivs.OBJECTIVE2;
                partner1.GetComponent<Partner>().rob = false;
                partner2.GetComponent<Partner>().rob = false;
                // Partners go back to their fixed positions and are re-enabled with rob cleared,
                // reversing what CcTvTime did to them.
                partner1.transform.position = partner1Pos.position;
                partner2.transform.position = partner2Pos.position;
                partner1.SetActive(true);
                partner2.SetActive(true);
                policeSiren.SetActive(false);
                this.NeerToCar.SetActive(true);

                //hide triger target
                Objectives();
            }
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE3)
        {
            if (isInCar == false)
            {
                Arrow.LookAt(Target[3].position);
            }
            else
            {
                CarArrow.LookAt(Target[3].position);
            }
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE4)
        {
        }
    }
    /// <summary>
    /// For EMPTY through OBJECTIVE3, each value's position in this list is the Target index Update
    /// aims at; OBJECTIVE4 aims at nothing.
    /// </summary>
    public enum LevelObjectivs
    {
        EMPTY,
        OBJECTIVE1,
        OBJECTIVE2,
        OBJECTIVE3,
        OBJECTIVE4,
        OBJECTIVE5
    }
    public void Objectives()
    {
        // From EMPTY, Target[0] is marked done and hidden and Target[1] becomes the marked
        // objective. The robbery phase then starts with traffic off, partners hidden, police on
        // and CcTvTime running.
        if (levelObjectivs == LevelObjectivs.EMPTY)
        {
            levelObjectivs = LevelObjectivs.OBJECTIVE1;
            txtObjective.text = ObjectiveString;
            audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1);

            Target[0].gameObject.SetActive(false);
            Target[0].GetComponent<People>().Objective = false;
            Target[0].GetComponent<People>().ObjectiveUI.SetActive(false);
            Target[0].GetComponent<AudioSource>().enabled = true;
            Target[0].GetComponent<MapMarker>().enabled = false;
            //Objective
            Target[1].gameObject.SetActive(true);
            Target[1].GetComponent<People>().Objective = true;
            Target[1].GetComponent<People>().setButtonSprite();
            Target[1].GetComponent<MapMarker>().enabled = true;
            currentObjectiv = Target[1];

            messageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
            // The objective-complete banner drops now and rises after two seconds, when the
            // coroutine also disables the Target[0] AudioSource enabled just above.
            StartCoroutine(MessageObjectiveCompleteUp(Target[0]));
            Traffic.SetActive(false);
            partner1.gameObject.SetActive(false);
            partner2.gameObject.SetActive(false);
            changeToCar.GetComponent<ChangeToCar>().setPertnersPos();
            police.SetActive(true);   
            // In the car, ChangeToCar.useCar runs first and TurnToCar follows once CcTvTime has
            // started; on foot the cut scene plays instead.
            if(isInCar)
            {
                changeToCar.GetComponent<ChangeToCar>().useCar();
            }
            else
            {
                cutScene.SetActive(true);
                player.transform.Rotate(new Vector3(0, 0, 0));
            }
 
            // Objectives has no OBJECTIVE1 branch here, so within this class the state leaves
            // OBJECTIVE1 only when this coroutine sets OBJECTIVE2.
            StartCoroutine(CcTvTime());
            if (isInCar)
            {
                TurnToCar();
            }
            if(isLevelFive == false)
            {
             this.NeerToCar.SetActive(false);

            }

        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE2)
        {
            // This branch is reached through Update once the police group is empty. It retires
            // Target[1] and makes Target[2] the marked objective.
            levelObjectivs = LevelObjectivs.OBJECTIVE3;
            Target[1].GetComponent<People>().Objective = false;
            Target[1].GetComponent<People>().ObjectiveUI.SetActive(false);
            Target[1].GetComponent<AudioSource>().enabled = true;
            Target[1].GetComponent<MapMarker>().enabled = false;
            //unactive previes
            Target[1].gameObject.SetActive(false);
            Target[2].gameObject.SetActive(true);
            Target[2].GetComponent<People>().Objective = true;
            Target[2].GetComponent<People>().setButtonSprite();
            Target[2].GetComponent<MapMarker>().enabled = true;
            currentObjectiv = Target[2];
            messageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
            StartCoroutine(MessageObjectiveCompleteUp(Target[1]));

            // Target[2] gets the objective UI and the body of the way the player travels now, as
            // TurnToCar would set them; TurnToCar switches them again on the next toggle.
            currentObjectiv.GetComponent<People>().ObjectiveUI = isInCar ? RCCobjective.gameObject : UIobjective.gameObject;
            if (isInCar)
            {
                currentObjectiv.GetComponent<People>().player = car;
            }

            if (isLevelFive)
            {
                 MissionCompleted();
            }

        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE3)
        {
            // Here the mission ends. Later calls in OBJECTIVE4 or OBJECTIVE5 run MissionCompleted
            // again, restarting its animation trigger and freeze timer.
            levelObjectivs = LevelObjectivs.OBJECTIVE4;
            txtObjective.text = ObjectiveString;
            MissionCompleted();
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE4)
        {
            //level clear
            MissionCompleted();
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE5)
        {
            //level clear
            MissionCompleted();
        }
    }
    /// <summary>
    /// Elapsed time shown as mm:ss, for example 75.4 s gives "01:15". The seconds value is floored,
    /// so 59.6 s shows as "00:59".
    /// </summary>
    public void TimeCounter()
    {
        timer += Time.deltaTime;
        string minutes = (Mathf.Floor(timer / 60)).ToString("00");
        string seconds = Mathf.Floor(timer % 60).ToString("00");
        // minutes and seconds are already strings, so the format specifiers here have no effect
        // and the padding comes from ToString("00"). Minutes never wrap: 3725 s shows as "62:05".
        txtTimer.text = string.Format("{0:0}:{1:00}", minutes, seconds);
    }
    public void MissionCompleted()
    {
        // Disabling both listeners mutes the scene's audio unless another AudioListener is active.
        mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;
        mainAudioSourceCar.GetComponent<AudioListener>().enabled = false;
        // Both LevelClear and the key named by nextLevelName are set to 1; nextLevel loads the
        // scene of that same name.
        PlayerPrefs.SetInt("LevelClear", 1);
        //Next level will play
        PlayerPrefs.SetInt(nextLevelName, 1);

        missionComplete.GetComponent<Animator>().SetTrigger("PauseFarword");
        StartCoroutine(MissionCompleteTime());
    }
    IEnumerator MessageObjectiveCompleteUp(Transform trans)
    {
        // WaitForSeconds runs on scaled time, so this delay only finishes while timeScale is above
        // zero.
        yield return new WaitForSeconds(2f);
        messageObjectiveComplete.GetComponent<Animator>().SetTrigger("Up");
        trans.GetComponent<AudioSource>().enabled = false;
        StopCoroutine(MessageObjectiveCompleteUp(null));

    }
    /// <summary>
    /// trans must carry People, Animator, CapsuleCollider and NavMeshAgent components. With speed 5
    /// the person moves off, while Level3.DoAction uses speed 0.
    /// </summary>
    public void DoAction(Transform trans)
    {
        trans.GetComponent<People>().setFoundDestination();
        trans.GetComponent<Animator>().SetTrigger("PeopleRun");
        trans.GetComponent<CapsuleCollider>().enabled = false;
        trans.GetComponent<NavMeshAgent>().speed = 5f;
        trans.GetComponent<People>().found = true;
    }
    IEnumerator MissionCompleteTime()
    {
        // The three seconds let the end animation play before timeScale 0 halts scaled animation,
        // physics, TimeCounter and any later scaled waits.
        yield return new WaitForSeconds(3f);
        Time.timeScale = 0f;
    }
    /// <summary>
    /// Does the same shutdown as MissionCompleted but with the failure panel and no PlayerPrefs
    /// writes, so nothing is unlocked.
    /// </summary>
    public void Missionfailed()
    {
        mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;
        mainAudioSourceCar.GetComponent<AudioListener>().enabled = false;

        missionFailed.GetComponent<Animator>().SetTrigger("PauseFarword");
        StartCoroutine(MissionCompleteTime());
    }
    public void TurnToCar()
    {
        // If changeFrom is true the car is current, so this branch hands tracking back to the
        // player, and the else branch does the reverse. Only currentObjectiv is updated, so a
        // newly chosen objective must get its references in Objectives.
        if (changeFrom)
        {
            miniMap.GetComponent<MapCanvasController>().playerTransform = player.transform;
            currentObjectiv.GetComponent<People>().player = player;
            currentObjectiv.GetComponent<People>().ObjectiveUI = UIobjective.gameObject;
            isInCar = false;
            changeFrom = false;
        }
        else
        {
            miniMap.GetComponent<MapCanvasController>().playerTransform = car.transform;
            currentObjectiv.GetComponent<People>().player = car;
            currentObjectiv.GetComponent<People>().ObjectiveUI = RCCobjective.gameObject;
            isInCar = true;
            changeFrom = true;
        }
    }

    /// <summary>
    /// Timeline with cctvBreakTime = 4: at 1 s the partners are set to rob and turned 180° and the
    /// CCTV view replaces the UI. At 5 s the state becomes OBJECTIVE2 and the police camera plays.
    /// At 10 s the UI returns and PoliceAreadyThere is activated, 2 × cctvBreakTime + 2 seconds in
    /// all.
    /// </summary>
    IEnumerator CcTvTime()
    {
        //stop the partners 
        yield return new WaitForSeconds(1f);
        partner1.GetComponent<Partner>().rob = true;
        partner2.GetComponent<Partner>().rob = true;
        partner1.transform.Rotate(new Vector3(0, 180, 0));
        partner2.transform.Rotate(new Vector3(0, 180, 0));
        //show the CCTV
        UI.SetActive(false);
        CCTV.SetActive(true);
        yield return new WaitForSeconds(cctvBreakTime);
        // From here Update aims at Target[2] and checks PoliceAreadyThere, while the police camera
        // is still running.
        levelObjectivs = LevelObjectivs.OBJECTIVE2;
        //unactive the object and show the police camera
        partner1.SetActive(false);
        partner2.SetActive(false);
        CCTV.SetActive(false);
        policeActionCamera.SetActive(true);
        //play the animation of the police
        policeAction.GetComponent<Animator>().SetBool("PoliceAcion", true);
        yield return new WaitForSeconds(cctvBreakTime + 1f);
        UI.SetActive(true);
        policeActionCamera.SetActive(false);
        levelObjectivs = LevelObjectivs.OBJECTIVE2;
        PoliceAreadyThere.SetActive(true);

    }
    /// <summary>
    /// Brings in the next policePrefebs entry only while WaitForDiePolice is true, then clears that
    /// flag. No further unit comes until the flag is set true again, and the counter bound keeps
    /// the index inside the array.
    /// </summary>
    public void PoliceDie(bool iAmLast)
    {
        if (WaitForDiePolice && policeGenerateCounter < policePrefebs.Length)
        {
            policePrefebs[policeGenerateCounter].gameObject.SetActive(true);
            policeGenerateCounter++;
            WaitForDiePolice = false;
        }
    }
    /// <summary>
    /// Gate for PoliceDie; it starts true, and within this class only PoliceDie changes it.
    /// </summary>
    public bool WaitForDiePolice = true;
    public void nextLevel()
    {
        Application.LoadLevelAsync(nextLevelName);
    }
    /// <summary>
    /// Performs the same activation as the end of CcTvTime, so other code can bring the police
    /// group in directly.
    /// </summary>
    public void SetPoliceActive()
    {
        PoliceAreadyThere.SetActive(true);
    }

}

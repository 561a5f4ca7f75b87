/*
 * Drives a police-ambush mission through the levelObjectivs stages. Objectives, called from
 * outside at first, starts the robbery: it swaps the targets, disables traffic, enables the
 * police, puts the player in the car and runs CcTvTime. CcTvTime plays a CCTV shot and then a
 * police camera shot before setting the stage to OBJECTIVE2 and enabling the PoliceAreadyThere
 * group. While in OBJECTIVE2, Update watches that group's child count and, once it is zero, brings
 * the partners back and calls Objectives again. PoliceDie spawns replacement police from
 * policePrefebs one at a time, gated by WaitForDiePolice and policeGenerateCounter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level5 : MonoBehaviour {

    public LevelObjectivs levelObjectivs;

    //uı holders
    public Transform Arrow;
    public Transform CarArrow;
    /// <summary>
    /// Update follows indices 0 to 3 by stage, and Objectives switches 0, 1 and 2 on and off.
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
    public bool changeFrom;
    public GameObject CCTV;
    /// <summary>
    /// Seconds the CCTV shot lasts. The police camera shot then lasts this plus one second.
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
    /// Its child count is the police left alive. When it reaches zero during OBJECTIVE2, Update
    /// ends the fight.
    /// </summary>
    public GameObject PoliceAreadyThere;
    public Transform[] policePrefebs;
    public Transform[] spawnPoits;
    public int currentPoliceActive;
    public int totalPoliceSpawn;
    /// <summary>
    /// Next index into policePrefebs to activate. It only grows, so each prefab is enabled at most
    /// once.
    /// </summary>
    public int policeGenerateCounter;
    public GameObject police;

    public bool isInCar;

    public GameObject NearToCar;
    public GameObject carPoints;
    public enum LevelObjectivs
    {
        EMPTY,
        OBJECTIVE1,
        OBJECTIVE2,
        OBJECTIVE3,
        OBJECTIVE4,
        OBJECTIVE5
    }
    // Use this for initialization
    void Start()
    {
        txtObjective.text = ObjectiveString;
    }

    /// <summary>
    /// Gate on PoliceDie. Once one police unit has been spawned it is false, and later calls spawn
    /// nothing until something sets it back to true.
    /// </summary>
    public bool WaitForDiePolice = true;
    private void Update()
    {

        TimeCounter();

        if (levelObjectivs == LevelObjectivs.EMPTY)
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
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE1)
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
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE2)
        {
            if (!isInCar)
            {
                Arrow.LookAt(Target[2].position);
            }
            else
            {
                CarArrow.LookAt(Target[2].position);
            }

            // Because the nested Objectives call moves the stage to OBJECTIVE3, this block runs
            // only once.
            if (PoliceAreadyThere.transform.childCount <= 0)
            {
                levelObjectivs = LevelObjectivs.OBJECTIVE2;
                // The partners are re-enabled with rob cleared, reversing what CcTvTime did to
                // them.
                partner1.SetActive(true);
                partner2.SetActive(true);
                partner1.GetComponent<Partner>().rob = false;
                partner2.GetComponent<Partner>().rob = false;
                NearToCar.SetActive(true);
                carPoints.SetActive(true);
                Objectives();

            }
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE3)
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
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE4)
        {
        }
    }


    public void Objectives()
    {


        if (levelObjectivs == LevelObjectivs.EMPTY)
        {
            // The first call starts the ambush. The stage becomes OBJECTIVE1 here, and CcTvTime
            // sets it to OBJECTIVE2 later.
            levelObjectivs = LevelObjectivs.OBJECTIVE1;

            //Change U.I
            ObjectiveString = "Kill all police and to save your partners";
            txtObjective.text = ObjectiveString;

            //Play Sound
            audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1);

            //Second target full change
            Target[0].gameObject.SetActive(false);
            Target[0].GetComponent<People>().Objective = false;
            Target[0].GetComponent<People>().ObjectiveUI.SetActive(false);
            Target[0].GetComponent<AudioSource>().enabled = true;
            Target[0].GetComponent<MapMarker>().enabled = false;


            Target[1].gameObject.SetActive(true);
            Target[1].GetComponent<People>().Objective = true;
            Target[1].GetComponent<People>().setButtonSprite();
            Target[1].GetComponent<MapMarker>().enabled = true;

            //Objective complete message
            messageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
            StartCoroutine(MessageObjectiveCompleteUp(Target[0]));


            // Traffic is turned off, the partners are repositioned and the police are enabled, all
            // before the player is moved into the car.
            Traffic.SetActive(false);
            //partners Come to car
            changeToCar.GetComponent<ChangeToCar>().setPertnersPos();

            police.SetActive(true);

            //Turn To Car
            changeToCar.GetComponent<ChangeToCar>().useCar();

            // Starts the cutscene timeline. NearToCar and carPoints stay off until the police are
            // cleared in Update.
            StartCoroutine(CcTvTime());
            NearToCar.SetActive(false);
            carPoints.SetActive(false);


        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE2)
        {
            // Reached from Update once every police unit is gone. It hands the objective from
            // Target[1] to Target[2].
            levelObjectivs = LevelObjectivs.OBJECTIVE3;

            //Change U.I
            ObjectiveString = "sit in your car and go back to your destination";
            txtObjective.text = ObjectiveString;


            

            //Second target full change
            Target[1].gameObject.SetActive(false);
            Target[1].GetComponent<People>().Objective = false;
            Target[1].GetComponent<People>().ObjectiveUI.SetActive(false);
            Target[1].GetComponent<AudioSource>().enabled = true;
            Target[1].GetComponent<MapMarker>().enabled = false;

            Target[2].gameObject.SetActive(true);
            Target[2].GetComponent<People>().Objective = true;
            Target[2].GetComponent<People>().setButtonSprite();
            Target[2].GetComponent<MapMarker>().enabled = true;

            //Objective complete message
            messageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
            StartCoroutine(MessageObjectiveCompleteUp(Target[1]));


        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE3)
        {
            // Only the stage and the text change here. Target[2] stays the active marker.
            levelObjectivs = LevelObjectivs.OBJECTIVE4;

            //Change U.I
            ObjectiveString = "sit in your car and go back to your destination";
            txtObjective.text = ObjectiveString;



        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE4)
        {
            // OBJECTIVE4 and OBJECTIVE5 both end the mission.
            MissionCompleted();
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE5)
        {
            MissionCompleted();
        }
       
    }

    public void TimeCounter()
    {
        timer += Time.deltaTime;

        // For example, timer 61.9 gives Floor(1.03) = 1, shown as "01", and Floor(1.9) = 1, shown
        // as "01", so the text reads "01:01".
        string minutes = Mathf.Floor(timer / 60).ToString("00");
        string seconds = Mathf.Floor(timer % 60).ToString("00");

        txtTimer.text = string.Format("{0:0}:{1:00}", minutes, seconds);
    }

    public void MissionCompleted()
    {
        mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;
        mainAudioSourceCar.GetComponent<AudioListener>().enabled = false;

        missionComplete.GetComponent<Animator>().SetTrigger("PauseFarword");
        StartCoroutine(MissionCompleteTime());
    }

    IEnumerator MessageObjectiveCompleteUp(Transform trans)
    {
        
        yield return new WaitForSeconds(2);
        messageObjectiveComplete.GetComponent<Animator>().SetTrigger("Up");
        // The finished target's sound is turned off as the banner goes back up.
        trans.GetComponent<AudioSource>().enabled = false;
        StopCoroutine(MessageObjectiveCompleteUp(null));
    }

    //NPC behavour
    public void DoAction(Transform trans)
    {
        trans.GetComponent<People>().setFoundDestination();
        trans.GetComponent<Animator>().SetTrigger("PeopleRun");
        trans.GetComponent<CapsuleCollider>().enabled = false;
        // Unlike Level4's version, the NPC keeps moving at speed 5 while playing the run
        // animation.
        trans.GetComponent<NavMeshAgent>().speed = 5;
        trans.GetComponent<People>().found = true;
    }

    IEnumerator MissionCompleteTime()
    {
        yield return new WaitForSeconds(3);
        // Freezes scaled time three seconds after the result panel is triggered.
        Time.timeScale = 0;
    }

    public void Missionfailed() {

        mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;
        mainAudioSourceCar.GetComponent<AudioListener>().enabled = false;
        missionFailed.GetComponent<Animator>().SetTrigger("PauseFarword");
        StartCoroutine(MissionCompleteTime());
    }

    public void TurnToCar()
    {
        // changeFrom false means on foot. Each call flips both flags and retargets the minimap at
        // the newly controlled transform.
        if (changeFrom)
        {
            miniMap.GetComponent<MapCanvasController>().playerTransform = player.transform;

            
            isInCar = false;
            changeFrom = false;
        }
        else
        {
            miniMap.GetComponent<MapCanvasController>().playerTransform = car.transform;
            isInCar = true;
            changeFrom = true;
        }
    }

    /// <summary>
    /// Timeline with cctvBreakTime = 4: at 1 s the partners turn 180° with rob set and the CCTV
    /// shot shows, at 5 s the police camera takes over, and at 10 s the UI returns and the police
    /// group is enabled.
    /// </summary>
    IEnumerator CcTvTime() {
        yield return new WaitForSeconds(1);

        
        partner1.GetComponent<Partner>().rob = true;
        partner2.GetComponent<Partner>().rob = true;
        partner1.transform.Rotate(new Vector3(0, 180, 0));
        partner2.transform.Rotate(new Vector3(0, 180, 0));
        
        // The gameplay UI is hidden for both camera shots and comes back only at the end of the
        // timeline.
        UI.SetActive(false);
        CCTV.SetActive(true);
        yield return new WaitForSeconds(cctvBreakTime);
        // The stage is set to OBJECTIVE2 before the police group is enabled, so Update's
        // child-count check does not run during the police camera shot.
        levelObjectivs = LevelObjectivs.OBJECTIVE2;
        partner1.SetActive(false);
        partner2.SetActive(false);
        CCTV.SetActive(false);
        policeActionCamera.SetActive(true);
        policeAction.GetComponent<Animator>().SetBool("PoliceAcion",true);

        
        yield return new WaitForSeconds(cctvBreakTime+1);
        UI.SetActive(true);
        policeActionCamera.SetActive(false);
        levelObjectivs = LevelObjectivs.OBJECTIVE2;
        // Enabling the group here makes its children count toward Update's police-cleared check.
        PoliceAreadyThere.SetActive(true);


    }

    public void PoliceDie(bool iAmLast)
    {
        
            // Activates the prefab at policeGenerateCounter only while the gate is open and unused
            // prefabs remain. For example, with three prefabs, the counter stops at 3.
            if (WaitForDiePolice && policeGenerateCounter < policePrefebs.Length)
            {
                policePrefebs[policeGenerateCounter].gameObject.SetActive(true);
                policeGenerateCounter++;
                WaitForDiePolice = false;
            }
            else { 
            }
        
       
        
    }
}

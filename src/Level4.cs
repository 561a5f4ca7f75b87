/*
 * Runs one mission stage by stage, keyed on the levelObjectivs enum. Each frame, Update advances
 * the on-screen timer and turns the on-foot or in-car arrow toward the Target entry for the
 * current stage. Objectives is called from outside to advance the stage: it swaps the active
 * target, updates the objective text, plays the banner animation and may switch the player into
 * the car through TurnToCar. MissionCompleted, Missionfailed and MissiionFailed2 turn off the
 * listeners or UI, start the result panel's animation and freeze the game three seconds later
 * through MissionCompleteTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level4 : MonoBehaviour {

    /// <summary>
    /// Current stage. Update uses it to pick which Target index the arrows follow, and Objectives
    /// uses it to pick the next step.
    /// </summary>
    public LevelObjectivs levelObjectivs;
    

    //uı holders
    public Transform Arrow;
    public Transform CarArrow;
    /// <summary>
    /// Update reads indices 0 to 4 depending on the stage, so the array needs at least five
    /// entries.
    /// </summary>
    public Transform[] Target;
    public string ObjectiveString;
    /// <summary>
    /// Seconds elapsed, accumulated each frame by TimeCounter and shown as mm:ss.
    /// </summary>
    public float timer;
    public Text txtTimer;
    public Text txtObjective;
    public Transform MissionFailed;
    public Transform MissionComplete;
    public Transform MessageObjectiveComplete;
    public Transform ChangeToCar;
    public Transform foundDestination;
    public AudioClip shootSound;
    public Transform audioSource;

    public Transform mainAudioSourcePlayer;
    public  Transform mainAudioSourceCar;

    public GameObject[] TP;
    /// <summary>
    /// True while the car is driven. Update uses it to choose between Arrow and CarArrow, and
    /// TurnToCar flips it together with changeFrom.
    /// </summary>
    public bool isInCar;
    public Transform player;
    public Transform car;
    public Transform miniMap;
    public bool changeFrom;
    /// <summary>
    /// The target whose People component is handed the player or car transform when TurnToCar
    /// switches control.
    /// </summary>
    public Transform currentObjectiv;
    public GameObject CutSceneObject;
    public GameObject policePursue;

    public GameObject UI;
    public GameObject carUI;
    public GameObject arrow;
    /// <summary>
    /// Serves both as the PlayerPrefs key set on completion and as the scene name that nextLevel
    /// loads.
    /// </summary>
    public string nextLevelName;
    public enum LevelObjectivs
    {
        EMPTY,
        OBJECTIVE1,
        OBJECTIVE2,
        OBJECTIVE3,
        OBJECTIVE4,
        OBJECTIVE5
    }

    /// <summary>
    /// Picks which branch DoAction runs: false gives the full found-destination reaction, true only
    /// stops and animates the NPC.
    /// </summary>
    public bool doAction;
    // Use this for initialization
    void Start()
    {
        // The police pursuit object is hidden one second after the level starts.
        StartCoroutine(carPursuit());
        txtObjective.text = ObjectiveString;
        // Start points at the first target, so TurnToCar has a People component to update even
        // before any stage change.
        currentObjectiv = Target[0];
    }

    // Update is called once per frame
    void Update()
    {

        TimeCounter();

        // Each stage maps to one Target index (EMPTY to 0, OBJECTIVE1 to 1, up to OBJECTIVE4 to
        // 4), and only the arrow for the current mode turns. OBJECTIVE5 turns neither arrow.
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


    public void Objectives()
    {


        // A call in EMPTY moves to OBJECTIVE1 and switches to the car. A call in OBJECTIVE1,
        // OBJECTIVE3 or OBJECTIVE5 completes the mission, and a call in OBJECTIVE2 goes straight
        // to OBJECTIVE4.
        if (levelObjectivs == LevelObjectivs.EMPTY)
        {
            levelObjectivs = LevelObjectivs.OBJECTIVE1;

            //Change U.I
            ObjectiveString = "Go Destination and give this bag to other person";
            txtObjective.text = ObjectiveString;

            //Play Sound
            audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1);

            //Second target full change
            Target[0].gameObject.SetActive(false);
            Target[1].gameObject.SetActive(true);
            Target[1].GetComponent<People>().Objective = true;
            Target[1].GetComponent<People>().setButtonSprite();
            Target[1].GetComponent<MapMarker>().enabled = true;
            currentObjectiv = Target[1];

            //Objective complete message
            MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
            // After two seconds the banner is raised again and the finished target's AudioSource
            // is turned off.
            StartCoroutine(MessageObjectiveCompleteUp(Target[0]));


            //Turn To Car
            TurnToCar();
            CutSceneObject.SetActive(true);

        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE1)
        {
            MissionCompleted();

        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE2)
        {
            levelObjectivs = LevelObjectivs.OBJECTIVE4;

            //Change U.I
            ObjectiveString = "steal the car and run before coming police and reach to destination";
            txtObjective.text = ObjectiveString;


            //Second target full change
            
            Target[2].GetComponent<People>().Objective = false;
            Target[2].GetComponent<MapMarker>().enabled = false;
            

            //Objective complete message
            MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
            StartCoroutine(MessageObjectiveCompleteUp(Target[2]));

            //deactive TPs
            TP[0].SetActive(false);
            TP[1].SetActive(false);
            TP[2].SetActive(false);
            TP[3].SetActive(false);
            TP[4].SetActive(false);


            //Turn To Car
            ChangeToCar.GetComponent<ChangeToCar>().useCar();
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE3)
        {
            MissionCompleted();

            
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE4)
        {
            // This branch only moves the stage forward. The next call then completes the mission
            // through the OBJECTIVE5 branch.
            levelObjectivs = LevelObjectivs.OBJECTIVE5;
            
            
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE5)
        {
            
            MissionCompleted();
        }
       
    }

    public void TimeCounter()
    {
        timer += Time.deltaTime;

        // For example, timer 125.4 gives Floor(2.09) = 2, shown as "02", and Floor(125.4 % 60) =
        // Floor(5.4) = 5, shown as "05", so the text reads "02:05".
        string minutes = Mathf.Floor(timer / 60).ToString("00");
        string seconds = Mathf.Floor(timer % 60).ToString("00");

        txtTimer.text = string.Format("{0:0}:{1:00}", minutes, seconds);
    }

    public void MissionCompleted()
    {
        mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;
        mainAudioSourceCar.GetComponent<AudioListener>().enabled = false;
        // Stores 1 under the next level's name, recording it as reached.
        PlayerPrefs.SetInt(nextLevelName, 1);
        MissionComplete.GetComponent<Animator>().SetTrigger("PauseFarword");
        StartCoroutine(MissionCompleteTime());
    }

    IEnumerator MessageObjectiveCompleteUp(Transform trans)
    {
        
        // WaitForSeconds runs on scaled time, so the banner stays down for two seconds of game
        // time.
        yield return new WaitForSeconds(2);
        MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Up");
        trans.GetComponent<AudioSource>().enabled = false;
        StopCoroutine(MessageObjectiveCompleteUp(null));
    }

    //NPC behavour
    public void DoAction(Transform trans)
    {
        if (!doAction)
        {

            trans.GetComponent<People>().setFoundDestination();
            trans.GetComponent<Animator>().SetTrigger("PeopleRun");
            trans.GetComponent<CapsuleCollider>().enabled = false;
            trans.GetComponent<NavMeshAgent>().speed = 0;
            trans.GetComponent<People>().found = true;
        }
        else
        {
            trans.GetComponent<NavMeshAgent>().speed = 0;
            trans.GetComponent<Animator>().SetTrigger("PeopleRun");
        }
        
    }

    IEnumerator MissionCompleteTime()
    {
        yield return new WaitForSeconds(3);
        // A time scale of 0 stops scaled time, so the game freezes three seconds after the result
        // panel is triggered.
        Time.timeScale = 0;
    }

    /// <summary>
    /// The listeners are disabled, the failure panel shown and the game frozen.
    /// </summary>
    public void Missionfailed() {

        mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;
        mainAudioSourceCar.GetComponent<AudioListener>().enabled = false;
        MissionFailed.GetComponent<Animator>().SetTrigger("PauseFarword");
        StartCoroutine(MissionCompleteTime());
    }

    public void TurnToCar()
    {
        // changeFrom false means the player is on foot. Each call flips both flags and points the
        // minimap and the current target at the newly controlled transform.
        if (changeFrom)
        {
            miniMap.GetComponent<MapCanvasController>().playerTransform = player.transform;
            currentObjectiv.GetComponent<People>().player = player;
            isInCar = false;
            changeFrom = false;
        }
        else
        {
            miniMap.GetComponent<MapCanvasController>().playerTransform = car.transform;
            currentObjectiv.GetComponent<People>().player = car;
            isInCar = true;
            changeFrom = true;
        }
    }

    IEnumerator carPursuit() {
        // The pursuit object is active at load and is turned off after one second.
        yield return new WaitForSeconds(1);
        policePursue.SetActive(false);
    }

    public IEnumerator MissiionFailed2() {
        
        UI.SetActive(false);
        carUI.SetActive(false);
        arrow.SetActive(false);
        MissionFailed.GetComponent<Animator>().SetTrigger("PauseFarword");
        // Waits one frame after hiding the UI and triggering the panel, then starts the
        // three-second freeze.
        yield return null;
        StartCoroutine(MissionCompleteTime());
    }

    public void nextLevel() {
        // Loads the scene named by nextLevelName asynchronously.
        Application.LoadLevelAsync(nextLevelName);
    }
}

/*
 * Runs a delivery mission as a state machine in levelObjectivs. Update shows elapsed time and aims
 * the on-foot or in-car arrow at the Target entry for the state. Each call to Objectives advances
 * the state, moves the map marker and objective flag to the next Target and swaps which briefcase
 * object is shown. The first call hides objectiveBriefcase and shows the player's copy, the second
 * shows objective2Briefcase instead and sends the player to Target[2], and a call in OBJECTIVE2
 * ends the mission. TurnToCar keeps the minimap and current objective following player or car, and
 * both end paths freeze the game three seconds after their animation starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level3 : MonoBehaviour
{
    //===============================================
    public LevelObjectivs levelObjectivs;
    public Transform Arrow;
    public Transform CarArrow;
    /// <summary>
    /// Update aims at Target[0] through Target[4] by state. Within this class Objectives only
    /// reaches OBJECTIVE2, so entries 3 and 4 matter only if the state is set from outside.
    /// </summary>
    public Transform[] Target;
    public string ObjectiveString;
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
    public Transform mainAudioSourceCar;
    public GameObject[] TP;
    public bool isInCar;
    public Transform player;
    public Transform car;
    public Transform miniMap;
    /// <summary>
    /// True while the car is current, as set by TurnToCar.
    /// </summary>
    public bool changeFrom;

    public GameObject objectiveBriefcase;
    public GameObject objective2Briefcase;
    public GameObject plaerBriefcase;
    public Transform currentObjectiv;
    public string nextLevelName;
    /// <summary>
    /// Selects DoAction's mode: false runs the full found handling, true only stops the agent and
    /// plays the run trigger.
    /// </summary>
    public bool doAction;
    //========================================
    //============== Methode==================
    //=========================================
    void Start()
    {
        // Start writes the scene-set text, and Objectives later replaces ObjectiveString with
        // fixed strings.
        txtObjective.text = ObjectiveString;
        currentObjectiv = Target[0];
    }

    void Update()
    {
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
            // Unlike Level2, OBJECTIVE4 has a target here, Target[4].
            if (isInCar == false)
            {
                Arrow.LookAt(Target[4].position);
            }
            else
            {
                CarArrow.LookAt(Target[4].position);
            }
        }
    }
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
        if (levelObjectivs == LevelObjectivs.EMPTY)
        {
            levelObjectivs = LevelObjectivs.OBJECTIVE1;
            ObjectiveString = "Go Destination and give this bag to other person";
            txtObjective.text = ObjectiveString;
            audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1);

            // Target[0] stays active, unlike in Level2; only its objective flag and map marker are
            // cleared.
            Target[0].GetComponent<People>().Objective = false;

            Target[0].GetComponent<MapMarker>().enabled = false;
            //Objective
            Target[1].gameObject.SetActive(true);
            Target[1].GetComponent<People>().Objective = true;
            Target[1].GetComponent<People>().setButtonSprite();
            Target[1].GetComponent<MapMarker>().enabled = true;
            currentObjectiv = Target[1];
             
            MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
            StartCoroutine(MessageObjectiveCompleteUp(Target[0]));

            // The world copy of the bag is hidden and the player's copy shown.
            objectiveBriefcase.SetActive(false);
            plaerBriefcase.SetActive(true);

            // DoAction runs on the person just dealt with, after the next objective has been set
            // up.
            DoAction(Target[0]);
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE1)
        {
            // In the second step the player's bag is hidden, objective2Briefcase is shown and
            // Target[2] becomes the next objective.
            levelObjectivs = LevelObjectivs.OBJECTIVE2;
            ObjectiveString = "come back home";
            txtObjective.text = ObjectiveString;
            audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1);

            Target[1].GetComponent<People>().Objective = false;

            Target[1].GetComponent<MapMarker>().enabled = false;
            Target[2].gameObject.SetActive(true);
            Target[2].GetComponent<People>().Objective = true;
            Target[2].GetComponent<People>().setButtonSprite();
            Target[2].GetComponent<MapMarker>().enabled = true;
            currentObjectiv = Target[2];
            MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
            StartCoroutine(MessageObjectiveCompleteUp(Target[1]));

            objective2Briefcase.SetActive(true);
            plaerBriefcase.SetActive(false);
           
            DoAction(Target[1]);
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE2)
        {
            // The state stays at OBJECTIVE2, so a repeated call completes the mission again.
            MissionCompleted();
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE3)
        {
            MissionCompleted();
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE4)
        {
            // OBJECTIVE4 only advances to OBJECTIVE5 without finishing, and the next call then
            // completes.
            levelObjectivs = LevelObjectivs.OBJECTIVE5;
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE5)
        {
            MissionCompleted();
        }
    }
    public void TimeCounter()
    {
        // Worked example: 125.9 s floors to 2 minutes and 5 seconds, shown as "02:05". The count
        // builds on the scene value of timer and stops when timeScale is 0.
        timer += Time.deltaTime;
        string minutes = (Mathf.Floor(timer / 60)).ToString("00");
        string seconds = Mathf.Floor(timer % 60).ToString("00");
        txtTimer.text = string.Format("{0:0}:{1:00}", minutes, seconds);
    }
    public void MissionCompleted()
    {
        mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;
        mainAudioSourceCar.GetComponent<AudioListener>().enabled = false;
        // Only the next level's key is set to 1; unlike Level2, no LevelClear key is written.
        PlayerPrefs.SetInt(nextLevelName, 1);

        MissionComplete.GetComponent<Animator>().SetTrigger("PauseFarword");
        StartCoroutine(MissionCompleteTime());
    }
    IEnumerator MessageObjectiveCompleteUp(Transform trans)
    {
        yield return new WaitForSeconds(2f);
        MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Up");
        // Two seconds after the banner drops it is raised and the AudioSource on trans is
        // disabled, so trans must still exist then.
        trans.GetComponent<AudioSource>().enabled = false;
        StopCoroutine(MessageObjectiveCompleteUp(null));

    }
    /// <summary>
    /// Both modes set NavMeshAgent speed to 0, so the run animation plays without the agent moving.
    /// Only the false mode calls setFoundDestination, disables the collider and sets found.
    /// </summary>
    public void DoAction(Transform trans)
    {
        if (doAction == false)
        {
            trans.GetComponent<People>().setFoundDestination();
            trans.GetComponent<Animator>().SetTrigger("PeopleRun");
            trans.GetComponent<CapsuleCollider>().enabled = false;
            trans.GetComponent<NavMeshAgent>().speed = 0f;
            trans.GetComponent<People>().found = true;

        }
        else
        {
            trans.GetComponent<NavMeshAgent>().speed = 0f;
            trans.GetComponent<Animator>().SetTrigger("PeopleRun");

        }
     
    }
    IEnumerator MissionCompleteTime()
    {
        // Scaled-time wait, after which timeScale 0 stops the game and TimeCounter.
        yield return new WaitForSeconds(3f);
        Time.timeScale = 0f;
    }
    public void Missionfailed()
    {
        mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;
        mainAudioSourceCar.GetComponent<AudioListener>().enabled = false;

        MissionFailed.GetComponent<Animator>().SetTrigger("PauseFarword");
        StartCoroutine(MissionCompleteTime());
    }
    /// <summary>
    /// Unlike Level2, only the minimap target and the objective's player reference switch, and
    /// ObjectiveUI is left unchanged.
    /// </summary>
    public void TurnToCar()
    {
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

    /// <summary>
    /// Loads the scene whose name is also the PlayerPrefs key that MissionCompleted sets.
    /// </summary>
    public void nextLevel()
    {
        Application.LoadLevelAsync(nextLevelName);
    }
}

/*
 * Runs a single mission. A timer counts up on screen, an arrow points at the current target, and
 * each call to Objectives moves a fixed chain of targets forward by one step. Each step from
 * OBJECTIVE1 to OBJECTIVE3 retires the reached target and activates the next one in Target. In the
 * first two steps the retired target also runs off. The third step also hides the TP objects and
 * switches the player into the car through ChangeToCar and TurnToCar. MissionCompleted and
 * Missionfailed mute both listeners, play a result animation, write PlayerPrefs and freeze time
 * three seconds later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Level1 : MonoBehaviour {


    /// <summary>
    /// EMPTY leaves both the arrow and Objectives inactive. OBJECTIVE5 has no target of its own,
    /// and the next Objectives call from there completes the mission.
    /// </summary>
    public enum LevelObjectivs { EMPTY, OBJECTIVE1, OBJECTIVE2, OBJECTIVE3, OBJECTIVE4, OBJECTIVE5 }
	public LevelObjectivs levelObjectivs;
    public Transform Arrow;
    public Transform CarArrow;
    /// <summary>
    /// The objective chain indexes entries 0 to 3, so at least four are needed. Target[0] is the
    /// first objective at Start.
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

    /// <summary>
    /// The third step deactivates TP[0] to TP[4], so five entries are expected.
    /// </summary>
    public GameObject[] TP;
    /// <summary>
    /// Toggle read by TurnToCar: false means the next call switches to the car, true means it
    /// switches back to the player.
    /// </summary>
    public bool changeFrom;
    public Transform player;
    public Transform car;
    public Transform miniMap;
    public bool isInCar;
    /// <summary>
    /// The target whose People component receives the followed transform in TurnToCar.
    /// </summary>
    public Transform currentObjectiv;
    public string nextLevelName;
	// Use this for initialization
	void Start () {
        txtObjective.text = ObjectiveString;
        currentObjectiv = Target[0];
    }
	
	// Update is called once per frame
	void Update () {
        // The clock runs in every state. Once timeScale is zero, Time.deltaTime is zero too, so
        // the timer stops advancing.
        TimeCounter();
        if (levelObjectivs == LevelObjectivs.OBJECTIVE1)
        {
            Arrow.LookAt(Target[0].position);
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE2)
        {
            Arrow.LookAt(Target[1].position);
        }else if (levelObjectivs == LevelObjectivs.OBJECTIVE3)
        {
            Arrow.LookAt(Target[2].position);
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE4)
        {
            // The fourth target is tracked with CarArrow because the step into OBJECTIVE4 also
            // calls TurnToCar.
            CarArrow.LookAt(Target[3].position);
        }
	}
	/// <summary>
	/// Each call advances exactly one state, and in EMPTY it does nothing. The state is changed
	/// first, so a second call in the same frame carries on to the following step.
	/// </summary>
	public void Objectives()
    {
        if (levelObjectivs == LevelObjectivs.OBJECTIVE1)
        {
            levelObjectivs = LevelObjectivs.OBJECTIVE2;
            // ObjectiveString is reassigned unchanged, so the on-screen objective text stays as it
            // was set in Start.
            txtObjective.text = ObjectiveString;
            {
                audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1);
                // Retire the reached target. It leaves the objective role, and its map marker is
                // hidden. Its AudioSource is enabled here and disabled again by
                // MessageObjectiveCompleteUp two seconds later.
                Target[0].GetComponent<People>().Objective = false;
                Target[0].GetComponent<AudioSource>().enabled = true;
                Target[0].GetComponent<MapMarker>().enabled = false;
                // Bring in the next target and make it the objective, with its own button sprite
                // and map marker.
                Target[1].gameObject.SetActive(true);
                Target[1].GetComponent<People>().Objective = true;
                Target[1].GetComponent<People>().setButtonSprite();
                Target[1].GetComponent<MapMarker>().enabled = true;
                currentObjectiv = Target[1];
                // Lower the completion message now; the coroutine raises it again after two
                // seconds.
                MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
                StartCoroutine(MessageObjectiveCompleteUp(Target[0]));
                DoAction(Target[0]);
            }
        }else if (levelObjectivs == LevelObjectivs.OBJECTIVE2)
        {
            levelObjectivs = LevelObjectivs.OBJECTIVE3;
            txtObjective.text = ObjectiveString;
            Target[1].GetComponent<People>().Objective = false;
            Target[1].GetComponent<AudioSource>().enabled = true;
            Target[1].GetComponent<MapMarker>().enabled = false;
            Target[2].gameObject.SetActive(true);
            Target[2].GetComponent<People>().Objective = true;
            Target[2].GetComponent<People>().setButtonSprite();
            Target[2].GetComponent<MapMarker>().enabled = true;
            currentObjectiv = Target[2];
            MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
            StartCoroutine(MessageObjectiveCompleteUp(Target[1]));
            DoAction(Target[1]);
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE3)
        {
            levelObjectivs = LevelObjectivs.OBJECTIVE4;
            txtObjective.text = ObjectiveString;
            Target[2].GetComponent<People>().Objective = false;
            Target[2].GetComponent<AudioSource>().enabled = true;
            Target[2].GetComponent<MapMarker>().enabled = false;
            Target[3].gameObject.SetActive(true);
            Target[3].GetComponent<People>().Objective = true;
            Target[3].GetComponent<People>().setButtonSprite();
            Target[3].GetComponent<MapMarker>().enabled = true;
            currentObjectiv = Target[3];
            MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Down");
            StartCoroutine(MessageObjectiveCompleteUp(Target[2]));
            TP[0].SetActive(false);
            TP[1].SetActive(false);
            TP[2].SetActive(false);
            TP[3].SetActive(false);
            TP[4].SetActive(false);

            // The car switch comes after currentObjectiv is set to Target[3], so TurnToCar hands
            // the car transform to that target's People.
            ChangeToCar.GetComponent<ChangeToCar>().useCar();
            TurnToCar();
        }
        else if (levelObjectivs == LevelObjectivs.OBJECTIVE4)
        {
            // Reaching the fourth target only moves the state on; Target[3] is not retired here.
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
        // Worked example: a timer of 125.4 gives 125.4/60 = 2.09, floored to 2 and shown as "02".
        // It also gives 125.4 % 60 = 5.4, floored to 5 and shown as "05", so the display reads
        // 02:05. Minutes do not wrap, so 100 minutes shows as 100.
        string minutes = Mathf.Floor(timer / 60).ToString("00");
        string seconds = Mathf.Floor(timer % 60).ToString("00");

        // minutes and seconds are already strings, so the numeric format specifiers have no effect
        // and the text is simply minutes, a colon, then seconds.
        txtTimer.text = string.Format("{0:0}:{1:00}", minutes, seconds);
    }

    public void MissionCompleted()
    {
        mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;
        mainAudioSourceCar.GetComponent<AudioListener>().enabled = false;
        // LevelClear is set to 1, and so is a key named after the next scene, the same name that
        // nextLevel loads.
        PlayerPrefs.SetInt("LevelClear", 1);
        PlayerPrefs.SetInt(nextLevelName, 1);
        MissionComplete.GetComponent<Animator>().SetTrigger("PauseFarword");
        StartCoroutine(MissionCompleteTime());
    }
    IEnumerator MessageObjectiveCompleteUp(Transform trans)
    {
        yield return new WaitForSeconds(2);
        MessageObjectiveComplete.GetComponent<Animator>().SetTrigger("Up");
        trans.GetComponent<AudioSource>().enabled = false;
        StopCoroutine(MessageObjectiveCompleteUp(null));
    }

    /// <summary>
    /// Makes a reached person run off. It marks the person found, fires PeopleRun, disables the
    /// capsule collider and raises the NavMeshAgent speed to 5.
    /// </summary>
    public void DoAction(Transform trans)
    {
        trans.GetComponent<People>().setFoundDestination();
        trans.GetComponent<Animator>().SetTrigger("PeopleRun");
        trans.GetComponent<CapsuleCollider>().enabled = false;
        trans.GetComponent<NavMeshAgent>().speed = 5;
        trans.GetComponent<People>().found = true;
    }

    /// <summary>
    /// Shared by success and failure. WaitForSeconds counts scaled time, so the result animation
    /// plays for three seconds before timeScale 0 freezes the game.
    /// </summary>
    IEnumerator MissionCompleteTime()
    {
        yield return new WaitForSeconds(3);
        Time.timeScale = 0;
    }

    public void Missionfailed()
    {
        // Records the failure in PlayerPrefs under GameOver before muting both listeners.
        PlayerPrefs.SetInt("GameOver", 1);
        mainAudioSourcePlayer.GetComponent<AudioListener>().enabled = false;
        mainAudioSourceCar.GetComponent<AudioListener>().enabled = false;
        MissionFailed.GetComponent<Animator>().SetTrigger("PauseFarword");
        StartCoroutine( MissionCompleteTime());
    }

    /// <summary>
    /// Swaps the transform that the minimap tracks and that the current objective follows, between
    /// player and car, and flips isInCar and changeFrom to match. Two calls restore the starting
    /// state.
    /// </summary>
    public void TurnToCar()
    {
        if(changeFrom)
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
    public void nextLevel()
    {
        // Starts loading the scene named nextLevelName asynchronously; nothing here waits for it
        // to finish.
        Application.LoadLevelAsync(nextLevelName);
    }
}

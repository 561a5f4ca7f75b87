/*
 * Runs a navmesh character through a small state machine and, when Objective is set, shows a
 * prompt and reports to a Levels component. Update first runs the objective check, then the branch
 * for peopleState. The objective check is either a raycast toward the player capped at the radius
 * of col's SphereCollider, or a plain distance test when isDitance is set. Reaching a patrol point
 * switches to IDLE and starts two timers: onTurn sets Turn after TurnTime, and WaitForIdle moves
 * to CHANGE after IdleTime. CHANGE picks the other of points 0 and 1 and returns to PATROLLING.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace CinemaDirector
{
    public class Objectives : MonoBehaviour {

        public Cutscene Cutscene;
        public Cutscene Cutscene2;
        /// <summary>
        /// EMPTY has no branch in Update, so a character in that state stands still until a caller
        /// assigns another state.
        /// </summary>
        public enum PeopleState { PATROLLING, ACTION, GET_HIT, IDLE, EMPTY,CHANGE,DIE};

        public PeopleState peopleState;
        private NavMeshAgent navMeshAgent;
        public Transform Point;
        /// <summary>
        /// Start uses this only when index is in range, but CHANGE reads entries 0 and 1 unchecked,
        /// so any character that reaches CHANGE needs at least two points.
        /// </summary>
        public Transform[] PatrollingPoints;
        NavMeshPath path;

        public int index;
        /// <summary>
        /// Seconds WaitForIdle waits before turning IDLE into CHANGE; setFoundDestination sets it
        /// to 0.
        /// </summary>
        public float IdleTime;
        /// <summary>
        /// Seconds onTurn waits after a patrol point is reached before Turn starts the idle
        /// rotation.
        /// </summary>
        public float TurnTime;

        public string[] HashString;
        /// <summary>
        /// Start fills only slots 0 and 1 from HashString, so both arrays need at least two
        /// entries. Slots 2, 6 and 9 keep whatever values were serialized.
        /// </summary>
        public int[] HashIDs;

        /// <summary>
        /// Chooses the next point in CHANGE: true sends the character to point 0 and flips to
        /// false; false sends it to point 1 and flips to true, so the legs alternate 1, 0, 1, 0.
        /// </summary>
        public bool leftOrRight;
        //idle
        public bool Turn;
        /// <summary>
        /// Degrees per second around the vertical axis while Turn is set in IDLE; 90 gives a
        /// quarter turn each second, independent of frame rate.
        /// </summary>
        public float directionSpeed;

        //action
        public Transform player;

        /// <summary>
        /// Range in world units for the isDitance objective check; with 4, a player 3 units away
        /// shows the prompt.
        /// </summary>
        public float distance;
        public float distanceFromPlayer;

        
        public float gunSparkTime;
        public GameObject ObjectiveUI;
        /// <summary>
        /// GET_HIT takes 10 from this each time that state runs.
        /// </summary>
        public int health;

        public AudioClip shootSound;
        public AudioClip objectvieShowSound;
        public Transform audioSource;

        /// <summary>
        /// The radius of this object's SphereCollider is the length of the objective raycast, so it
        /// must carry a SphereCollider.
        /// </summary>
        public Transform col;

        /// <summary>
        /// Read by GetShoot, which fires only while this is true and die is false.
        /// </summary>
        public bool insideRedius;
        public bool HitFromFar;

        public bool die;

        /// <summary>
        /// Turns on the objective check. Only the ray path that hits "Gangstar" clears it; the car
        /// and distance paths leave it set, so each further CapsLock press calls
        /// levels.Objectives() again.
        /// </summary>
        public bool Objective;

        public Text txt;
        /// <summary>
        /// Read when a patrol leg ends: true moves the character to ACTION instead of IDLE.
        /// </summary>
        public bool found;
        public Transform foundDestination;
        RaycastHit hit;
        Vector3 direction;

        public Sprite sprite;
        public Button btn;

        /// <summary>
        /// True switches the objective check from the raycast to a distance test against distance.
        /// </summary>
        public bool isDitance;

        /// <summary>
        /// While IDLE and true, the HashIDs[2] trigger is set again on every frame.
        /// </summary>
        public bool isStop;

        /// <summary>
        /// True skips the starting destination in Start.
        /// </summary>
        public bool isNotHuman;

        /// <summary>
        /// Latch that plays the show sound once per approach; each path clears it when its
        /// condition fails, so the sound plays again on the next approach.
        /// </summary>
        public bool waitObjectiveSound;
        public Transform levelObjectives;
        Levels levels;
        bool hitOnce;

        /// <summary>
        /// Limits the objective to the player object named "Gangstar": car hits and other player
        /// names are then ignored.
        /// </summary>
        public bool isOnlyGangstarObjective;

        // Use this for initialization
        void Start()
        {

            // levelObjectives must carry a Levels component; Update calls its Objectives method
            // when CapsLock is pressed.
            levels = levelObjectives.GetComponent<Levels>();

            navMeshAgent = GetComponent<NavMeshAgent>();

            path = new NavMeshPath();

            // Animator.StringToHash turns each trigger name into the int id that SetTrigger takes,
            // so the names are hashed only once.
            HashIDs[0] = Animator.StringToHash(HashString[0]);
            HashIDs[1] = Animator.StringToHash(HashString[1]);


            if (!isNotHuman)
            {
                // A starting index outside PatrollingPoints leaves the agent with no destination.
                if (index < PatrollingPoints.Length)
                {
                    navMeshAgent.SetDestination(PatrollingPoints[index].position);
                }
            }
        }
        // Update is called once per frame
        void Update()
        {


            // This runs before the state machine on every frame, whatever peopleState is.
            if (Objective)
            {
                // The prompt is hidden first and shown again only when a check passes, so it
                // disappears on the first frame the player is out of reach.
                ObjectiveUI.SetActive(false);
                direction = player.transform.position - transform.position;

                if (!isDitance)
                {
                    // The ray starts one unit up along transform.up. Only the first collider hit
                    // counts, so anything between the character and the player blocks the prompt.
                    // With a radius of 5, a player 6 units away is not reached.
                    if (Physics.Raycast(transform.position + transform.up, direction.normalized, out hit, col.GetComponent<SphereCollider>().radius))
                    {

                        // Matches the exact GameObject name of the collider that was hit.
                        if (hit.collider.name == "Gangstar")
                        {
                            if (!waitObjectiveSound)
                            {
                                audioSource.GetComponent<AudioSource>().PlayOneShot(objectvieShowSound, 1f);
                                waitObjectiveSound = true;
                            }
                            ObjectiveUI.SetActive(true);
                            // GetKeyDown is true only on the frame the key goes down, so each
                            // press calls Objectives() once.
                            if (Input.GetKeyDown(KeyCode.CapsLock))
                            {
                                levels.Objectives();
                                Objective = false;
                                ObjectiveUI.SetActive(false);
                            }
                        }
                        else if (hit.collider.name == "Car1New")
                        {
                            // A hit on "Car1New" counts only when the objective is not limited to
                            // "Gangstar"; otherwise the latch is cleared, as for a miss.
                            if (!isOnlyGangstarObjective)
                            {
                                if (!waitObjectiveSound)
                                {
                                    audioSource.GetComponent<AudioSource>().PlayOneShot(objectvieShowSound, 1f);
                                    waitObjectiveSound = true;
                                }
                                ObjectiveUI.SetActive(true);
                                if (Input.GetKeyDown(KeyCode.CapsLock))
                                {
                                    levels.Objectives();
                                }
                            }
                            else
                            {
                                waitObjectiveSound = false;
                            }
                        }

                    }
                    else
                    {
                        waitObjectiveSound = false;
                    }
                }
                else
                {
                    // In distance mode the "Gangstar" limit is checked on the player's name rather
                    // than on a raycast hit.
                    if (!isOnlyGangstarObjective)
                    {
                        if (Vector3.Distance(transform.position, player.position) < distance)
                        {
                            ObjectiveUI.SetActive(true);
                            if (!waitObjectiveSound)
                            {
                                audioSource.GetComponent<AudioSource>().PlayOneShot(objectvieShowSound, 1f);
                                waitObjectiveSound = true;
                            }
                            if (Input.GetKeyDown(KeyCode.CapsLock))
                            {
                                levels.Objectives();
                            }
                        }
                        else
                        {
                            waitObjectiveSound = false;
                        }
                    }
                    else if (player.name == "Gangstar")
                    {
                        if (Vector3.Distance(transform.position, player.position) < distance)
                        {
                            ObjectiveUI.SetActive(true);
                            if (!waitObjectiveSound)
                            {
                                audioSource.GetComponent<AudioSource>().PlayOneShot(objectvieShowSound, 1f);
                                waitObjectiveSound = true;
                            }
                            if (Input.GetKeyDown(KeyCode.CapsLock))
                            {
                                levels.Objectives();
                            }
                        }
                        else
                        {
                            waitObjectiveSound = false;
                        }

                    }
                }

            }

            // Each frame runs exactly one state branch.
            if (peopleState == PeopleState.PATROLLING)
            {
                // Arrival test: the path has been computed and the remaining distance is no more
                // than stoppingDistance.
                if (!navMeshAgent.pathPending && !(navMeshAgent.remainingDistance > navMeshAgent.stoppingDistance))
                {
                    // It also requires that the agent has no path left or has stopped moving, so a
                    // moving agent is not treated as arrived.
                    if (!navMeshAgent.hasPath || navMeshAgent.velocity.sqrMagnitude == 0.0f)
                    {
                        if (found)
                        {
                            peopleState = PeopleState.ACTION;
                        }
                        else
                        {
                            // Each arrival starts a fresh pair of timers. IDLE is set on the same
                            // frame, so WaitForIdle's later check can pass.
                            StartCoroutine(onTurn());
                            StartCoroutine(WaitForIdle());
                            peopleState = PeopleState.IDLE;

                            GetComponent<Animator>().SetTrigger(HashIDs[1]);
                        }
                    }
                }
            }
            else if (peopleState == PeopleState.IDLE)
            {
                if (Turn)
                {
                    // Turn is set TurnTime into each idle spell and cleared again on CHANGE.
                    transform.Rotate(new Vector3(0, Time.deltaTime * directionSpeed));
                }

                // There is no frame limit here, so the trigger is raised every IDLE frame for as
                // long as isStop stays true.
                if (isStop)
                {
                    GetComponent<Animator>().SetTrigger(HashIDs[2]);
                }

            }
            else if (peopleState == PeopleState.ACTION)
            {
                // The destination is set again on every ACTION frame, so the agent follows
                // foundDestination when it moves.
                navMeshAgent.SetDestination(foundDestination.position);
            }
            else if (peopleState == PeopleState.GET_HIT)
            {
                // GET_HIT lasts one frame: it marks the hit, takes 10 health, plays HashIDs[1] and
                // returns to ACTION.
                HitFromFar = true;
                GetComponent<Animator>().SetTrigger(HashIDs[1]);
                health -= 10;
                peopleState = PeopleState.ACTION;

            }
            else if (peopleState == PeopleState.CHANGE)
            {
            // Example: leftOrRight true sends the agent to point 0 and sets it false, so the next
            // CHANGE goes to point 1.
            if (leftOrRight)
            {
                index = 0;
                navMeshAgent.SetDestination(PatrollingPoints[index].position);
                leftOrRight = false;
            }
            else
            {
                index = 1;
                navMeshAgent.SetDestination(PatrollingPoints[index].position);
                leftOrRight = true;
            }

            // Turn is cleared so the idle spin stops while the character walks the next leg.
            GetComponent<Animator>().SetTrigger(HashIDs[0]);
            Turn = false;

            peopleState = PeopleState.PATROLLING;

        }
        else if (peopleState == PeopleState.DIE)
        {
            // DIE runs on every frame, so RemoveMe is started again each frame; the first one to
            // finish destroys the object.
            StopCoroutine(GetShoot());
            GetComponent<NavMeshAgent>().speed = 0;
            GetComponent<Animator>().SetTrigger(HashIDs[6]);

            StartCoroutine(RemoveMe());
        }
    }




    /// <summary>
    /// After IdleTime seconds a character still idle moves to CHANGE and walks to the other patrol point.
    /// </summary>
    IEnumerator WaitForIdle()
    {
        // If the state has left IDLE by then, for example after setFoundDestination, the wait ends
        // with no effect.
        yield return new WaitForSeconds(IdleTime);

        if (peopleState == PeopleState.IDLE)
            peopleState = PeopleState.CHANGE;

        StopCoroutine(WaitForIdle());

    }

    /// <summary>
    /// Sets Turn after TurnTime even if the state has changed; Turn is only read in IDLE and is
    /// cleared in CHANGE.
    /// </summary>
    IEnumerator onTurn()
    {
        yield return new WaitForSeconds(TurnTime);

        Turn = true;

        StopCoroutine(onTurn());
    }

    /// <summary>
    /// Destroys the character 3 seconds after it starts.
    /// </summary>
    IEnumerator RemoveMe()
    {
        yield return new WaitForSeconds(3);
        Destroy(gameObject);
    }

    IEnumerator GetShoot()
    {
        // Random.Range with ints excludes the upper bound, so the wait is a whole 1 to 4 seconds.
        yield return new WaitForSeconds(Random.Range(1, 5));

        if (insideRedius && !die)
        {
            StartCoroutine(EnemyGunSpark());
            audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1f);
            GetComponent<Animator>().SetTrigger(HashIDs[9]);
            player.GetComponent<Player>().GetHit();
        }

        // The coroutine restarts itself, so once started it keeps trying to shoot until the object
        // is destroyed.
        StartCoroutine(GetShoot());
    }

    IEnumerator EnemyGunSpark()
    {

        yield return new WaitForSeconds(gunSparkTime);
    }

    void OnCollisionEnter(Collision collision)
    {
    }

    void OnTriggerEnter(Collider other)
    {

    }


     public void setFoundDestination()
    {

        // IdleTime is zeroed for later idle spells; a pending idle wait leaves ACTION as it is.
        peopleState = PeopleState.ACTION;
        IdleTime = 0;
        navMeshAgent.SetDestination(foundDestination.position);

        // The object is destroyed 10 seconds after this call, whatever its state. A second call
        // starts another timer, and the first to finish ends it.
        StartCoroutine(DestroyMe());
    }

    public void setButtonSprite()
    {
        // btn must carry an Image component.
        btn.GetComponent<Image>().sprite = sprite;
    }

    IEnumerator DestroyMe()
    {
        yield return new WaitForSeconds(10);

        Destroy(gameObject);

    }

    /// <summary>
    /// As an IEnumerator it runs only when passed to StartCoroutine. After 8 seconds it sends the
    /// character toward foundDestination, raises the "PeopleRun2" trigger by name rather than by
    /// hashed id, and sets ACTION.
    /// </summary>
    public IEnumerator ObjectiveAnimation()
    {

        yield return new WaitForSeconds(8);

        navMeshAgent.SetDestination(foundDestination.position);
        GetComponent<Animator>().SetTrigger("PeopleRun2");

        peopleState = PeopleState.ACTION;


    }
}
}

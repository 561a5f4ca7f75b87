/*
 * Controls a character that patrols between navmesh points, idles, and in ACTION faces the player
 * and chases foundDestination. When the player comes within distanceFromPlayer, it either brawls
 * or shoots. Update checks health first, so anything that brings health to zero or below forces
 * DIE on that frame. It then runs the branch for peopleState. Trigger hits tagged kick, punch or
 * Bullet each take 10 health. waitForNextTrigger clears the nextTrigger hit lock after 0.7 seconds
 * and arms the pistol once for characters that do not fight.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class People : MonoBehaviour {

    /// <summary>
    /// EMPTY has no branch in Update, so a character in that state does nothing until it dies or a
    /// caller assigns another state.
    /// </summary>
    public enum PeopleState { PATROLLING, ACTION, GET_HIT, IDLE, EMPTY,CHANGE,DIE};

    public PeopleState peopleState;
    private NavMeshAgent navMeshAgent;
    public Transform Point;
    public Transform[] PatrollingPoints;
    NavMeshPath path;

    public int index;
    public float IdleTime;
    public float TurnTime;

    public string[] HashString;
    /// <summary>
    /// Start hashes fourteen names, so both arrays need at least fourteen entries. Slot 13 is a
    /// bool that mirrors isFight; slot 12 is a bool set on while shooting in range and cleared
    /// after 2 seconds out of range.
    /// </summary>
    public int[] HashIDs;

    public bool leftOrRight;
    //idle
    public bool Turn;
    public float directionSpeed;

    //action
    public Transform player;

    /// <summary>
    /// Cached in Start so that kick and punch hits can call offFightColi without a lookup.
    /// </summary>
    Player playerS;

    public float distance;
    /// <summary>
    /// Range for engaging the player. The shooting branch sets it to 5 and waitForNextTrigger sets
    /// it to 2 when the pistol is armed; with 5, a player 4 units away is in range.
    /// </summary>
    public float distanceFromPlayer;


    public float gunSparkTime;
    public GameObject ObjectiveUI;
    public int health;

    public AudioClip shootSound;
    public AudioClip getPunchSound;
    public AudioClip objectvieShowSound;
    public Transform audioSource;

    public Transform col;

    /// <summary>
    /// Written on every ACTION frame; GetShoot fires only while it is true.
    /// </summary>
    public bool insideRedius;
    public bool HitFromFar;

    public bool die;

    public bool Objective;

    public Text txt;
    public bool found;
    public Transform foundDestination;
    RaycastHit hit;
    Vector3 direction;

    public Sprite sprite;
    public Button btn;

    public bool isDitance;

    public bool isStop;

    public bool isNotHuman;

    public bool waitObjectiveSound;

    /// <summary>
    /// Makes breakAfterHit change the animator only once.
    /// </summary>
    public bool isInAction;

    /// <summary>
    /// Slerp factor per second: at 6 and a 0.016-second frame, the character turns about 10 percent
    /// of the remaining angle toward the player each frame.
    /// </summary>
    public float damping = 6.0f;
    bool isWalking;
    public GameObject PistolBasic;

    public GameObject MuzzleFlash;

    public bool isFight;

    /// <summary>
    /// Makes waitForNextTrigger start getGunOnce at most once.
    /// </summary>
    bool isGunEnable;

    /// <summary>
    /// Counts seconds spent out of range in ACTION. After more than 2, the chase resumes at speed
    /// 3. Each in-range frame resets it.
    /// </summary>
    float timer;

    /// <summary>
    /// Passed to AutoAim.removeAim on the player after death.
    /// </summary>
    public int aimIndex;


    /// <summary>
    /// Seconds between melee swings or shots while in range, measured with timerToAction; at 1.5, a
    /// swing comes about every 1.5 seconds.
    /// </summary>
    public float waitForNextHit;

    public float timerToAction;
    /// <summary>
    /// The arm BoxColliders are enabled only when a swing is raised. They are disabled when out of
    /// range, when shooting, and when the character is hit.
    /// </summary>
    public Transform lefrArm,rightArm;

    /// <summary>
    /// Hit lock set by kick and punch; while it is set, further kicks and punches, shots and the
    /// out-of-range timer are skipped.
    /// </summary>
    public bool nextTrigger;

    /// <summary>
    /// While true, ACTION skips all its work and GunSpark does nothing; breakAfterHit clears it
    /// after 2 seconds.
    /// </summary>
    public bool breakAfterHitBool;

    /// <summary>
    /// Period of the GetShoot loop in seconds.
    /// </summary>
    public float gunShootDeley;


    void Start()
    {
        // player must carry a Player component; GunSpark and stopAim also read components from it.
        playerS = player.GetComponent<Player>();

        navMeshAgent = GetComponent<NavMeshAgent>();

        path = new NavMeshPath();

        // Hits turn autoBraking off, so a character that has been hit no longer slows down as it
        // nears its destination.
        navMeshAgent.autoBraking = true;
        HashIDs[0] = Animator.StringToHash(HashString[0]);
        HashIDs[1] = Animator.StringToHash(HashString[1]);
        HashIDs[2] = Animator.StringToHash(HashString[2]);
        HashIDs[3] = Animator.StringToHash(HashString[3]);
        HashIDs[4] = Animator.StringToHash(HashString[4]);
        HashIDs[5] = Animator.StringToHash(HashString[5]);
        HashIDs[6] = Animator.StringToHash(HashString[6]);
        HashIDs[7] = Animator.StringToHash(HashString[7]);
        HashIDs[8] = Animator.StringToHash(HashString[8]);
        HashIDs[9] = Animator.StringToHash(HashString[9]);
        HashIDs[10] = Animator.StringToHash(HashString[10]);
        HashIDs[11] = Animator.StringToHash(HashString[11]);
        HashIDs[12] = Animator.StringToHash(HashString[12]);
        HashIDs[13] = Animator.StringToHash(HashString[13]);

        if (index < PatrollingPoints.Length)
        {
            navMeshAgent.SetDestination(PatrollingPoints[index].position);
        }

        // Objective characters show their sprite on btn from the start.
        if (Objective)
        {
            btn.GetComponent<Image>().sprite = sprite;
        }

        // Keeps the animator's fight bool in step with isFight; setIsFight does the same later.
        GetComponent<Animator>().SetBool(HashIDs[13], isFight);
    }
    // Update is called once per frame
    void Update()
    {

        // This check repeats on every frame until RemoveMe destroys the object, so stopAim is
        // started on each of those frames.
        if (health <= 0)
        {
            die = true;
            peopleState = PeopleState.DIE;
            GetComponent<Collider>().enabled = false;
            StartCoroutine(stopAim());
        }


        if (peopleState == PeopleState.PATROLLING)
        {
            if (!navMeshAgent.pathPending && !(navMeshAgent.remainingDistance > navMeshAgent.stoppingDistance))
            {
                if (!navMeshAgent.hasPath || navMeshAgent.velocity.sqrMagnitude == 0.0f)
                {
                    if (found)
                    {
                        peopleState = PeopleState.ACTION;
                        // The "ReadyToFight" trigger is set by name rather than from HashIDs.
                        GetComponent<Animator>().SetTrigger("ReadyToFight");
                    }
                    else
                    {
                        StartCoroutine(onTurn());
                        StartCoroutine(WaitForIdle());
                        peopleState = PeopleState.IDLE;

                        GetComponent<Animator>().SetTrigger(HashIDs[2]);
                    }
                }
            }
        }
        else if (peopleState == PeopleState.IDLE)
        {
            if (Turn)
            {
                transform.Rotate(new Vector3(0, Time.deltaTime * directionSpeed));
            }

            if (isStop)
            {
                GetComponent<Animator>().SetTrigger(HashIDs[2]);
            }

        }
        else if (peopleState == PeopleState.ACTION)
        {
            // While breakAfterHitBool is set, the character neither moves, turns nor attacks.
            if (!breakAfterHitBool)
            {
                navMeshAgent.SetDestination(foundDestination.position);

                direction = player.transform.position - transform.position;

                // y is zeroed so the character turns only around the vertical axis, even when the
                // player stands higher or lower.
                Vector3 relativePos = player.position - transform.position;

                relativePos.y = 0;

                Quaternion targetRotation = Quaternion.LookRotation(relativePos);
                transform.rotation = Quaternion.Slerp(transform.rotation,
                                                      targetRotation,
                                                      Time.deltaTime * damping);

                if (Vector3.Distance(player.position, transform.position) < distanceFromPlayer)
                {
                    insideRedius = true;


                    // Melee: the character stops, raises HashIDs[3] every frame, and swings with
                    // both arm colliders on once timerToAction passes waitForNextHit.
                    if (isFight)
                    {
                        timer = 0f;
                        navMeshAgent.speed = 0f;
                        GetComponent<Animator>().SetTrigger(HashIDs[3]);

                        timerToAction += Time.deltaTime;

                        if (timerToAction > waitForNextHit)
                        {
                            GetComponent<Animator>().SetTrigger(HashIDs[10]);
                            lefrArm.GetComponent<BoxCollider>().enabled = true;
                            rightArm.GetComponent<BoxCollider>().enabled = true;
                            timerToAction = 0f;
                        }
                    }
                    else
                    {
                        // Shooting: the arm colliders go off and the range is set to 5, replacing
                        // the 2 set when the pistol was armed.
                        timer = 0f;
                        distanceFromPlayer = 5;
                        lefrArm.GetComponent<BoxCollider>().enabled = false;
                        rightArm.GetComponent<BoxCollider>().enabled = false;
                        GetComponent<Animator>().SetBool(HashIDs[12],true);
                        GetComponent<Animator>().SetTrigger(HashIDs[11]);

                        // Shots pause while the hit lock is set.
                        if (!nextTrigger)
                        {
                            timerToAction += Time.deltaTime;

                            if (timerToAction > waitForNextHit)
                            {
                                StartCoroutine(GunSpark());
                                timerToAction = 0f;
                            }
                        }
                        
                    }


                    // Speed is zeroed in both branches, so the character holds position while in
                    // range.
                    navMeshAgent.speed = 0f;
                }
                else
                {
                    // Checks that lefrArm is set before both arm colliders are switched off.
                    if (lefrArm)
                    {
                        lefrArm.GetComponent<BoxCollider>().enabled = false;
                        rightArm.GetComponent<BoxCollider>().enabled = false;
                    }

                    timerToAction = 0f;

                    // Example: out of range for more than 2 seconds with no hit lock, the
                    // character drops the shooting bool, raises HashIDs[0] and chases at speed 3.
                    if (!nextTrigger)
                    {
                        timer += Time.deltaTime;

                        if (timer > 2)
                        {
                            GetComponent<Animator>().SetBool(HashIDs[12], false);
                            GetComponent<Animator>().SetTrigger(HashIDs[0]);
                            navMeshAgent.speed = 3f;
                        }
                    }

                    // The muzzle flash is switched off whenever the player is out of range.
                    if (MuzzleFlash)
                    {
                            MuzzleFlash.SetActive(false);
                    }
                    
                    insideRedius = false;
                }
            }

        }
        else if (peopleState == PeopleState.GET_HIT)
        {

            // The trigger hit has already taken the health, so this one-frame state only plays
            // HashIDs[1] and returns to ACTION.
            GetComponent<Animator>().SetTrigger(HashIDs[1]);
            peopleState = PeopleState.ACTION;

        }
        else if (peopleState == PeopleState.CHANGE)
        {
            // Example: leftOrRight false sends the agent to point 1 and sets it true, so the next
            // CHANGE goes to point 0; PatrollingPoints needs two entries.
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

            GetComponent<Animator>().SetTrigger(HashIDs[0]);
            Turn = false;

            peopleState = PeopleState.PATROLLING;

        }
        else if (peopleState == PeopleState.DIE)
        {
            // DIE runs on every frame, so RemoveMe is started again each frame; the first one to
            // finish destroys the object 6 seconds after death.
            StopCoroutine(GetShoot());
            GetComponent<NavMeshAgent>().speed = 0;
            GetComponent<Animator>().SetTrigger(HashIDs[6]);

            StartCoroutine(RemoveMe());
        }
    }




    /// <summary>
    /// After IdleTime seconds, a character still IDLE moves to CHANGE; any other state is left as
    /// it is.
    /// </summary>
    IEnumerator WaitForIdle()
    {
        yield return new WaitForSeconds(IdleTime);

        if (peopleState == PeopleState.IDLE)
            peopleState = PeopleState.CHANGE;

        StopCoroutine(WaitForIdle());

    }

    /// <summary>
    /// Sets Turn after TurnTime even if the state has changed; only IDLE reads it.
    /// </summary>
    IEnumerator onTurn()
    {
        yield return new WaitForSeconds(TurnTime);

        Turn = true;

        StopCoroutine(onTurn());
    }

    IEnumerator RemoveMe()
    {
        yield return new WaitForSeconds(6);
        Destroy(gameObject);
    }

    
    IEnumerator EnemyGunSpark()
    {

        yield return new WaitForSeconds(gunSparkTime);
    }

    /// <summary>
    /// A solid collision with a "TrafficHit" collider kills the character even if it is already
    /// dead, unlike the trigger path.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.tag=="TrafficHit")
        {
            die = true;
            peopleState = PeopleState.DIE;
            GetComponent<Collider>().enabled = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Once die is set, every trigger is ignored.
        if (!die)
        {

            // A trigger tagged "Car" kills humans at once; characters marked isNotHuman ignore it.
            if (other.tag == "Car")
            {
                if (!isNotHuman)
                {
                    die = true;
                    peopleState = PeopleState.DIE;
                    GetComponent<Collider>().enabled = false;
                }

            }
            else if (other.tag == "kick")
            {
                // Within 0.7 seconds of a kick or punch, further kicks and punches are ignored, so
                // one blow costs 10 health only once.
                if (!nextTrigger)
                {
                    // Calls offFightColi on the player's Player component.
                    playerS.offFightColi();
                    navMeshAgent.autoBraking = false;
                    GetComponent<Animator>().SetTrigger(HashIDs[1]);
                    audioSource.GetComponent<AudioSource>().PlayOneShot(getPunchSound, 1f);
                    lefrArm.GetComponent<BoxCollider>().enabled = false;
                    rightArm.GetComponent<BoxCollider>().enabled = false;
                    peopleState = PeopleState.ACTION;
                    nextTrigger = true;
                    health -= 10;
                    navMeshAgent.speed = 0f;

                    StartCoroutine(waitForNextTrigger());
                }


            }else if (other.tag == "punch")
            {

                // Same handling as a kick, except that each arm is checked before its collider is
                // switched off.
                if (!nextTrigger)
                {
                    navMeshAgent.autoBraking = false;
                    playerS.offFightColi();
                    GetComponent<Animator>().SetTrigger(HashIDs[1]);
                    audioSource.GetComponent<AudioSource>().PlayOneShot(getPunchSound, 1f);
                    if (lefrArm.gameObject)
                    {
                        lefrArm.GetComponent<BoxCollider>().enabled = false;
                    }
                    if(rightArm.gameObject)
                    {
                        rightArm.GetComponent<BoxCollider>().enabled = false;
                    }
                    peopleState = PeopleState.ACTION;
                    nextTrigger = true;
                    health -= 10;
                    navMeshAgent.speed = 0f;

                    StartCoroutine(waitForNextTrigger());
                }
            }
            else if (other.tag == "Bullet")
            {
                // Bullets are not held back by the hit lock, so each one counts. With 30 health,
                // three bullets bring it to 0 and the next Update sets DIE.
                navMeshAgent.autoBraking = false;
                peopleState = PeopleState.GET_HIT;
                navMeshAgent.speed = 0f;
                health = (health-10);
                // The bullet object is destroyed on hit.
                Destroy(other.gameObject);
                navMeshAgent.SetDestination(foundDestination.position);

                // A bullet also starts waitForNextTrigger, so the first bullet can arm the pistol.
                StartCoroutine(waitForNextTrigger());
            }else if(other.tag=="TrafficHit")
            {
                die = true;
                peopleState = PeopleState.DIE;
                GetComponent<Collider>().enabled = false;
            }
        }


    }

    /// <summary>
    /// After 0.7 seconds it clears the hit lock. The first time, for a character that does not
    /// fight, it also arms the pistol and sets the range to 2.
    /// </summary>
    IEnumerator waitForNextTrigger()
    {
        yield return new WaitForSeconds(0.7f);

        if (!isFight&&!isGunEnable)
        {
            StartCoroutine(getGunOnce());
            isGunEnable = true;
            distanceFromPlayer = 2f;
        }

        nextTrigger = false;
    }

    /// <summary>
    /// After 2 seconds it sets the HashIDs[5] bool and raises HashIDs[3], once only, then clears
    /// breakAfterHitBool.
    /// </summary>
    IEnumerator breakAfterHit()
    {
        yield return new WaitForSeconds(2f);

        if (!isInAction)
        {
            GetComponent<Animator>().SetBool(HashIDs[5], true);
            GetComponent<Animator>().SetTrigger(HashIDs[3]);
            isInAction = true;
        }

        breakAfterHitBool = false;
    }

    /// <summary>
    /// Sets ACTION and sends the agent to foundDestination. IdleTime becomes 0, so any later idle
    /// ends on the next frame. The object is destroyed 10 seconds later.
    /// </summary>
    public void setFoundDestination()
    {

        peopleState = PeopleState.ACTION;
        IdleTime = 0;
        navMeshAgent.SetDestination(foundDestination.position);

        StartCoroutine(DestroyMe());
    }

    public void setButtonSprite()
    {
        btn.GetComponent<Image>().sprite = sprite;
    }

    IEnumerator DestroyMe()
    {
        yield return new WaitForSeconds(10);

        Destroy(gameObject);

    }


    /// <summary>
    /// Shows the pistol 1 second after it starts, which is 1.7 seconds after the hit; a missing
    /// PistolBasic is skipped.
    /// </summary>
    IEnumerator getGunOnce()
    {
        yield return new WaitForSeconds(1f);

        if (PistolBasic)
        {
            PistolBasic.SetActive(true);
        }
    }

    /// <summary>
    /// A loop that restarts itself; each pass fires only if the character is alive, has no hit lock
    /// and the player is in range.
    /// </summary>
    IEnumerator GetShoot()
    {
        yield return new WaitForSeconds(gunShootDeley);

        if (!nextTrigger)
        {
            if (!die)
            {
                if (insideRedius)
                {
                    StartCoroutine(GunSpark());
                }
            }
        }

        StartCoroutine(GetShoot());
    }

    /// <summary>
    /// The player is hit at once when the flash appears, and the flash stays on for gunSparkTime;
    /// MuzzleFlash must be set.
    /// </summary>
    IEnumerator GunSpark()
    {
        if (!breakAfterHitBool)
        {
            MuzzleFlash.SetActive(true);
            audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1f);
            player.GetComponent<Player>().GetHit();
            yield return new WaitForSeconds(gunSparkTime);
            MuzzleFlash.SetActive(false);
        }

        
    }

    /// <summary>
    /// One second after death, it removes this character's aim slot from the player's AutoAim.
    /// </summary>
    IEnumerator stopAim()
    {
        yield return new WaitForSeconds(1f);
        player.GetComponent<AutoAim>().removeAim(aimIndex);
    }

    /// <summary>
    /// PeopleActive calls this on every in-range frame to push the current isFight value to the
    /// animator.
    /// </summary>
    public void setIsFight()
    {
        GetComponent<Animator>().SetBool(HashIDs[13], isFight);
    }
}

/*
 * Drives one police enemy as a state machine run from Update. It patrols between two points, idles
 * and turns on arrival, and switches to ACTION once its line-of-sight ray reaches the player. In
 * ACTION it chases at a speed chosen by distance while the GetShoot coroutine loops and fires.
 * Hits arrive from outside as GET_HIT and cost one health each. Zero health or a Car collision
 * leads to DIE, which activates the next officer through the root PoliceGenerator and destroys
 * this one three seconds later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class Police : MonoBehaviour {

    public enum EnemyState { PATROLLING,ACTION,GET_HIT,
        IDLE,EMPTY,CHANGE,DIE}
    public EnemyState enemyState;
    NavMeshAgent navMeshAgent;
    public Transform Point;
    public Transform[] PatrollingPoints;
    NavMeshPath path;
    public int index;
    public float IdleTime;
    public float TurnTime;
    /// <summary>
    /// Animator parameter names, hashed into HashIDs by index in Start; the indices are used
    /// directly throughout Update.
    /// </summary>
    public string[] HashString;
    public int[] HashIDs;
    /// <summary>
    /// Chooses the next patrol point in CHANGE: true sends the officer to PatrollingPoints[0],
    /// false to PatrollingPoints[1], and each CHANGE flips it.
    /// </summary>
    public bool leftOrRight;
    public bool Turn;
    public float directionSpeed;
    public Transform player;
    public float distance;
    public float distanceFromPlayer;
    public float gunSparkTime;
    public GameObject Spark;
    public int health;
    public AudioClip shootSound,dieSound;
    public Transform audioSource;
    public Transform col;
    /// <summary>
    /// Update sets this to true when the line-of-sight ray reaches the player, and never sets it
    /// back to false.
    /// </summary>
    public bool insideRedius;
    public bool HitFromFar;
    public bool die;
    public bool iAmLast;
    public Text txt;
    bool dieSoundOnce;
    public Transform levelObjectives;
    /// <summary>
    /// While true, GetShoot still plays the shot but does not call Player.GetHit.
    /// </summary>
    public bool isAnythingBewteen;
    public bool isInAction;
    public int aimIndex;
    public bool nextTrigger;
    Coroutine shooting;
    void Start () {
        navMeshAgent = GetComponent<NavMeshAgent>();
        path = new NavMeshPath();
        // Ten hashes are computed, so HashString and HashIDs must each hold at least ten elements.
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
        // Unless isInAction is set, the officer starts straight in ACTION: the chase destination
        // replaces the patrol one, and the shooting loop begins.
        if (!isInAction)
        {
            navMeshAgent.SetDestination(PatrollingPoints[index].position);
            enemyState = EnemyState.ACTION;
            navMeshAgent.SetDestination(player.position);
            GetComponent<Animator>().SetBool(HashIDs[7], true);
            shooting = StartCoroutine(GetShoot());
        }
        
    }
    void Update()
    {
        Vector3 relativePos = player.transform.position - transform.position;
        RaycastHit hit;
        // The ray starts one unit above the pivot and is only as long as the col sphere's radius.
        // With a radius of 15, the player counts as seen within 15 units, provided nothing blocks
        // the ray first.
        if (Physics.Raycast(transform.position + transform.up, relativePos.normalized, out hit, col.GetComponent<SphereCollider>().radius))
        {
            print(hit.transform.name);
            if(hit.collider.name=="Gangstar" || hit.collider.name == "Car1")
            {
                insideRedius = true;
            }

           
           

            RaycastHit forwardHit;
            // This check runs only when the first ray hits something. If the forward ray hits
            // nothing, isAnythingBewteen keeps its last value.
            if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward ), out forwardHit, Mathf.Infinity))
            {
                Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.forward) * forwardHit.distance, Color.yellow);
                if (forwardHit.collider.tag == "Obstacle")
                {
                    isAnythingBewteen = true;
                }
                else
                {
                    isAnythingBewteen = false;
                }
            }
           
            
        }
        // This is checked before the state switch, so DIE is handled in the same frame that health
        // runs out.
        if (health <= 0)
        {
            die = true;
            enemyState = EnemyState.DIE;
        }
        if (enemyState == EnemyState.PATROLLING)
        {
            if (insideRedius)
            {
                enemyState = EnemyState.ACTION;
                navMeshAgent.SetDestination(player.position);
                GetComponent<Animator>().SetBool(HashIDs[7], true);
                shooting = StartCoroutine(GetShoot());
            }
            // Arrival means the path is computed, the remaining distance is within
            // stoppingDistance, and either no path is left or the velocity is zero.
            if (!navMeshAgent.pathPending && navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
            {
                if (!navMeshAgent.hasPath || navMeshAgent.velocity.sqrMagnitude == 0f)
                {
                    // After TurnTime, onTurn starts the rotation; after IdleTime, WaitForIdle ends
                    // the idle.
                    StartCoroutine(onTurn());
                    StartCoroutine(WaitForIdle());
                    enemyState = EnemyState.IDLE;
                    GetComponent<Animator>().SetTrigger(HashIDs[2]);
                }
            }
        }
        else if (enemyState == EnemyState.IDLE)
        {
            if (insideRedius)
            {
                enemyState = EnemyState.ACTION;
                navMeshAgent.SetDestination(player.position);
                GetComponent<Animator>().SetBool(HashIDs[7], true);
                shooting = StartCoroutine(GetShoot());
            }
            // Rotates directionSpeed degrees per second around Y; at 30, a full circle takes 12
            // seconds.
            if (Turn)
                transform.Rotate(new Vector3(0,directionSpeed*Time.deltaTime,0));
        }
        else if (enemyState==EnemyState.ACTION)
        {
			transform.LookAt (player.position);
            GetComponent<Animator>().SetTrigger(HashIDs[3]);
            GetComponent<Animator>().SetBool(HashIDs[4], false);
            GetComponent<Animator>().SetBool(HashIDs[5], true);
            // With distanceFromPlayer 10, the agent stops under 10 units, walks at speed 1 from 10
            // to 13, and runs at speed 4 with flag 8 set beyond 13.
            if (Vector3.Distance(player.position, transform.position) < distanceFromPlayer)
            {
                GetComponent<Animator>().SetBool(HashIDs[8], false);
                GetComponent<Animator>().SetBool(HashIDs[7], false);
                GetComponent<NavMeshAgent>().speed = 0;
            }
            else
            {
                GetComponent<Animator>().SetBool(HashIDs[7], true);
                if (Vector3.Distance(player.position, transform.position) > distanceFromPlayer+3)
                {
                    GetComponent<NavMeshAgent>().speed = 4;
                    GetComponent<Animator>().SetBool(HashIDs[8], true);
                }

                else
                {
                    GetComponent<NavMeshAgent>().speed = 1;
                    GetComponent<Animator>().SetBool(HashIDs[8], false);
                }
                navMeshAgent.SetDestination(player.position);
            }
            
        }
        else if(enemyState==EnemyState.GET_HIT)
        {
            // Each GET_HIT costs exactly one health and returns to ACTION in the same frame, so a
            // hit also pulls a patrolling or idle officer into the chase.
            HitFromFar = true;
            GetComponent<Animator>().SetTrigger(HashIDs[1]);
            health--;
            enemyState = EnemyState.ACTION;
        }
        else if (enemyState == EnemyState.CHANGE)
        {
            // Needs at least two patrol points; the branches alternate index between 0 and 1.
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
            enemyState = EnemyState.PATROLLING;
        }
        else if(enemyState == EnemyState.DIE)
        {
            // dieSoundOnce limits the sound and the generator call to the first DIE frame. The
            // lines after it repeat every frame, each starting another RemoveMe, until the first
            // one destroys the object.
            if (!dieSoundOnce)
            {
                audioSource.GetComponent<AudioSource>().PlayOneShot(dieSound, 1);
                transform.root.GetComponent<PoliceGenerator>().activePolice();
                dieSoundOnce = true;
            }
            
            StopCoroutine(shooting);
            GetComponent<NavMeshAgent>().speed = 0;
            GetComponent<Animator>().SetTrigger(HashIDs[6]);
            StartCoroutine(RemoveMe());
        }
    }
    IEnumerator WaitForIdle()
    {
        yield return new WaitForSeconds(IdleTime);
        // CHANGE is entered only if the officer is still IDLE, so one that switched to ACTION
        // meanwhile keeps chasing.
        if (enemyState == EnemyState.IDLE)
            enemyState = EnemyState.CHANGE;
        StopCoroutine(WaitForIdle());

    }
    IEnumerator onTurn()
    {
        yield return new WaitForSeconds(TurnTime);
        Turn = true;
        StopCoroutine(onTurn());

    }
    IEnumerator RemoveMe()
    {
        yield return new WaitForSeconds(3);
        // Hides the minimap item, then destroys the whole game object, which ends its coroutines
        // too.
        GetComponent<bl_MiniMapItem>().HideItem();
        Destroy(this.gameObject);
    }
    IEnumerator GetShoot()
    {
        // The int overload of Random.Range excludes its maximum, so each wait is 1, 2, 3 or 4
        // whole seconds.
        yield return new WaitForSeconds(Random.Range(1, 5));
        // Outside the radius or after death, the loop keeps waiting but skips firing.
        if (insideRedius && !die)
        {
            StartCoroutine(EnemyGunSpark());
            audioSource.GetComponent<AudioSource>().PlayOneShot(shootSound, 1);
            GetComponent<Animator>().SetTrigger(HashIDs[9]);
            if (!isAnythingBewteen)
            {
                player.GetComponent<Player>().GetHit();
            }

        }
        // Restarts itself, so shooting goes on in a loop until death stops it.
        shooting = StartCoroutine(GetShoot());
    }
    IEnumerator EnemyGunSpark()
    {
        Spark.SetActive(true);
        yield return new WaitForSeconds(gunSparkTime);
        Spark.SetActive(false);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Car")
        {
            
            die = true;
                enemyState = EnemyState.DIE;
            // Disabling the collider keeps later collisions from entering this path again.
            GetComponent<Collider>().enabled = false;
        }
    }
    void OnTriggerEnter(Collider other)
    {

       
    }
    IEnumerator waitForNextTrigger()
    {
        yield return new WaitForSeconds(0.3f);
    }
}

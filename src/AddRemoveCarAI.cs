/*
 * A traffic car that follows a NavMeshAgent while isActive, spinning its four wheel transforms,
 * and halts when a 2-unit raycast from raycastPoint hits something. Halting turns off the agent
 * and TrafficAI, hides a nested child object and freezes the Rigidbody position; while inactive,
 * Update reapplies that stopped state every frame. CheckAfterBreak is a self-restarting timer that
 * turns everything back on after CheckAfterBreakDelay. CalFromPlayer restarts that timer from
 * zero, and StopAll halts it along with every other coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AddRemoveCarAI : MonoBehaviour {


    #region public variables
    /// <summary>
    /// Fetched in Start; Update reads it every frame, so the car needs a NavMeshAgent component.
    /// </summary>
    private NavMeshAgent nav;

    public carState carstate;
    public Transform raycastPoint;
    public Transform gangster;
    public float distanceFromGangster;
    public bool isActive;
    public bool isAdd;
    public bool isCarStop;

    public float navSpeed=15;
    public float CheckAfterBreakDelay = 8;
    private Vector3 currentPos;

    public Transform[] Wheels;
    public float WheelSpeed;

    public Transform insideCar;

    public float trafficJamTime;
    Coroutine checkAfterBreak;
    #endregion

    #region unity functions
    // Use this for initialization
    void Start ()
    {
        nav = GetComponent<NavMeshAgent>();
        // Overrides the inspector value, so the first wake-up comes after 1 second;
        // CheckAfterBreak then raises the delay to 15 for every later cycle.
        CheckAfterBreakDelay = 1;
        checkAfterBreak = StartCoroutine(CheckAfterBreak());
    }
	
	void Update ()
    {

        if (isActive)
        {
            nav.speed = navSpeed;
            // Sets an absolute angle, not an increment: with WheelSpeed 360 and fixedTime 2 the
            // angle is 720 degrees. Wheels must hold at least four entries.
            this.Wheels[0].localEulerAngles = new Vector3(Time.fixedTime * WheelSpeed, 0, 0);
            this.Wheels[1].localEulerAngles = new Vector3(Time.fixedTime * WheelSpeed, 0, 0);
            this.Wheels[2].localEulerAngles = new Vector3(Time.fixedTime * WheelSpeed, 0, 0);
            this.Wheels[3].localEulerAngles = new Vector3(Time.fixedTime * WheelSpeed, 0, 0);
            RaycastHit hit;
            // Casts along raycastPoint's negative right axis, so the sensor faces its local left.
            if (Physics.Raycast(raycastPoint.transform.position, -1 * raycastPoint.transform.right, out hit, 2f))
            {
                
                isActive = false;
                nav.speed = 0;
                GetComponent<TrafficAI>().enabled = false;
                // isCarActive is set true whenever this car halts and false when CheckAfterBreak
                // resumes it.
                GetComponent<TrafficAI>().isCarActive = true;
                // The hidden object sits at a fixed path (child 0, child 0, child 1);
                // CheckAfterBreak and ChangeToCar toggle the same path.
                transform.GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(false);
                nav.enabled = false;
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
            }

        }
        else
        {
            // Runs every frame while inactive, so anything that re-enables the agent or TrafficAI
            // in between is undone on the next frame.
            nav.speed = 0;
            nav.enabled = false;
            GetComponent<TrafficAI>().enabled = false;
            GetComponent<TrafficAI>().isCarActive = true;
            transform.GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(false);
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
        }
    }

    IEnumerator DisableRaycastObject()
    {
        yield return new WaitForSeconds(2);
        raycastPoint.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets carstate to MANUAL for exactly one frame, then back to AI.
    /// </summary>
    public IEnumerator RefreshAI()
    {
        carstate = carState.MANUAL;
        yield return null;
        carstate = carState.AI;
    }
    IEnumerator refreshEngine()
    {
        yield return new WaitForSeconds(1);
        GetComponent<RCCCarControllerV2>().EnableController();
    }
    public enum carState { MANUAL, AI, EMPTY ,ACTIVE};

    #region public functions
    /// <summary>
    /// Brakes, disables the RCC controller and zeroes velocity at once; the raycast sensor object
    /// is switched off two seconds later.
    /// </summary>
    public void FromPlayerColi()
    {
                GetComponent<RCCCarControllerV2>().fullBreak();
        GetComponent<RCCCarControllerV2>().enabled = false;
        GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        StartCoroutine(DisableRaycastObject());
    }

    public void CalFromPlayer()
    {
        // Restarts the CheckAfterBreak loop, so the car waits a whole delay from this stop.
        isActive = false;
        nav.speed = 0;

        GetComponent<TrafficAI>().isCarActive = true;
        StopCoroutine(checkAfterBreak);
        // Keeping the handle lets a later CalFromPlayer stop this exact iteration.
        checkAfterBreak = StartCoroutine(CheckAfterBreak());
    }
    #endregion

    #region IEnumerator functions
    /// <summary>
    /// Run after the block delay time
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckAfterBreak()
    {
        yield return new WaitForSeconds(CheckAfterBreakDelay);
        // From the second cycle onward the car resumes every 15 seconds, whether or not it was
        // stopped in between.
        CheckAfterBreakDelay = 15;
        nav.enabled = true;
        GetComponent<TrafficAI>().isCarActive = false;
        GetComponent<TrafficAI>().enabled = true;
        isActive = true;
        transform.GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(true);
        nav.enabled = true;
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        // Starts the next cycle and replaces the handle, so the loop runs until StopAll or a
        // CalFromPlayer restart.
        checkAfterBreak = StartCoroutine(CheckAfterBreak());
        
    }
    #endregion

    void LaunchProjectile()
    {
        isCarStop = false;
    }

    public void StopAll()
    {
        // Stops both the CheckAfterBreak loop and TrafficJam; ChangeToCar calls this when the
        // player takes the car.
        StopAllCoroutines();
    }

    IEnumerator TrafficJam()
    {
        // Checks once per trafficJamTime; a car that is still inactive is moved to
        // TrafficAI.randPos() and insideCar is moved to the world origin.
        yield return new WaitForSeconds(trafficJamTime);
        if(!isActive)
        {
            transform.position = GetComponent<TrafficAI>().randPos();
            insideCar.position = new Vector3(0, 0, 0);
        }
        StartCoroutine(TrafficJam());
    }

    #endregion
}

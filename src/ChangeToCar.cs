/*
 * Switches the player between walking and driving. isCar true means on foot and free to enter:
 * useCar plays a left- or right-door entry cutscene and calls getinCar after 3 seconds; otherwise
 * it plays an exit or dive cutscene and calls getoutCar after 2.5 seconds. getinCar strips physics
 * from a nested child, turns off the car's traffic AI, hands the car to RCCCarControllerV2 and the
 * car camera, hides the walking UI and character, and points crowd, other cars, night lights, the
 * objective and the minimap at the car. getoutCar undoes most of this. Many steps depend on fixed
 * child indexes in the car's hierarchy.
 */
using UnityEngine;
using System.Collections;
using CinemaDirector;
using UnityEngine.UI;

public class ChangeToCar : MonoBehaviour
{
    #region public variables
    /// <summary>
    /// True while on foot; getinCar sets it false and getoutCar sets it true.
    /// </summary>
    public bool isCar;
    public GameObject ui;
    public GameObject uiCar;
    public GameObject[] car;
    public GameObject Ganster;
    public GameObject CarCameraRig;
    private RCCCarCamera rccCarCameraS;
    public GameObject partner1, partner2;
    public GameObject box;

    public GameObject HealthBar;
    public GameObject MobileSingleStickControl;
    public GameObject ObjectivUI;

    public GameObject jump, aim, Fps, JoyStick, Buttons;

    public Vector3 GetOutCarPosition;

    public Cutscene cutscene;
    public Cutscene GetinCarRight;
    public Cutscene cutsceneGetOut;
    public Cutscene cutsceneGetOutDive;

    public Transform LeftDoor;
    public Transform LeftDoorExit;
    public Transform LeftDoorExitDive;
    public Transform RightDoor;
    public bool isRight;

    public Transform point1, point2,right, left,front,back;

    public bool isActionRound;
    public bool isRobbery;
    
    public Transform level;
    public bool isPartnersWithHim;
    public bool isLevelIncluded;

     #endregion

    #region private variables
    public int carIndex;
    public Transform currentCar;
    private Rigidbody rb;
    public float distance, height, heightOffset, maxSpeed;

    public bool isPCControllers;
    private Levels levelsS;

     #endregion

    public Transform lights;
    public Transform[] lightsArray;
    public bool isNight;

    public bool isRaining;


    public Transform miniMap;
    public Transform SetPos,SetPosRight,SetPosOut,SetPosOutDive;

    public bool incar;

    #region unity functions
    void Start ()
    {
        if (isNight)
        {
            // lightsArray is filled only on night levels, which is why getinCar and getoutCar call
            // RefreshAllLights only when isNight.
            lightsArray = new Transform[lights.childCount];
            for (int i = 0; i < lights.childCount; i++)
            {
                lightsArray[i] = lights.GetChild(i);
            }
        }

        levelsS = level.GetComponent<Levels>();
        isPCControllers = Ganster.GetComponent<Player>().isPCControllers;
        
        // If this slot is null, currentCar and rb keep their inspector values.
        if(car[carIndex] != null)
        {
            currentCar = car[carIndex].transform;
            rb = currentCar.GetComponent<Rigidbody>();
        }
        GetOutCarPosition = chackSides();

        rccCarCameraS = CarCameraRig.GetComponent<RCCCarCamera>();
    }

    void Awak()
    {
        GetOutCarPosition = chackSides();
    }

    int lastIndex = 0;

    
    void Update()
    {
        // Refreshed every frame, so getoutCar's z offsets start from the current left position and
        // do not pile up across exits.
        GetOutCarPosition = chackSides();
    }

    public void useCar()
    {
        GetOutCarPosition = chackSides();
        Ganster.GetComponent<Player>().StopJump = false;
        
        // In action rounds a cutscene plays first, and the state swap is delayed with Invoke. The
        // delays (3 s in, 2.5 s out) have to cover the cutscene, or controls switch mid-animation.
        // Getting out always takes the exit cutscene, in action rounds or not.
        if (isActionRound || !isCar)
        {
            if (isCar)
            {
                // Read again from carIndex, so changing carIndex before entering selects a
                // different car.
                currentCar = car[carIndex].transform;
                if (!isRight)
                {
                    // Left entry uses car child 2 as the seat position and
                    // child(0).child(0).child(6) as the animated door; the right side uses child 4
                    // and child 7.
                    SetPos.GetComponent<SetPositionEvent>().Position = currentCar.GetChild(2).transform;
                    LeftDoor.GetComponent<ActorTrackGroup>().Actor = currentCar.GetChild(0).GetChild(0).GetChild(6).transform;
                    cutscene.Play();
                }
                else
                {
                    SetPosRight.GetComponent<SetPositionEvent>().Position = currentCar.GetChild(4).transform;
                    RightDoor.GetComponent<ActorTrackGroup>().Actor = currentCar.GetChild(0).GetChild(0).GetChild(7).transform;
                    GetinCarRight.Play();
                }
                Invoke("getinCar", 3);
            }
            else
            {
                    
                // Above speed 15 the dive exit plays with the car still moving; the normal exit
                // zeroes velocity first.
                if (currentCar.GetComponent<RCCCarControllerV2>().speed > 15)
                {
                    SetPosOutDive.GetComponent<SetPositionEvent>().Position = currentCar.GetChild(3).transform;
                    LeftDoorExitDive.GetComponent<ActorTrackGroup>().Actor = currentCar.GetChild(0).GetChild(0).GetChild(6).transform;
                    cutsceneGetOutDive.Play();
                }
                else
                {
                    SetPosOut.GetComponent<SetPositionEvent>().Position = currentCar.GetChild(3).transform;
                    LeftDoorExit.GetComponent<ActorTrackGroup>().Actor = currentCar.GetChild(0).GetChild(0).GetChild(6).transform;
                    currentCar.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
                    cutsceneGetOut.Play();
                }
                Invoke("getoutCar", 2.5f);
            }
        }
        else
        {
            // Entry without a cutscene, taken only outside action rounds while on foot. It skips
            // getinCar's physics, AI, camera, minimap and objective changes, and only sets
            // carstate to MANUAL and enables the controller.
            Ganster.SetActive(false);
            uiCar.SetActive(true);
            CarCameraRig.SetActive(true);
            partner1.SetActive(false);
            partner2.SetActive(false);
            box.SetActive(false);
            HealthBar.SetActive(false);
            ObjectivUI.SetActive(false);
            currentCar.GetComponent<AddRemoveCarAI>().carstate = AddRemoveCarAI.carState.MANUAL;
            currentCar.GetComponent<RCCCarControllerV2>().enabled = true;
            currentCar.GetComponent<RCCCarControllerV2>().EnableController();
            isCar = false;
            RefreshAllCrowd(Ganster.transform);
            print("car to chanage");
        }
    }

    public Vector3 chackSides()
    {
        // Returns left.position in every case; right, front and back are not read here.
        return left.position;
    }

    public void ResetCarPose()
    {
        currentCar.transform.position = chackSides();
    }

    public void setPertnersPos()
    {
        partner1.transform.position = point1.position;
        partner2.transform.position = point2.position;

    }
    public void SetGangstarPosToCar()
    {
        GetOutCarPosition = chackSides();
    }

    public void setPartners()
    {
        // The partners are deactivated before being moved and reactivated afterwards. Their
        // targets come from the children "Partner2/P" and "Partner1/P" under Ganster.
        partner1.SetActive(false);
        partner2.SetActive(false);

         partner2.transform.position = Ganster.transform.Find("Partner2/P").position;
         partner1.transform.position = Ganster.transform.Find("Partner1/P").position;

        partner1.SetActive(true);
        partner2.SetActive(true);
    }
    IEnumerator DisableAndPlace()
    {
        yield return new WaitForSeconds(1);
        partner1.SetActive(true);
        partner2.SetActive(true);
        StopCoroutine(DisableAndPlace());
    }

    public void AssignToRCCCam()
    {
        // Must run before the controller is enabled in getinCar, so the camera follows the new car
        // and maxSpeed is set.
        rccCarCameraS.playerCar = currentCar;
        rccCarCameraS.distance = distance;
        rccCarCameraS.height = height;
        rccCarCameraS.heightOffset = heightOffset;
        currentCar.GetComponent<RCCCarControllerV2>().maxspeed = maxSpeed;
    }

    public void RefreshAllCars()
    {
        // Covers indexes 1 to Length-2; with five cars that is 1, 2 and 3.
        for (int i = 1; i < car.Length-1; i++)
        {
            car[i].GetComponent<AddRemoveCarAI>().gangster = this.currentCar;
        }
    }

    public Transform Crowd;
    public void RefreshAllCrowd(Transform audioSource)
    {
        // Every direct child of Crowd gets currentCar as its target; the argument is not read.
        for (int i = 0; i < Crowd.childCount; i++)
        {
            Crowd.GetChild(i).GetComponent<PeopleActive>().gangster = this.currentCar;
        }
    }

    IEnumerator startEngine()
    {
        // Refreshes the controller one second after entry and then marks the engine as running.
        yield return new WaitForSeconds(1);
        currentCar.GetComponent<RCCCarControllerV2>().refreshScript();
        currentCar.GetComponent<RCCCarControllerV2>().engineRunning = true;

    }
    public void RefreshAllLights(Transform playerRef)
    {
        for (int i = 0; i < lightsArray.Length; i++)
        {
            lightsArray[i].GetComponent<LightActive>().gangster = playerRef;
        }
    }
#endregion
    void getinCar()
    {

        // The nested Rigidbody and BoxCollider are destroyed, not disabled, so later entries into
        // this car find neither.
        Destroy(currentCar.transform.GetChild(0).GetChild(0).GetComponent<Rigidbody>());
        incar = true;
        Destroy(currentCar.transform.GetChild(0).GetChild(0).GetComponent<BoxCollider>());

        // A car named "0" keeps this object one level higher, at child(0).child(1), and skips the
        // traffic AI shutdown below.
        if (currentCar.name != "0")
        {
            currentCar.transform.GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            currentCar.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
        }

        // Child 6 is the car's minimap marker and child 7 is its rain effect.
        levelsS.MiniMapCar = currentCar.transform.GetChild(6).gameObject;

        if (isRaining)
        {
            currentCar.transform.GetChild(7).gameObject.SetActive(true);
        }

        currentCar.GetComponent<NavMeshAgent>().enabled = false;
        currentCar.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        currentCar.GetComponent<Rigidbody>().useGravity = true;
        currentCar.GetComponent<BoxCollider>().enabled = true;
        if (currentCar.name != "0")
        {
            currentCar.GetComponent<AddRemoveCarAI>().enabled = false;
            // Halts the CheckAfterBreak loop; otherwise it would turn the agent and TrafficAI back
            // on under the player.
            currentCar.GetComponent<AddRemoveCarAI>().StopAll();
            currentCar.GetComponent<TrafficAI>().enabled = false;
            currentCar.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(true);
        }
        currentCar.GetComponent<RCCCarCameraConfig>().enabled = true;
        AssignToRCCCam();
        currentCar.GetComponent<RCCCarControllerV2>().enabled = true;
        box.SetActive(false);
        HealthBar.SetActive(false);
        MobileSingleStickControl.SetActive(false);
        jump.SetActive(false);

        if (isRobbery)
        {
            aim.SetActive(false);
        }

        Ganster.SetActive(false);
        uiCar.SetActive(true);
        CarCameraRig.SetActive(true);
        partner1.SetActive(false);
        partner2.SetActive(false);
        Fps.SetActive(false);
        JoyStick.SetActive(false);
        Buttons.SetActive(false);
        isCar = false;

        if (isLevelIncluded)
        {
            level.GetComponent<Level3>().isInCar = true;
        }

        Ganster.GetComponent<Player>().playerState = Player.PlayerState.IDLE;
        // Runs after AssignToRCCCam and after the controller is enabled; startEngine completes the
        // engine start one second later.
        currentCar.GetComponent<RCCCarControllerV2>().EnableController();
        StartCoroutine(startEngine());
        RefreshAllCars();
        RefreshAllCrowd(CarCameraRig.transform);
        if (isNight)
        {
            RefreshAllLights(currentCar);
        }

        // The objective and the minimap now track the car rather than the character.
        levelsS.currentObjectiv.GetComponent<Objectives>().player = currentCar.transform;
        miniMap.GetComponent<bl_MiniMap>().m_Target= currentCar.gameObject;
    }
    void getoutCar()
    {        
        // Brakes the car still held in currentCar before currentCar is reset from carIndex.
        currentCar.GetComponent<RCCCarControllerV2>().fullBreak();
        incar = false;
        currentCar = car[carIndex].transform;

        if (isRaining)
        {
            currentCar.transform.GetChild(7).gameObject.SetActive(false);
        }

        currentCar.GetComponent<RCCCarControllerV2>().enabled = false;
        
        box.SetActive(true);
        HealthBar.SetActive(true);
        MobileSingleStickControl.SetActive(true);
        jump.SetActive(true);
        Buttons.SetActive(true);
        if(isRobbery)
        {
            aim.SetActive(true);
        }
        if (isPartnersWithHim)
        {
            partner1.SetActive(true);
            partner2.SetActive(true);
        }
        uiCar.SetActive(false);
        CarCameraRig.SetActive(false);

        // Partners are placed one and two units further along z from the left point: with left at
        // z 10, partner2 goes to 11 and partner1 to 12.
        GetOutCarPosition.z += 1;
        partner2.transform.position = GetOutCarPosition;

        GetOutCarPosition.z += 1;
        partner1.transform.position = GetOutCarPosition;

        isCar = true;

        if (isLevelIncluded)
        {
            level.GetComponent<Level3>().isInCar = false;
        }

        // The character object is not reactivated here; gang does that.
        Ganster.GetComponent<Player>().playerState = Player.PlayerState.IDLE;

        levelsS.currentObjectiv.GetComponent<Objectives>().player = Ganster.transform;
        miniMap.GetComponent<bl_MiniMap>().m_Target = Ganster.gameObject;

        if (currentCar.name != "0")
        {
            currentCar.transform.GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            currentCar.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
        }

        if (isNight)
        {
            RefreshAllLights(Ganster.transform);
        }
    }
    void gang()
    {
        // Only reactivates the character; all other exit work is in getoutCar.
        Ganster.SetActive(true);
    }
}

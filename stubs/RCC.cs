// Replaces the car controller package (RCC): a plain stand-in with no vehicle simulation.
// It keeps the state it is told; the speed comes from the car's Rigidbody.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public float maxspeed;
    public bool engineRunning;
    Rigidbody rigid;

    /// <summary>The car's current speed in km/h, from its Rigidbody's velocity.</summary>
    public float speed
    {
        get
        {
            if (!rigid) refreshScript();
            return rigid ? rigid.velocity.magnitude * 3.6f : 0;
        }
    }

    /// <summary>Hands the car to the driver.</summary>
    public void EnableController()
    {
        enabled = true;
    }

    /// <summary>Stops the car where it is.</summary>
    public void fullBreak()
    {
        if (!rigid) refreshScript();
        rigid.velocity = Vector3.zero;
    }

    /// <summary>Looks up the car's Rigidbody again.</summary>
    public void refreshScript()
    {
        rigid = GetComponent<Rigidbody>();
    }
}

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
    public float distance;
    public float height;
    public float heightOffset;
}

public class RCCCarCameraConfig : MonoBehaviour
{
}

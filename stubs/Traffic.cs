// Replaces the traffic package: the traffic car's AI and the pursuing car's driver.
using UnityEngine;

public class TrafficAI : MonoBehaviour
{
    public bool isCarActive;
    public Transform[] route;

    /// <summary>A random point of the car's route.</summary>
    public Vector3 randPos()
    {
        return route[Random.Range(0, route.Length)].position;
    }
}

public class Traffic : MonoBehaviour
{
}

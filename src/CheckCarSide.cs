using UnityEngine;

public class CheckCarSide : MonoBehaviour
{

    /// <summary>
    /// True while any collider is inside the trigger.
    /// </summary>
    public bool Black;
    int inside;
	// Use this for initialization
	void Start ()
    {
	
	}
	
    void OnTriggerEnter(Collider other)
    {
        inside++;
        Black = true;
    }
    void OnTriggerExit(Collider other)
    {
        inside--;
        Black = inside > 0;
    }
}

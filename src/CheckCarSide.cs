using UnityEngine;

public class CheckCarSide : MonoBehaviour
{

    /// <summary>
    /// True after any collider enters and false after any one leaves, so one of two overlapping
    /// colliders leaving clears it.
    /// </summary>
    public bool Black;
	// Use this for initialization
	void Start ()
    {
	
	}
	
    void OnTriggerEnter(Collider other)
    {
        Black = true;
    }
    void OnTriggerExit(Collider other)
    {
        Black = false;
    }
}

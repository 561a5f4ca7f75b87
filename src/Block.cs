/*
 * Holds scene references and level settings; IsInCarCheck flips the getInCar flag on each call.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    public Transform level;
    public Transform player;
    public float distance;
    public bool isLevelFour;
    public bool getInCar;
    void Start ()
    {
	
	}
	void Update ()
    {

	}

    public void IsInCarCheck()
    {
        if (getInCar)
        {
            getInCar = false;
        }
        else
        {
            getInCar = true;
        }
    }
}

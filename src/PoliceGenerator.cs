/*
 * Holds this object's direct children in order and activates the next one on each activePolice
 * call, which a dying Police makes; with three children and index 0, two calls activate children 1
 * and 2.
 */
using UnityEngine;

public class PoliceGenerator : MonoBehaviour {

    public Transform[] policeArray;
    public int index;
	void Start () {
        policeArray = new Transform[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            policeArray[i] = transform.GetChild(i);
        }
	}
	
    public void activePolice()
    {
        if (index < policeArray.Length-1)
        {
            index++;
            if (policeArray[index].gameObject)
            {
                policeArray[index].gameObject.SetActive(true);
            }
        }
    }
}

/*
 * Activates the people object while gangster is within distanceFromGangster of this transform and
 * deactivates it otherwise; on each in-range frame it also pushes the current isFight value to the
 * People animator.
 */
using UnityEngine;


public class PeopleActive : MonoBehaviour {

    public Transform gangster;

    public float distanceFromGangster;

    public GameObject people;

    People peopleS;

	// Use this for initialization
	void Start () {

        peopleS = people.GetComponent<People>();
		
	}
	
	// Update is called once per frame
	void Update () {

        if (Vector3.Distance(transform.position, gangster.position) < distanceFromGangster)
        {
            if (people)
            {
                people.SetActive(true);
                peopleS.setIsFight();
            }

        }
        else
        {
            if (people)
            {
                people.SetActive(false);
            }
           
        }

    }
}

/*
 * At startup, runs a coroutine that waits three seconds and then ends without doing anything else.
 */
using UnityEngine;
using System.Collections;
using CinemaDirector;

public class EnableRCC : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {

        StartCoroutine(DCar());
	
	}

    IEnumerator DCar()
    {
        yield return new WaitForSeconds(3);
    }
}

/*
 * Moves two partners forward along world Z each frame, then deactivates its own object after
 * CutSceneTime seconds, which ends the movement.
 */
using UnityEngine;
using System.Collections;


public class CutScene2 : MonoBehaviour {

	public Transform partner1;
	public Transform partner2;

	public float speed;

	public float CutSceneTime;

	void Start()
	{

		StartCoroutine (stopTime ());
	}
	void Update()
	{
		partner1.Translate (0, 0, speed, Space.World);
		partner2.Translate (0, 0, speed, Space.World);
	}
	public void Enable()
	{
	}

	IEnumerator stopTime()
	{
		yield return new WaitForSeconds(CutSceneTime);
		transform.gameObject.SetActive (false);
	}
}

/*
 * Plays a scripted police-chase scene. Start hides the player, UI and captive, aims the scene
 * camera at the car, and starts a coroutine that steps through timed stages: it hides the scene,
 * shows the police car and its camera, then starts the pursuit, siren and traffic. After a final
 * wait it hands control back to the player.
 */
using UnityEngine;
using System.Collections;

public class CutScene1 : MonoBehaviour {


	public Transform gangstar;
	public Transform kidnaped;
	public Transform ChangeToCar;

	public GameObject oGangstar;
	public GameObject oUI;
	public GameObject oKidnaped;

	public Transform policeCar;
	public GameObject policeCarCam;

	public GameObject policeSiren;


	public float speed;

	public float CutSceneTime;

	public Transform car;
	public Transform scene1;

	private bool isPoliceCarMoving = false;

	public GameObject policePursue;

	public float policePursueSpeed;

	public Transform block;

	public GameObject ObjectiveUI;

	public Transform Interceptor;

	private bool isPCControllers;

	public GameObject RccCamera;
	public GameObject RccConvas;

	public GameObject carDirectionalLight;


	void Start()
	{
		isPCControllers = oGangstar.GetComponent<Player>().isPCControllers;
		scene1.LookAt (car);
		scene1.gameObject.SetActive (true);
		oGangstar.SetActive (false);
		oUI.SetActive (false);
		oKidnaped.SetActive (false);



		StartCoroutine (stopTime ());

		if (ChangeToCar.GetComponent<ChangeToCar>().isCar == true) 
		{
			carDirectionalLight.SetActive (true);
		}
	}
	void Update()
	{
		// Speed is added every frame along world Z, with no time scaling.
		gangstar.Translate (0, 0, speed, Space.World);
		kidnaped.Translate (0, 0, speed, Space.World);
		if (isPoliceCarMoving == true)
			policeCar.Translate (0, 0, policePursueSpeed, Space.World);
	}

	public void Enable()
	{
	}

	IEnumerator stopTime()
	{
		RccCamera.SetActive (false);
		// Total length is twice CutSceneTime plus two seconds; CutSceneTime 5 gives 12 seconds.
		yield return new WaitForSeconds(CutSceneTime);
		scene1.gameObject.SetActive (false);
		policeCar.gameObject.SetActive (true);
		yield return new WaitForSeconds(1);
		policeCarCam.SetActive (true);
		yield return new WaitForSeconds(1);
		isPoliceCarMoving = true;
		policeSiren.SetActive (true);
		Interceptor.GetComponent<Traffic> ().enabled = true;
		yield return new WaitForSeconds(CutSceneTime);
		// Matches the check in Start, so the car light and the car switch go together.
		if (ChangeToCar.GetComponent<ChangeToCar>().isCar == true) 
		{
			ChangeToCar.GetComponent<ChangeToCar> ().useCar ();
		}
		carDirectionalLight.SetActive (false);
		oUI.SetActive (true);
		ObjectiveUI.SetActive (false);
		policePursue.SetActive (true);
		// This statement and the ones after it still run, because the coroutine only stops at its
		// next yield.
		transform.gameObject.SetActive (false);
		block.GetComponent<Block> ().IsInCarCheck ();
		RccCamera.SetActive (true);
	}









}

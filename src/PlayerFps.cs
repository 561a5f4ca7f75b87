/*
 * Turns the object in small steps from a pair of integer deltas. Update sorts deltaX and deltaY
 * into a PlayerState each frame. FixedUpdate applies one rotation step for the four straight
 * directions and then returns to IDLE. SwitchToFirstPerson flips two animator parameters whose IDs
 * come from a HashID component and toggles SwitchCam.
 */
using UnityEngine;

public class PlayerFps : MonoBehaviour {

	public enum PlayerState
	{
		IDLE,
		UP,
		DOWN,
		LEFT,
		RIGHT,
		UP_RIGHT,
		UP_LEFT,
		DOWN_RIGH,
		DOWN_LEFT

	};

	public PlayerState playerState;

	public 	float speedDampTime = 0.1f;   

	public float time;
	public float compareTime;

	public float Speed;

	public bool direction;

	public float directionSpeed;
	public int deltaX;
	public int deltaY;

	public bool backToIdle;

	public bool ResetAllVariableCall;

	public bool test;

 	public bool SwitchCam=false;


	// Use this for initialization
	void Start () 
	{
		


	}
	
	/// <summary>
	/// Inside FixedUpdate, Time.deltaTime is the fixed step, so turns run at directionSpeed degrees
	/// per second. UP, DOWN, LEFT and RIGHT fall back to IDLE after one step.
	/// </summary>
	void FixedUpdate () 
	{


		if(playerState==PlayerState.UP)
		{
			transform.Rotate(new Vector3(-directionSpeed*Time.deltaTime,0.0f,0.0f));

			playerState = PlayerState.IDLE;	
		}
		else if(playerState==PlayerState.DOWN)
		{
			transform.Rotate(new Vector3(directionSpeed*Time.deltaTime,0.0f,0.0f));
			playerState = PlayerState.IDLE;
		}
		else if(playerState==PlayerState.UP_RIGHT)
		{
		
		}
		else if(playerState==PlayerState.LEFT)
		{
			transform.Rotate(new Vector3(0.0f,directionSpeed*Time.deltaTime,0.0f));
			playerState = PlayerState.IDLE;
		}
		else if(playerState==PlayerState.RIGHT)
		{
			transform.Rotate(new Vector3(0.0f,-directionSpeed*Time.deltaTime,0.0f));
			playerState = PlayerState.IDLE;
		}
		else if(playerState==PlayerState.UP_LEFT)
		{
		
		}
		else if(playerState==PlayerState.DOWN_RIGH)
		{
		
		}
		else if(playerState==PlayerState.DOWN_LEFT)
		{
		
		}



	}



	void Update()
	{
		GetControllerMove ();

	}

	public void GetControllerMove()
	{

		print(deltaX + "  " + deltaY);

		// Only values of exactly ±20 select a direction, and the straight cases need the other
		// delta strictly inside (-20, 20); e.g. deltaX 5 with deltaY 20 gives UP, while deltaX 20
		// with deltaY 20 falls through to UP_RIGHT. Any other pair matches no branch and leaves
		// playerState as it was.
		if(deltaX >-20 && deltaX<20 && deltaY==20)
		{
			print("up");
			playerState = PlayerState.UP;

		}
		else if(deltaX >-20 && deltaX<20 && deltaY==-20)
		{
			print("down");			playerState = PlayerState.DOWN;
		}
		else if(deltaX ==20 && deltaY==20)
		{
			print("UP_RIGHT");
			playerState = PlayerState.UP_RIGHT;
		}
		else if(deltaX ==-20 && deltaY==20)
		{
			print("UP_LEFT");			playerState = PlayerState.UP_LEFT;
		}
		else if(deltaX ==20 && deltaY==-20)
		{
			print("DOWN_RIGH");			playerState = PlayerState.DOWN_RIGH;
		}
		else if(deltaX ==-20 && deltaY==-20)
		{
			print("DOWN_LEFT");			playerState = PlayerState.DOWN_LEFT;
		}
			 
		else if(deltaY >-20 && deltaY<20 && deltaX==20)
		{
			print("LEFT");
			playerState = PlayerState.LEFT;
		}
			else if(deltaY >-20 && deltaY<20 && deltaX==-20)
		{
			print("RIGHT");
			playerState = PlayerState.RIGHT;
		}
		else if(deltaX == 0&& deltaY ==0)
		{
			playerState = PlayerState.IDLE;
		}

		  
	}





	public void ResetAllVariable()
	{
	}




	public void SwitchToFirstPerson()
	{

		// SwitchCam holds the next action. When it is true, the call writes 1 and true to the
		// animator parameters at HashId[2] and HashId[3]; when it is false, the call writes 0 and
		// false. Each call flips it, so calls alternate, and because SwitchCam starts false the
		// first call writes 0 and false.
		if(SwitchCam)
		{
			GetComponent<Animator>().SetInteger(GetComponent<HashID>().HashId[2],1);
			GetComponent<Animator>().SetBool(GetComponent<HashID>().HashId[3],true);
			SwitchCam = false;
		}
		else
		{

			GetComponent<Animator>().SetInteger(GetComponent<HashID>().HashId[2],0);
			GetComponent<Animator>().SetBool(GetComponent<HashID>().HashId[3],false);
			SwitchCam =true;
		}




	}
}

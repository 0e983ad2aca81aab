/*
 * Plays an intro walk for this object, then hands control back to the shuffling scene. The counter
 * stages run from 0 to 9: stage 0 walks to target, stages 1 to 7 alternate between target2 and
 * target, and stage 8 schedules StartLevel. The laugh sound plays two seconds after Start.
 */
using UnityEngine;
using UnityEngine.UI;


public class BoogieMan : MonoBehaviour {

	public Transform target;  
	public Transform target2;  
	/// <summary>
	/// Stage of the walk; even values head for target and odd values head for target2, until stage
	/// 8. Stage 9 is the end state, where no block moves the object.
	/// </summary>
	int counter;

	public AudioSource welcomeLaughSound;
	public ShufflingCardsScene shufflingScript; 

	/// <summary>
	/// Distance moved per physics step: speed for the first leg, speed2 for every later leg.
	/// </summary>
	float speed = 0.047f;
	float speed2 = 0.08f;

	void Start () 
	{
		Invoke ("Sound", 2);

	}

	void Sound ()
	{
		welcomeLaughSound.Play ();
	}

	void FixedUpdate () 
	{
		// Each block below sees the counter as the block above left it, so an arrival in one step
		// starts the next leg in that same step.
		if (Vector3.Distance (transform.position, target.position) < 0.1f && counter == 0)
		{
			counter = 1;
		}

		else if (counter == 0)
		{
			transform.position = Vector3.MoveTowards (transform.position, target.position, speed);
		}

		if (Vector3.Distance (transform.position, target2.position) < 0.1f && counter == 1)
		{
			counter = 2;
		}

		else if (counter == 1)
		{
			transform.position = Vector3.MoveTowards (transform.position, target2.position, speed2);
		}

		if (Vector3.Distance (transform.position, target.position) < 0.1f && counter == 2)
		{
			counter = 3;
		}

		else if (counter == 2)
		{
			transform.position = Vector3.MoveTowards (transform.position, target.position, speed2);
		}

		if (Vector3.Distance (transform.position, target2.position) < 0.1f && counter == 3)
		{
			counter = 4;
		}

		else if (counter == 3)
		{
			transform.position = Vector3.MoveTowards (transform.position, target2.position, speed2);

		}

		if (Vector3.Distance (transform.position, target.position) < 0.1f && counter == 4)
		{
			counter = 5;
		}

		else if (counter == 4)
		{
			transform.position = Vector3.MoveTowards (transform.position, target.position, speed2);

		}

		if (Vector3.Distance (transform.position, target2.position) < 0.1f && counter == 5)
		{
			counter = 6;
		}

		else if (counter == 5)
		{
			transform.position = Vector3.MoveTowards (transform.position, target2.position, speed2);

		}

		if (Vector3.Distance (transform.position, target.position) < 0.1f && counter == 6)
		{
			counter = 7;
		}

		else if (counter == 6)
		{
			transform.position = Vector3.MoveTowards (transform.position, target.position, speed2);

		}

		if (Vector3.Distance (transform.position, target2.position) < 0.1f && counter == 7)
		{
			counter = 8;
		}

		else if (counter == 7)
		{
			transform.position = Vector3.MoveTowards (transform.position, target2.position, speed2);

		}

		if (counter == 8)

		{
			// Setting the counter to 9 right after stops this block from scheduling StartLevel
			// again on later steps.
			Invoke ("StartLevel", 2);
			counter = 9;
		}


	}

	void StartLevel ()
	{
		shufflingScript.EndJunkmanIntro ();


	  }


}

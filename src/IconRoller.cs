/*
 * Spins its object 5 degrees around its z axis every physics step.
 */
using UnityEngine;

public class IconRoller : MonoBehaviour {

	void FixedUpdate () {
		transform.Rotate (0, 0, 5);
	}
}

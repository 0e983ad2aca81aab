using UnityEngine;

public class WheelSpinner : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // This turns 2 degrees per frame about Y, so speed follows frame rate: 120°/s at 60 fps.
        transform.Rotate(0, 2, 0);
	}
}

using UnityEngine;

/// <summary>
/// Declares no behaviour of its own.
/// </summary>
public class HitPoint : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

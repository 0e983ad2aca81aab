using UnityEngine;

/// <summary>
/// Menu button handlers. Only Basic20 and ShufflingDiamond14 load a scene, by name, so those scenes
/// must be in the build.
/// </summary>
public class LevelOpener : MonoBehaviour {


	public int numberOfCards;

	// Use this for initialization
	void Start () {
		numberOfCards = 0;
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void Basic4 () {

	}

	public void Basic8 () {

	}

	public void Basic12 () {

	}

	public void Basic20 () {
		Application.LoadLevel ("Basic20Scene");
	}

	public void ShufflingDiamond14 () {
		Application.LoadLevel ("Shuffling");
	}

	public void ShufflingStraight20 () {

	}

	public void Dropping50 () {

	}
}

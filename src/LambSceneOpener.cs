/*
 * Shows the intro object and hides the outro when the saved intro flag is 1, otherwise does the
 * reverse.
 */
using UnityEngine;

public class LambSceneOpener : MonoBehaviour {

	public GameObject introScript;
	public GameObject outroScript;

	// Use this for initialization
	void Start () {
		if (PlayerPrefs.GetInt ("intro") == 1) {
			outroScript.SetActive (false);
			introScript.SetActive (true);
		} else {
			introScript.SetActive(false);
			outroScript.SetActive (true);
		}
	}

}

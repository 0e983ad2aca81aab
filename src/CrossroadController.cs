/*
 * Moves the camera 0.05 units each physics step toward camTargets[camStep]. When it gets within
 * 0.1 units it shows the question mark, then loads the next scene three seconds later. SkipIntro
 * loads it right away.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CrossroadController : MonoBehaviour {

	// cam motion
	public GameObject cam;
	public GameObject[] camTargets;
	/// <summary>
	/// Never changes, so only the first camera target is used.
	/// </summary>
	int camStep = 0;

	// question mark object

	public GameObject questionMark;

	bool camEnabled = true;
	void FixedUpdate () 
	{
		// cam motion
		if (camEnabled && Vector3.Distance (cam.transform.position, camTargets [camStep].transform.position) < 0.1f) 
		{
			camEnabled = false;
			questionMark.SetActive (true);
			this.Invoke ("EndThisScene",3);

		}

		else if (camEnabled) 
		{
			cam.transform.position = Vector3.MoveTowards (cam.transform.position, camTargets [camStep].transform.position, 0.05f);
				
		}}

	void EndThisScene ()
	{
		// LoadingScene is expected to read this key to know which level to open next.
		PlayerPrefs.SetString ("levelName", "PickCard");
		SceneManager.LoadScene("LoadingScene");
	}

	public void SkipIntro ()
	{
		EndThisScene ();
	}
}

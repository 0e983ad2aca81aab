/*
 * Plays a scripted cutscene as a chain of stages, then loads LoadingScene. Start sets SceneEngine
 * to run every 0.01 seconds. Each stage moves or ramps one thing by a fixed amount per call, and
 * when it reaches its goal it clears its own flag and sets the next stage's flag, sometimes after
 * an Invoke delay. The order is: the player walks in, the camera zooms in, the food bubble shows,
 * the camera zooms out, the camera moves and turns, the sun and sky dim, the staff light rises,
 * and gandalf walks through four targets. SkipIntro ends the scene at any point.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GandalfEncounter : MonoBehaviour {

	public GameObject gPlayer;
	public GameObject[] gPlayerTargets;
	int gPlayerStep;
	bool gPlayerEnabled = true;

	public GameObject cam;
	bool camZoomInEnabled;
	bool camZoomOutEnabled;

	bool moveCamera;
	public GameObject[] gCameraTargets;
	int gCameraStep;

	public GameObject sun;
	bool dimmSun;
	float dayAtmosphereThickness = 1f;
	float nightAtmosphereThickness = 5f;

	public GameObject gStaffLight;
	bool lightStaffEnabled;

	public GameObject gandalf;
	public GameObject[] gTargets;
	int gStep;
	bool gEnabled;

	public AudioSource threatMusic;

	public GameObject nakkiHolder;

	public GameObject foodBubble;
	public GameObject gandalfBubble;

	public GameObject skipButton;

	public AudioSource buttonClickSound;

	// Use this for initialization
	void Start () {

		// Writes the same levelName value that LambSceneController stores before it also loads
		// LoadingScene.
		PlayerPrefs.SetString ("levelName", "Shuffling");

		cam.SetActive (true);

		// atmosphereThickness tracks the thickness written to the skybox. It starts at the day
		// value so the dimming stage ramps up from 1.
		atmosphereThickness = dayAtmosphereThickness;
		skyMat = RenderSettings.skybox;
		skyMat.SetFloat ("_AtmosphereThickness", dayAtmosphereThickness);

		InvokeRepeating ("SceneEngine", 0.01f, 0.01f);
	}


	void ContinueZoomOut () {
		camZoomOutEnabled = true;
		foodBubble.SetActive (false);
	}

	private float atmosphereThickness;
	Material skyMat;
	float dot;

	void SceneEngine () {

		// gPlayerStep is never changed, so the player only walks to gPlayerTargets[0].
		if (gPlayerEnabled && Vector3.Distance(gPlayer.transform.position, gPlayerTargets[gPlayerStep].transform.position) < 0.1f) {
			gPlayerEnabled = false;
			camZoomInEnabled = true;
		} else if (gPlayerEnabled) {
			gPlayer.transform.position = Vector3.MoveTowards(gPlayer.transform.position, gPlayerTargets[gPlayerStep].transform.position, 0.06f);
		}

		if (camZoomInEnabled && cam.GetComponent<Camera>().fieldOfView < 10f) {
			camZoomInEnabled = false;
			foodBubble.SetActive (true);
			// After the food bubble has shown for 2 seconds, ContinueZoomOut hides it and starts
			// the zoom out.
			Invoke ("ContinueZoomOut", 2f);
		} else if (camZoomInEnabled) {
			cam.GetComponent<Camera>().fieldOfView -= 0.1f;
		}

		if (camZoomOutEnabled && cam.GetComponent<Camera>().fieldOfView > 40f) {
			camZoomOutEnabled = false;
			moveCamera = true;
			nakkiHolder.GetComponent<Animator>().SetBool("up", true);
			// The nakki animation is raised now and lowered by NakkiDown after 3 seconds, or
			// earlier if the camera reaches its first target before then.
			Invoke ("NakkiDown", 3f);
		} else if (camZoomOutEnabled) {
			cam.GetComponent<Camera>().fieldOfView += 0.1f;

		}

		// Camera movement has two steps: first it moves to the position of gCameraTargets[0],
		// starting the threat music on arrival, then it turns at 0.4 degrees per call toward the
		// rotation of gCameraTargets[1].
		if (moveCamera && Vector3.Distance (cam.transform.position, gCameraTargets [gCameraStep].transform.position) < 0.1f && gCameraStep == 0) {
			gCameraStep = 1;
			threatMusic.Play();
			nakkiHolder.GetComponent<Animator>().SetBool("up", false);
		} else if (moveCamera && gCameraStep == 0){
			cam.transform.position = Vector3.MoveTowards (cam.transform.position,gCameraTargets [gCameraStep].transform.position, 0.06f);
		}

		if (moveCamera && cam.transform.rotation == gCameraTargets [gCameraStep].transform.rotation && gCameraStep == 1) {
			moveCamera = false;
			dimmSun = true;
		} else if (moveCamera && gCameraStep == 1) {
			cam.transform.rotation = Quaternion.RotateTowards (cam.transform.rotation, gCameraTargets [gCameraStep].transform.rotation, 0.4f);
		}

		if (dimmSun && sun.GetComponent<Light>().intensity < 0.1f) {
			dimmSun = false;
			lightStaffEnabled = true;
	
		} else if (dimmSun) {
			sun.GetComponent<Light>().intensity -= 0.01f;

			// atmosphereThickness rises 0.02 per tick, so going from 1 to 5 takes about 200 ticks,
			// while the sun loses 0.01 per tick.
			atmosphereThickness += 0.02f;
			// Once the skybox value has reached 5 the writes stop, while the local counter keeps
			// rising until the sun's intensity falls below 0.1.
			if (skyMat.GetFloat ("_AtmosphereThickness") < nightAtmosphereThickness) {
			skyMat.SetFloat ("_AtmosphereThickness", atmosphereThickness);
			}
		}

		if (lightStaffEnabled && gStaffLight.GetComponent<Light>().intensity > 7.9f) {
			lightStaffEnabled = false;
			gEnabled = true;
		} else if (lightStaffEnabled) {
			gStaffLight.GetComponent<Light>().intensity += 0.01f;
		}

		// Gandalf's walk: step 0 moves at 0.03 per call, then a 2-second pause lasts until
		// ContinueG sets step 1 and re-enables it; step 1 moves at 0.2, step 2 at 0.4 and shows
		// the speech bubble on arrival, and step 3 at 0.05, after which the scene ends.
		if (gEnabled && Vector3.Distance (gandalf.transform.position, gTargets [gStep].transform.position) < 0.1f && gStep == 0) {
			gEnabled = false;
			Invoke ("ContinueG", 2f);

		} else if (gEnabled && gStep == 0){
			gandalf.transform.position = Vector3.MoveTowards (gandalf.transform.position,gTargets [gStep].transform.position, 0.03f);
		}

		if (gEnabled && Vector3.Distance (gandalf.transform.position, gTargets [gStep].transform.position) < 0.1f && gStep == 1) {
			gStep = 2;
		} else if (gEnabled && gStep == 1){
			gandalf.transform.position = Vector3.MoveTowards (gandalf.transform.position,gTargets [gStep].transform.position, 0.2f);
		}

		if (gEnabled && Vector3.Distance (gandalf.transform.position, gTargets [gStep].transform.position) < 0.1f && gStep == 2) {
			gStep = 3;
			gandalfBubble.SetActive(true);
		} else if (gEnabled && gStep == 2){
			gandalf.transform.position = Vector3.MoveTowards (gandalf.transform.position,gTargets [gStep].transform.position, 0.4f);
		}

		if (gEnabled && Vector3.Distance (gandalf.transform.position, gTargets [gStep].transform.position) < 0.1f && gStep == 3) {
			gEnabled = false;
			EndThisScene();
		} else if (gEnabled && gStep == 3){
			gandalf.transform.position = Vector3.MoveTowards (gandalf.transform.position,gTargets [gStep].transform.position, 0.05f);
		}
			
	}

	void NakkiDown () {
		nakkiHolder.GetComponent<Animator>().SetBool("up", false);
	}

	void ContinueG () {
		gStep = 1;
		gEnabled = true;
	}

	void EndThisScene () {
		SceneManager.LoadScene ("LoadingScene");
	}

	public void SkipIntro () {
		buttonClickSound.Play();
		EndThisScene ();
	}
}

/*
 * Sets the UI scale of one canvas once, when the scene starts, by matching the exact screen
 * resolution against a fixed table of height and width pairs and writing that pair's factor to the
 * canvas's CanvasScaler. The table is an if/else chain, so at most one branch runs. A resolution
 * not in the table leaves scaleFactor at whatever value the CanvasScaler already had. Taller
 * screens get larger factors, with a height of 768 mapped to 1 and a height of 1536 mapped to 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneScaler: MonoBehaviour
{
	/// <summary>
	/// Must be assigned in the Inspector and must carry a CanvasScaler. If either is missing, the
	/// first matching branch throws a NullReferenceException, while a resolution that matches
	/// nothing never touches it.
	/// </summary>
	public GameObject gameCanvas;
	/// <summary>
	/// Unity calls Start once before the first frame update, so a resolution change later in the
	/// session is not picked up.
	/// </summary>
	private void Start()
	{
		// Logs the height first, then the width, before any matching, which shows the exact pair
		// an unlisted screen would need as a new branch.
		Debug.Log ("K:" + Screen.height + " L:" + Screen.width);
		// Every test compares height and width for exact equality, and every listed pair has width
		// larger than height. The same screen reported in portrait, such as height 1280 and width
		// 720, falls through all branches. Each pair appears once, so branch order does not change
		// the result.
		if (Screen.height == 320 && Screen.width == 480)
		{
			Debug.Log ("iphone 480x320");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.42f;
		}
		else if (Screen.height == 480 && Screen.width == 640)
		{
			Debug.Log ("480x640");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.62f;
		}
		else if (Screen.height == 480 && Screen.width ==800)
		{
			Debug.Log ("Nokia X2, Galaxy S2,S, S Plus, Desire");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.63f;
		}
		else if (Screen.height == 480 && Screen.width == 854)
		{
			Debug.Log ("");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.63f;
		}
		else if (Screen.height == 540 && Screen.width == 960)
		{
			Debug.Log ("Droid 3, Raz Maxx");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.71f;
		}
		else if (Screen.height == 576 && Screen.width == 1024)
		{
			Debug.Log ("576x1024");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.76f;
		}
		else if (Screen.height == 600 && Screen.width == 800)
		{
			Debug.Log ("600x800");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.78f;
		}
		else if (Screen.height == 600 && Screen.width == 1024)
		{
			Debug.Log ("");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.78f;
		}
		else if (Screen.height == 640 && Screen.width == 960)
		{
			Debug.Log ("iphone 4 / 4S");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.84f;
		}
		else if (Screen.height == 640 && Screen.width == 1136)
		{
			// Shares height 640 with the branch above yet gets 0.83 rather than 0.84, so factors
			// are set per pair, not computed from height alone.
			Debug.Log ("iphone 5/5s");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.83f;
		}
		else if (Screen.height == 720 && Screen.width == 1280)
		{
			// Example: a 1280 by 720 screen fails every earlier pair and lands here, giving 0.94,
			// a little under the 1 used for height 768.
			Debug.Log ("Galaxy S3, Nexus, Note 2, Razr");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.94f;
		}
		else if (Screen.height == 750 && Screen.width == 1334)
		{
			Debug.Log ("iphone 6");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.98f;
		}
		else if (Screen.height == 756 && Screen.width == 1344)
		{
			Debug.Log ("756x1344");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.98f;
		}
		else if (Screen.height == 768 && Screen.width == 1024)
		{
			Debug.Log ("ipad mini");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1;
		}
		else if (Screen.height == 768 && Screen.width == 1280)
		{
			Debug.Log ("Nexus 4");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1;
		}
		else if (Screen.height == 800 && Screen.width == 1280)
		{
			Debug.Log ("");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.05f;
		}
		else if (Screen.height == 900 && Screen.width == 1440)
		{
			Debug.Log ("");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.18f;
		}
		else if (Screen.height == 900 && Screen.width == 1600)
		{
			Debug.Log ("900x1600");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.18f;
		}
		else if (Screen.height == 960 && Screen.width == 1280)
		{
			Debug.Log ("960x1280");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.25f;
		}
		else if (Screen.height == 1008 && Screen.width == 1344)
		{
			Debug.Log ("1008x1344");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.32f;
		}
		else if (Screen.height == 1024 && Screen.width == 1366)
		{
			Debug.Log ("ipad pro / 2");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.34f;
		}
		else if (Screen.height == 1080 && Screen.width == 1920)
		{
			Debug.Log ("iphone 6 plus, Galaxy SIV, HTC One");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.41f;
		}
		else if (Screen.height == 1152 && Screen.width == 2048)
		{
			Debug.Log ("1152x2048");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.5f;
		}
		else if (Screen.height == 1200 && Screen.width == 1600)
		{
			Debug.Log ("1200x1600");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.57f;
		}
		else if (Screen.height == 1221 && Screen.width == 1628)
		{
			Debug.Log ("ipad 1628x1221");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.6f;
		}
		else if (Screen.height == 1221 && Screen.width == 1832)
		{
			Debug.Log ("iphone ?");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.6f;
		}
		else if (Screen.height == 1221 && Screen.width == 2171)
		{
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.6f;
		}
		else if (Screen.height == 1242 && Screen.width == 2208)
		{
			Debug.Log ("iphone 6 plus 2");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.6f;
		}
		else if (Screen.height == 1440 && Screen.width == 2560)
		{
			Debug.Log ("");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.88f;
		}
		else if (Screen.height == 1536 && Screen.width == 2048)
		{
			Debug.Log ("ipad air / air 2 / mini 4 / mini 2");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 2;
		}
		else if (Screen.height == 1600 && Screen.width == 2560)
		{
			Debug.Log ("");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 2.1f;
		}
		else if (Screen.height == 2048 && Screen.width == 2732)
		{
			// Listed before the 1800-high pair below despite its larger height; with exact
			// matching this order has no effect on which factor is chosen.
			Debug.Log ("ipad pro");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 2.68f;
		}
		else if (Screen.height == 1800 && Screen.width == 2880)
		{
			Debug.Log ("Macbook");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 2.36f;
		}
	}
}

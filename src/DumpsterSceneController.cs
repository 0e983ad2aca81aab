/*
 * Activates one of two intro objects from the saved "intro" value (1 or 2); any other value,
 * including a missing key, changes neither.
 */
using UnityEngine;

public class DumpsterSceneController : MonoBehaviour {
    public GameObject intro1Script;
    public GameObject intro2Script;

    private void Start()
    {
        if (PlayerPrefs.GetInt("intro") == 1)
        {
            intro2Script.SetActive(false);
            intro1Script.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("intro") == 2)
        {
            intro1Script.SetActive(false);
            intro2Script.SetActive(true);
        }
    }
}

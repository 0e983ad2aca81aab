/*
 * Routes the loading scene. A stored levelName is loaded directly; a first run (playerStep 0)
 * seeds starting progress and opens the story scene; otherwise the map opens with theme 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour {
    int anim;

    public Animator dogAnimM;
    // Use this for initialization
    void Start () {
        dogAnimM.SetBool("tail", true);

        if (PlayerPrefs.GetString("levelName") != string.Empty)
        {
            SceneManager.LoadSceneAsync(PlayerPrefs.GetString("levelName"));
        }
        else if (PlayerPrefs.GetInt("playerStep") == 0)
        {
            // First-run defaults: one round of four cards with two animals, step 1 unlocked, theme
            // 6.
            PlayerPrefs.SetInt("numberOfCards", 4);
            PlayerPrefs.SetInt("numberOfCards0", 4);
            PlayerPrefs.SetInt("numberOfAnimals", 2);
            PlayerPrefs.SetInt("numberOfAnimals0", 2);

            PlayerPrefs.SetInt("playerStep", 1);
            PlayerPrefs.SetInt("iterations", 1);
            PlayerPrefs.SetInt("currentIteration", 0);
            PlayerPrefs.SetInt("stepsOpened", 1);
            PlayerPrefs.SetInt("theme", 6);
            PlayerPrefs.SetInt("special", 0);
            SceneManager.LoadSceneAsync("StartStoryScene");
        }
        else
        {
            PlayerPrefs.SetInt("theme", 0);
            SceneManager.LoadSceneAsync("TerrainMapScene");
        }
            
	}
}

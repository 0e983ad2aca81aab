/*
 * Runs a level-select map: Start loads saved progress from PlayerPrefs and either plays a one-time
 * camera fly-by or goes straight to ContinueWithMap, which unlocks step buttons (OpenSteps), picks
 * the page holding the player (OpenCorrectMap) and places the player sprite. Each StepN button
 * handler fills the level fields and nextPlayerStep, then MovePlayerToCurrentStep walks the player
 * one step per call. FixedUpdate moves the sprite toward each target and, on the last arrival,
 * calls StartLevel, which shows an ad, loads the end scene, or passes the fields to
 * GameManager.LoadLevel. The arrow buttons page through the map, and pages and pageCameraSpots are
 * indexed in parallel by currentPage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VacuumShaders.TerrainToMesh;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class TerrainMapController : MonoBehaviour {

    /// <summary>
    /// stepRestriction makes OpenSteps unlock only steps up to the saved progress and lets the
    /// arrow checks hide the right button; resetPlayerProgress makes Start wipe every saved key
    /// first.
    /// </summary>
    public bool stepRestriction, resetPlayerProgress;
    public GameObject canvas;
    /// <summary>
    /// nextPlayerStep is the target a StepN handler sets; playerStep is moved one unit per
    /// MovePlayerToCurrentStep call until it equals nextPlayerStep, and StartLevel branches on the
    /// value it ends at.
    /// </summary>
    public int nextPlayerStep, playerStep;
    public GameObject player;
    public GameObject[] steps;
    public bool movePlayer;
    /// <summary>
    /// World position FixedUpdate walks the player toward; it is set by MovePlayerToCurrentStep
    /// before movePlayer is turned on.
    /// </summary>
    Vector3 playerTarget;
    public GameManager gameManager;
    /// <summary>
    /// Per-iteration level settings that StartLevel passes to GameManager.LoadLevel; the StepN
    /// handlers that set them give most arrays one entry per iteration.
    /// </summary>
    private int[] numberOfCards, numberOfAnimals, restrictions, specialities;
    private int theme, iterations, special, intro, playerBoosters, playerScore;
    public int difficulty, music;
    private float playerSpeed = 0.1f;
    private string nextLevel, levelName;
    public float speed;
    /// <summary>
    /// Loaded from the stepsOpened pref in Start, but EnableStep overwrites it with the index it
    /// unlocks, so later checks in OpenSteps see the raised value.
    /// </summary>
    int stepsOpened;
    public GameObject rightButton, leftButton;
    public GameObject[] pages;
    public GameObject[] pageCameraSpots;
    /// <summary>
    /// Index into both pages and pageCameraSpots; it is set from playerStep by OpenCorrectMap and
    /// moved by one by the page switches.
    /// </summary>
    int currentPage;
    public UnityAdsRewardedButton unityAds1;
    public UnityAdsRewardedButton unityAds2;
    public UnityAdsRewardedButton unityAds3;
    public UnityAdsRewardedButton unityAds4;
    int moveCounter;
    /// <summary>
    /// continueMove tells FixedUpdate to request another step on arrival instead of starting the
    /// level; playerMoving, once true, makes FixedUpdate glide the camera to the current page's
    /// spot, and this class only ever sets it to true.
    /// </summary>
    bool continueMove, playerMoving;
    public GameObject mapCamera;
    public GameObject map3Truck;
    public GameObject map1Lamb;
    public Text playerBoosterText;
    bool flyBy;
    public Text playerScoreText;
    public Text difficultyText;
    public GameObject medal;
    public GameObject arrowIntro;
    /// <summary>
    /// Index of the camera spot the fly-by is heading to; it starts at 1 because StartFlyBy puts
    /// the camera on spot 0.
    /// </summary>
    int flybyStep = 1;
    public GameObject introBubble, homeIcon, homeCheckMark, chest;
    public Text musicText;
    public GameObject configWindow, bonusBubble, difficultyButton;
    /// <summary>
    /// Set while the config window is open; FixedUpdate skips player walking while it is true.
    /// </summary>
    bool paused;
    public GameObject extraBubble;
    public AudioSource mapMusic, buttonClickSound;
    public UnityAdsButton unityAd;
    public GameObject adBubble1, adBubble2, configButton;
    public Text errorlogtext;
    public GameObject waitText, boosterT, scoreT;

    /// <summary>
    /// Hides the arrow hint and saves arrowIntro as 1 so ArrowIntro will not show it again, then
    /// advances a page only when one exists.
    /// </summary>
    public void RightButtonPushed()
    {
        arrowIntro.SetActive(false);
        PlayerPrefs.SetInt("arrowIntro", 1);
        gameManager.buttonClickSound.Play();

        // Turning this on lets FixedUpdate glide the camera to the new page's camera spot.
        if (!playerMoving)
        {
            playerMoving = true;
        }

        if (currentPage+1 < pages.Length)
        {
            SwitchPageUp();
        }

        // Runs after the page change, so a right button that SwitchPageUp left visible can be
        // hidden again when the next page is still locked.
        CheckOpenedSteps();
    }

    public void LeftButtonPushed()
    {
        gameManager.buttonClickSound.Play();

        if (!playerMoving)
        {
            playerMoving = true;
        }

        // SwitchPageDown is only called when a lower page exists, which keeps currentPage at zero
        // or above.
        if (currentPage > 0)
        {
            SwitchPageDown();
        }

        // SwitchPageDown always shows the right button, so this check is what hides it again if
        // the page after the new one is still locked.
        CheckOpenedSteps();
    }

    /// <summary>
    /// Hides the right arrow when the page after the current one is not yet unlocked: pages 0, 1
    /// and 2 need 10, 21 and 31 opened steps under stepRestriction; for example on page 1 with
    /// stepsOpened 15 the button is hidden. Page 3 is treated as the last page and always hides it.
    /// </summary>
    private void CheckOpenedSteps()
    {
        if (currentPage == 0)
        {            
            if (stepsOpened < 10 && stepRestriction)
            {
                rightButton.SetActive(false);
            }
        }
        else if (currentPage == 1)
        {
            if (stepsOpened < 21 && stepRestriction)
            {
                rightButton.SetActive(false);
            }
        }
        else if (currentPage == 2)
        {
            if (stepsOpened < 31 && stepRestriction)
            {
                rightButton.SetActive(false);
            }
        }
        else if (currentPage == 3)
        {
            rightButton.SetActive(false);
        }
    }

    /// <summary>
    /// Moves to the next page: it stops any walk, swaps the active page, fixes the arrows and puts
    /// the player on the first step of the new page, with playerStep set to that same index (11, 21
    /// or 31). The lamb decoration is only shown on page 0 and the truck only on page 2.
    /// </summary>
    private void SwitchPageUp()
    {
        movePlayer = false;
        player.GetComponent<SpriteRenderer>().flipX = true;
        player.GetComponent<Animator>().SetBool("walk", false);
        pages[currentPage].gameObject.SetActive(false);
        currentPage++;
        pages[currentPage].gameObject.SetActive(true);

        if (!leftButton.activeSelf)
        {
            leftButton.SetActive(true);
        }

        // On the last page there is nothing further right, so the right arrow is hidden here
        // regardless of progress.
        if (currentPage+1 == pages.Length)
        {            
            rightButton.SetActive(false);
        }        

        if (currentPage == 1) {
            player.transform.position = steps[11].transform.position;
            playerStep = 11;
            map1Lamb.SetActive(false);
        } else if (currentPage ==2){
            player.transform.position = steps[21].transform.position;
            playerStep = 21;
            map3Truck.SetActive(true);
        } else if (currentPage == 3){
            player.transform.position = steps[31].transform.position;
            playerStep = 31;
            map3Truck.SetActive(false);
        }

        Debug.Log(currentPage.ToString());
    }

    /// <summary>
    /// Uses the label text as the current state; the mapMusic pref stores 1 for off and 0 for on,
    /// and switching on starts music after one second through PlayMapMusic, which rechecks the
    /// pref.
    /// </summary>
    public void ToggleMusic()
    {
        if (musicText.text == "ON"){
            musicText.text = "OFF";
            musicText.color = Color.red;
            PlayerPrefs.SetInt("mapMusic", 1);
            mapMusic.Stop();
            buttonClickSound.Play();
        } else{
            musicText.text = "ON";
            musicText.color = Color.green;
            PlayerPrefs.SetInt("mapMusic", 0);
            Invoke("PlayMapMusic", 1f);
            buttonClickSound.Play();
        }
    }

    /// <summary>
    /// Mirror of SwitchPageUp: it puts the player on the last step of the previous page (10, 20 or
    /// 30) and always shows the right arrow, leaving CheckOpenedSteps to hide it again.
    /// </summary>
    private void SwitchPageDown()
    {
        movePlayer = false;
        player.GetComponent<SpriteRenderer>().flipX = false;
        player.GetComponent<Animator>().SetBool("walk", false);
        pages[currentPage].gameObject.SetActive(false);
        currentPage--;
        pages[currentPage].gameObject.SetActive(true);

        if (currentPage == 0)
        {
            leftButton.SetActive(false);
        }

        if (!rightButton.activeSelf)
        {
            rightButton.SetActive(true);
        }

        if (currentPage == 0) {
            player.transform.position = steps[10].transform.position;
            playerStep = 10;
            map1Lamb.SetActive(true);
        } else if (currentPage ==1){
            player.transform.position = steps[20].transform.position;
            playerStep = 20;
            map3Truck.SetActive(false);
        } else if (currentPage == 2){
            player.transform.position = steps[30].transform.position;
            playerStep = 30;
            map3Truck.SetActive(true);
        }
    }

    /// <summary>
    /// Builds the playable map, either straight from Start or by Invoke two seconds after the
    /// fly-by ends. OpenSteps runs first and may place the player itself; the placement below runs
    /// after it and decides the final position, for example playerStep 5 puts the sprite on
    /// steps[4].
    /// </summary>
    private void ContinueWithMap()
    {
        if (!player.gameObject.activeSelf)
        {
            // DisableMap hides the player during the fly-by, so it is shown again here.
            player.SetActive(true);
        }

        OpenSteps();
        OpenCorrectMap();

        if (playerStep > 0)
        {
            player.transform.position = steps[playerStep - 1].transform.position;
        }
        else {
            player.transform.position = steps[0].transform.position;
        }

        // With only one step opened, the Button component on step 0 is switched off after
        // OpenSteps enabled it.
        if (stepsOpened == 1) {
            steps[0].GetComponentInParent<Button>().enabled = false;
        }

        // Undoes the locks DisableMap put on the arrows and config button during the fly-by; music
        // follows three seconds later.
        rightButton.GetComponent<Button>().interactable = true;
        leftButton.GetComponent<Button>().interactable = true;
        configButton.SetActive(true);
        Invoke("PlayMapMusic", 3f);
    }

    /// <summary>
    /// Hides the score and booster HUD, shows the wait text and sets flyBy, which FixedUpdate reads
    /// to move the camera through the page spots starting from spot 0.
    /// </summary>
    private void StartFlyBy()
    {
        playerScoreText.gameObject.SetActive(false);
        playerBoosterText.gameObject.SetActive(false);
        boosterT.SetActive(false);
        scoreT.SetActive(false);
        waitText.SetActive(true);
        flyBy = true;
        player.transform.position = steps[0].transform.position;
        mapCamera.transform.position = pageCameraSpots[0].transform.position;
    }

    /// <summary>
    /// Resets every saved progress key, restores difficulty 1 and music on, and zeroes the ratings
    /// of steps 0 to 40 (41 keys).
    /// </summary>
    private void EmptyOpenedSteps()
    {
        PlayerPrefs.SetInt("stepsOpened", 0);
        PlayerPrefs.SetInt("playerStep", 0);
        PlayerPrefs.SetInt("playerBoosters", 0);
        PlayerPrefs.SetInt("playerScore", 0);
        PlayerPrefs.SetInt("difficulty", 1);
        PlayerPrefs.SetInt("mapMusic", 0);
        PlayerPrefs.SetInt("arrowIntro", 0);
        PlayerPrefs.SetInt("flyby", 0);
        PlayerPrefs.SetInt("adintro1", 0);
        PlayerPrefs.SetInt("adintro2", 0);
        PlayerPrefs.SetInt("hardEnabled", 0);
        PlayerPrefs.SetInt("gameCounter", 0);
        PlayerPrefs.SetInt("adsWatched", 0);

        for (int a = 0; a < 41; a++)
        {
            PlayerPrefs.SetInt("stepRating" + a.ToString(), 0);
        }
    }

    /// <summary>
    /// Loads saved progress, sets the HUD, music and difficulty labels, then either schedules the
    /// first-run fly-by or builds the map at once.
    /// </summary>
    private void Start()
    {
        if (resetPlayerProgress)
        {
            EmptyOpenedSteps();
        }

        waitText.SetActive(false);
        playerScoreText.gameObject.SetActive(true);
        playerBoosterText.gameObject.SetActive(true);
        boosterT.SetActive(true);
        scoreT.SetActive(true);
        configWindow.SetActive(false);
        // Cleared on every load of the map, whatever value it had before.
        PlayerPrefs.SetInt("boosterBonusUsed", 0);
        playerStep = PlayerPrefs.GetInt("playerStep");
        stepsOpened = PlayerPrefs.GetInt("stepsOpened");
        playerScore = PlayerPrefs.GetInt("playerScore");

        if (PlayerPrefs.GetInt("mapMusic") == 0)
        {
            musicText.text = "ON";
        } else {
            musicText.text = "OFF";
        }
                
        // Difficulty is saved and set as 1 on each start, so the check below takes its else branch
        // and the label always reads NORMAL.
        PlayerPrefs.SetInt("difficulty", 1);
        difficulty = 1;       
        music = PlayerPrefs.GetInt("mapMusic");
        if (difficulty == 0)
        {
            difficulty = 1;
            difficultyText.text = "NORMAL";
            difficultyText.color = Color.green;
            medal.SetActive(false);
        }
        else
        {
            difficultyText.text = "NORMAL";
            difficultyText.color = Color.green;
            medal.SetActive(false);
        }

        if (music == 0)
        {
            musicText.text = "ON";
            musicText.color = Color.green;
        }
        else
        {
            musicText.text = "OFF";
            musicText.color = Color.red;
        }

        playerScoreText.text = playerScore.ToString();

        // Keeps the player from standing past unlocked progress; for example a saved playerStep 12
        // with stepsOpened 9 becomes 9.
        if (stepRestriction && playerStep > stepsOpened)
        {
            playerStep = stepsOpened;
        }

        Debug.Log("Start: playerStep " + playerStep.ToString());
        Debug.Log("Start: stepsOpened " + stepsOpened.ToString());

        // The flyby flag is saved as seen before the fly-by starts, so a player who leaves during
        // it will not see it again. DisableMap locks the map and the fly-by starts two seconds
        // later.
        if (PlayerPrefs.GetInt("flyby") == 0)
        {
            PlayerPrefs.SetInt("flyby", 1);
            DisableMap();
            configButton.SetActive(false);
            Invoke("StartFlyBy", 2f);
        }
        else {
            ContinueWithMap();
        }

        // 41 opened steps is the most progress this class checks for, and it swaps the home icon
        // for a check mark.
        if (stepsOpened == 41)
        {
            homeIcon.SetActive(false);
            homeCheckMark.SetActive(true);
        }

        // The bonus bubble keeps appearing for five seconds at each start until Step18 is played
        // in its bonus form, which saves bonus18pushed as 1.
        if (PlayerPrefs.GetInt("bonus18pushed") == 0 && stepsOpened == 41)
        {
            Invoke("ClosebonusBubble", 5f);
            bonusBubble.SetActive(true);
        }

        difficultyButton.SetActive(false);
   
        // A stored gameError1 message decides whether the error text is visible, and the text is
        // filled with it just after.
        if (PlayerPrefs.GetString("gameError1") != string.Empty)
        {
            errorlogtext.gameObject.SetActive(true);
        } else
        {
            errorlogtext.gameObject.SetActive(false);
        }

        errorlogtext.text = PlayerPrefs.GetString("gameError1");
    }

    /// <summary>
    /// Runs five seconds after OpenCorrectMap shows the first ad hint; it swaps that hint for a
    /// second one shown only once, saved through adintro2, and closed five seconds later by
    /// AdIntro2.
    /// </summary>
    public void AdIntro1()
    {
        adBubble1.SetActive(false);
            if (PlayerPrefs.GetInt("adintro2") == 0)
            {
            Invoke("AdIntro2", 5f);
            PlayerPrefs.SetInt("adintro2", 1);
            adBubble2.SetActive(true);
            gameManager.boosterSound.Play();
            }
    }

    private void AdIntro2()
    {
        adBubble2.SetActive(false);
    }

    /// <summary>
    /// Shows the right arrow together with its hint only until RightButtonPushed saves arrowIntro
    /// as 1.
    /// </summary>
    private void ArrowIntro()
    {            
        if (PlayerPrefs.GetInt("arrowIntro") == 0)
        {
            arrowIntro.SetActive(true);
            rightButton.SetActive(true);
        }
    }

    private void ClosebonusBubble()
    {
        bonusBubble.SetActive(false);
    }

    /// <summary>
    /// Locks the whole map for the fly-by: every step gets DisableStep from its StepController and
    /// a non-interactable button, and the player and config button are hidden. ContinueWithMap
    /// later rebuilds the step states through OpenSteps.
    /// </summary>
    private void DisableMap()
    {
        rightButton.GetComponent<Button>().interactable = false;
        leftButton.GetComponent<Button>().interactable = false;

        for (int i = 0; i < steps.Length; i++)
        {
            if (steps[i].gameObject.GetComponentInParent<StepController>() != null)
            {
                steps[i].gameObject.GetComponentInParent<StepController>().DisableStep();
            }

            if (steps[i].GetComponentInParent<Button>() != null)
            {
                steps[i].GetComponentInParent<Button>().interactable = false;
            }
        }

        player.SetActive(false);
        configButton.SetActive(false);
    }


    /// <summary>
    /// Only plays while the pref says music is on, and the isPlaying check keeps repeated invokes
    /// from restarting a track that is already playing.
    /// </summary>
    private void PlayMapMusic()
    {
        if (PlayerPrefs.GetInt("mapMusic") == 0 && !mapMusic.isPlaying)
        {
            mapMusic.Play();
        }
    }

    /// <summary>
    /// Used by ToggleConfig while the config window is open; only interactable is changed, not the
    /// Button enabled flag that OpenSteps sets.
    /// </summary>
    public void DisableAllButtons()
    {
        for (int i = 0; i < steps.Length; i++)
        {
            if (steps[i].GetComponentInParent<Button>() != null)
            {
                steps[i].GetComponentInParent<Button>().interactable = false;
            }
        }

        rightButton.GetComponent<Button>().interactable = false;
        leftButton.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Counterpart of DisableAllButtons used when the config window closes; it sets interactable on
    /// every step button and leaves each Button's enabled flag as OpenSteps set it.
    /// </summary>
    public void EnableAllButtons()
    {
        for (int i = 0; i < steps.Length; i++)
        {
            if (steps[i].GetComponentInParent<Button>() != null)
            {
                steps[i].GetComponentInParent<Button>().interactable = true;
            }
        }

        rightButton.GetComponent<Button>().interactable = true;
        leftButton.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Rebuilds every step's state from stepsOpened. All steps are first reset to disabled. Under
    /// stepRestriction each step below stepsOpened is then enabled and shown with its saved rating,
    /// the next playable step is unlocked through EnableStep, and the player is placed. Without the
    /// restriction every step is enabled, no ratings are applied, and the player goes to
    /// steps[playerStep - 1]. Ad buttons are then unlocked by progress tier.
    /// </summary>
    private void OpenSteps()
    {

        for (int i = 0; i < steps.Length; i++)
        {
            Debug.Log(i.ToString());
            if (steps[i].gameObject.GetComponentInParent<StepController>() != null)
            {
                steps[i].gameObject.GetComponentInParent<StepController>().DisableStep();
            }
            if (steps[i].GetComponentInParent<Button>() != null)
            {
                steps[i].GetComponentInParent<Button>().interactable = false;
            }
            if (steps[i].GetComponentInParent<Button>() != null)
            {
                steps[i].GetComponentInParent<Button>().enabled = false;
            }
        }

        if (stepRestriction)
        {
            if (stepsOpened > 0)
            {
                for (int i = 0; i < stepsOpened; i++)
                {
                    // Step 18 is a bonus step: it is fully enabled and rated only once all 41
                    // steps are opened, with rating 1 when step18HighScore is above 0.
                    if (i == 18 && stepsOpened == 41)
                    {
                        if (steps[i].gameObject.GetComponentInParent<StepController>() != null)
                        {
                            steps[i].gameObject.GetComponentInParent<StepController>().EnableStep();
                        }
                        if (steps[i].GetComponentInParent<Button>() != null)
                        {
                            steps[i].gameObject.GetComponentInParent<Button>().enabled = true;
                        }
                        if (steps[i].GetComponentInParent<Button>() != null)
                        {
                            steps[i].GetComponentInParent<Button>().interactable = true;
                        }
                        if (steps[i].gameObject.GetComponentInParent<StepController>() != null && PlayerPrefs.GetInt("step18HighScore") > 0)
                        {
                            steps[i].gameObject.GetComponentInParent<StepController>().OpenStep(1);
                        }
                    }
                    else if (i == 18)
                    {
                        if (steps[i].GetComponentInParent<Button>() != null)
                        {
                            steps[i].GetComponentInParent<Button>().enabled = true;
                        }
                        if (steps[i].GetComponentInParent<Button>() != null)
                        {
                            steps[i].GetComponentInParent<Button>().interactable = true;
                        }
                    }
                    else
                    {
                        if (steps[i].gameObject.GetComponentInParent<StepController>() != null)
                        {
                            steps[i].gameObject.GetComponentInParent<StepController>().EnableStep();
                        }
                        if (steps[i].GetComponentInParent<Button>() != null)
                        {
                            steps[i].GetComponentInParent<Button>().enabled = true;
                        }
                        if (steps[i].GetComponentInParent<Button>() != null)
                        {
                            steps[i].GetComponentInParent<Button>().interactable = true;
                        }
                        Debug.Log("Step " + i.ToString() + " rating is " + PlayerPrefs.GetInt("stepRating" + i.ToString()));
                        if (steps[i].gameObject.GetComponentInParent<StepController>() != null)
                        {
                            steps[i].gameObject.GetComponentInParent<StepController>().OpenStep(PlayerPrefs.GetInt("stepRating" + i.ToString()));
                        }
                    }
                }
            }

            // Unlocks the first step at stepsOpened or up to four after it that has a
            // StepController; the stepsOpened limits keep the index at 40 or below. For example
            // with stepsOpened 9, if steps[9] has no StepController but steps[10] does,
            // EnableStep(10) runs and sets stepsOpened to 10. At 40 or 41 nothing new is unlocked.
            if (stepsOpened < 40)
            {
                if (steps[stepsOpened].gameObject.GetComponentInParent<StepController>() != null)
                {
                    EnableStep(stepsOpened);
                }
                else if (steps[(stepsOpened + 1)].gameObject.GetComponentInParent<StepController>() != null)
                {
                    EnableStep(stepsOpened + 1);
                }
                else if (stepsOpened < 39)
                {
                    if (steps[(stepsOpened + 2)].gameObject.GetComponentInParent<StepController>() != null)
                    {
                        EnableStep(stepsOpened + 2);
                    }
                    else if (stepsOpened < 38)
                    {
                        if (steps[(stepsOpened + 3)].gameObject.GetComponentInParent<StepController>() != null)
                        {
                            EnableStep(stepsOpened + 3);
                        }
                        else if (stepsOpened < 37)
                        {
                            if (steps[(stepsOpened + 4)].gameObject.GetComponentInParent<StepController>() != null)
                            {
                                EnableStep(stepsOpened + 4);
                            }
                            else
                            {
                                Debug.LogError("Out of loop");
                            }
                        }
                    }
                }
            }

            // Clamps the placement index at 40; ContinueWithMap moves the player again afterwards.
            if (playerStep < 41)
            {
                player.transform.position = steps[playerStep].transform.position;
            }
            else
            {
                player.transform.position = steps[40].transform.position;
            }

        }
        else
        {
            for (int i = 0; i < steps.Length; i++)
            {
                if (steps[i].gameObject.GetComponentInParent<StepController>() != null)
                {
                    steps[i].gameObject.GetComponentInParent<StepController>().EnableStep();
                }
                if (steps[i].GetComponentInParent<Button>() != null)
                {
                    steps[i].gameObject.GetComponentInParent<Button>().enabled = true;
                }
                if (steps[i].GetComponentInParent<Button>() != null)
                {
                    steps[i].GetComponentInParent<Button>().interactable = true;
                }

            }

            if (playerStep > 0)
            {
                player.transform.position = steps[playerStep - 1].transform.position;
            }
            else
            {
                player.transform.position = steps[playerStep].transform.position;
            }
        }

        // Unlocks one to four ad buttons on unityAd by progress tier (more than 6, 17, 24 or 35
        // opened). stepsOpened here already includes any raise made by EnableStep above; the
        // lowest tier also makes the steps[9] button interactable.
        if (stepsOpened > 35)
        {
            unityAd.OpenStep(1, 1, 1, 1);
        }
        else if (stepsOpened > 24)
        {
            unityAd.OpenStep(1, 1, 1, 0);
        }
        else if (stepsOpened > 17)
        {
            unityAd.OpenStep(1, 1, 0, 0);
        }
        else if (stepsOpened > 6)
        {
            unityAd.OpenStep(1, 0, 0, 0);
            steps[9].GetComponentInParent<Button>().interactable = true;
        }

        // The intro bubble is only shown to players with fewer than two opened steps.
        if (stepsOpened < 2)
        {
            introBubble.SetActive(true);
        }
    }

    /// <summary>
    /// Unlocks one step and records it in stepsOpened. Step 18 before full completion only gets a
    /// clickable button, and unlocking continues at 22 through a recursive call, which sets
    /// stepsOpened to 22. Any other step gets StepController.EnableStep, and any step tagged ad
    /// among the four before it gets its button enabled too.
    /// </summary>
    private void EnableStep(int stepNumber)
    {
        if (stepNumber == 18 && stepsOpened < 41)
        {
            steps[stepNumber].GetComponentInParent<Button>().enabled = true;
            steps[stepNumber].GetComponentInParent<Button>().interactable = true;
            EnableStep(22);
        }
        else
        {
            Debug.Log("EnableStep: Enabling step " + stepNumber.ToString());
            steps[stepNumber].gameObject.GetComponentInParent<StepController>().EnableStep();
            steps[stepNumber].GetComponentInParent<Button>().enabled = true;
            steps[stepNumber].GetComponentInParent<Button>().interactable = true;
            Debug.Log(stepNumber.ToString());

            // The stepNumber bounds keep each lookback index at zero or above; for example
            // unlocking step 2 only checks steps 1 and 0.
            if (stepNumber > 3 && steps[stepNumber - 4].gameObject.tag == "ad")
            {
                steps[(stepNumber - 4)].GetComponentInParent<Button>().enabled = true;
                steps[(stepNumber - 4)].GetComponentInParent<Button>().interactable = true;
            }

            if (stepNumber > 2 && steps[stepNumber - 3].gameObject.tag == "ad")
            {
                steps[(stepNumber - 3)].GetComponentInParent<Button>().enabled = true;
                steps[(stepNumber - 3)].GetComponentInParent<Button>().interactable = true;
            }

            if (stepNumber > 1 && steps[stepNumber - 2].gameObject.tag == "ad")
            {
                steps[(stepNumber - 2)].GetComponentInParent<Button>().enabled = true;
                steps[(stepNumber - 2)].GetComponentInParent<Button>().interactable = true;
            }

            if (stepNumber > 0 && steps[stepNumber - 1].gameObject.tag == "ad")
            {
                steps[(stepNumber - 1)].GetComponentInParent<Button>().enabled = true;
                steps[(stepNumber - 1)].GetComponentInParent<Button>().interactable = true;
            }

            // stepsOpened becomes the unlocked index itself, so OpenSteps' tier checks that follow
            // use this value.
            stepsOpened = stepNumber;
        }

    }

    /// <summary>
    /// Runs three independent movements each fixed step: the first-run camera fly-by, the player
    /// walk between steps, and the camera glide to the current page's spot.
    /// </summary>
    private void FixedUpdate()
    {
        if (flyBy) {
            // The fly-by visits spots 1, 2, 3 and then 0, moving 0.2 units per fixed step and
            // counting a spot as reached within 0.1 units.
            if (Vector3.Distance(mapCamera.transform.position, pageCameraSpots[flybyStep].transform.position) < 0.1f)
            {
                Debug.Log("flyBy on target");

                // Back on spot 0 the fly-by is over: the HUD returns and the map is built two
                // seconds later.
                if (flybyStep == 0)
                {
                    flyBy = false;
                    waitText.SetActive(false);
                    playerScoreText.gameObject.SetActive(true);
                    playerBoosterText.gameObject.SetActive(true);
                    boosterT.SetActive(true);
                    scoreT.SetActive(true);
                    Invoke("ContinueWithMap", 2f);
                }
                else if (flybyStep == 3)
                {
                    flybyStep = 0;
                }
                else
                {
                    flybyStep++;
                }
            }
            else
            {
                Debug.Log("FLY");
                mapCamera.transform.position = Vector3.MoveTowards(mapCamera.transform.position, pageCameraSpots[flybyStep].transform.position, 0.2f);
            }
        }

        // The walk stops while the config window is open, and a target counts as reached within
        // 0.1 units.
        if (movePlayer && !paused)
        {
            if (Vector3.Distance(player.transform.position, playerTarget) < 0.1f)
            {
                // Each arrival either asks MovePlayerToCurrentStep for the next leg or, on the
                // last leg, stops the walk animation and starts the level at once.
                if (continueMove)
                {
                    MovePlayerToCurrentStep();
                }
                else {
                    player.GetComponent<Animator>().SetBool("walk", false);
                    movePlayer = false;
                    StartLevel();
                }

            } else
            {
                Debug.Log("Moving...");
                player.transform.position = Vector3.MoveTowards(player.transform.position, playerTarget, playerSpeed);
        }
        }

        // The camera follows page changes at one unit per fixed step; this keeps running while
        // paused.
        if (playerMoving)
        {
            if (Vector3.Distance(mapCamera.transform.position, pageCameraSpots[currentPage].transform.position) >= 0.1f)
            {
                mapCamera.transform.position = Vector3.MoveTowards(mapCamera.transform.position, pageCameraSpots[currentPage].transform.position, 1f);
            }
        }
    }

    /// <summary>
    /// Each StepN handler sets levelName and nextPlayerStep, and playable steps also fill the level
    /// fields, before MovePlayerToCurrentStep walks there. Handlers that set only levelName,
    /// nextPlayerStep and theme leave the other level fields as the last handler set them.
    /// </summary>
    public void Step0() {
        buttonClickSound.Play();
        levelName = "Step0";
        special = 0;
        nextPlayerStep = 1;
        iterations = 1;
        numberOfCards = new int[] { 4 };
        numberOfAnimals = new int[] { 2 };
        restrictions = new int[1];
        specialities = new int[1];
        theme = 6;
        nextLevel = "StartStoryScene";
        MovePlayerToCurrentStep();
    }	

    public void Step1() {
        
        buttonClickSound.Play();
        levelName = "Step1";
        special = 2;
        nextPlayerStep = 2;
        iterations = 3;
        numberOfCards = new int[]{6, 12, 20};
        // difficulty 1 picks the first set of animal counts and move limits; the arrays hold one
        // value per each of the three iterations.
        if (difficulty == 1) {
            numberOfAnimals = new int[] { 3, 4, 4 };
            restrictions = new int[] { 5, 5, 10 };
        }
        else {
            numberOfAnimals = new int[] { 4, 5, 6 };
            restrictions = new int[] { 5, 5, 8 };
        }
	specialities = new int[]{1, 1, 1};
        theme = 6;
	nextLevel = "Basic20Scene";
	MovePlayerToCurrentStep();
    }

    public void Step2() {
        
        levelName = "Step2";
        buttonClickSound.Play();
	nextPlayerStep = 3;
        theme = 6;
        MovePlayerToCurrentStep();
    }

    public void Step3() {
        
        levelName = "Step3";
        buttonClickSound.Play();
        // Three iterations, so every per-iteration array here has three entries.
        special = 2;
        nextPlayerStep = 4;
        iterations = 3;
        intro = 0;
        numberOfCards = new int[]{10, 20, 20};
        if (difficulty == 1)
        {
            numberOfAnimals = new int[] { 4, 4, 5 };
            restrictions = new int[] { 10, 7, 7 };
        }
        else
        {
            numberOfAnimals = new int[] { 5, 8, 10 };
            restrictions = new int[] { 6, 8, 10 };
        }
        specialities = new int[]{1,1,1};
        theme = 6;
        nextLevel = "MovingPackScene";
        MovePlayerToCurrentStep();
    }	

    public void Step4() {
        
        levelName = "Step4";
        buttonClickSound.Play();
        nextPlayerStep = 5;
        theme = 6;
        MovePlayerToCurrentStep();
    }

    public void Step5() {
        
        levelName = "Step5";
        buttonClickSound.Play();
        nextPlayerStep = 6;
        theme = 6;
        MovePlayerToCurrentStep();
    }

    public void Step6() {
        
        levelName = "Step6";
        buttonClickSound.Play();
        special = 0;
        nextPlayerStep = 7;
        iterations = 2;
        // Both branches keep iterations at 2, and the restriction and speciality arrays are
        // zero-filled with two entries.
        intro = 1;
        if (difficulty == 1)
        {
            numberOfCards = new int[] { 6, 12 };
            numberOfAnimals = new int[] { 2, 3 };
        }
        else
        {
            numberOfCards = new int[] { 6, 12, 20 };
            numberOfAnimals = new int[] { 6, 12, 20 };
        }
        restrictions = new int[2];
        specialities = new int[2];
        theme = 0;
        nextLevel = "CrossroadScene";
        MovePlayerToCurrentStep();
    }	

    public void Step7() {
        
        levelName = "Step7";
        buttonClickSound.Play();
        special = 2;
        nextPlayerStep = 8;
        iterations = 3;
        intro = 1;
        numberOfCards = new int[]{20,20,20};
        if (difficulty == 1)
        {
            numberOfAnimals = new int[] { 4, 4, 6 };
            restrictions = new int[] { 10, 10, 10 };
        }
        else
        {
            numberOfAnimals = new int[] { 6, 8, 10 };
            restrictions = new int[] { 10, 10, 10 };
        }
        specialities = new int[]{4,4,5};
        theme = 0;
        nextLevel = "LambsScene";
        MovePlayerToCurrentStep();
    }

    public void Step8() {
        
        levelName = "Step8";
        buttonClickSound.Play();
        nextPlayerStep = 9;
        theme = 0;
        MovePlayerToCurrentStep();
    }

    public void Step9() {
        
        levelName = "Step9";
        buttonClickSound.Play();
        special = 0;
        theme = 0;
        // Uses the same target as Step8, so the walk ends with playerStep 9 and StartLevel takes
        // its ad branch.
        nextPlayerStep = 9;
        MovePlayerToCurrentStep();
    }

    public void Step10() {
        
        levelName = "Step10";
        buttonClickSound.Play();
        nextPlayerStep = 11;
        theme = 0;
        MovePlayerToCurrentStep();
    }

    public void Step11() {
        
        levelName = "Step11";
        buttonClickSound.Play();
        nextPlayerStep = 12;
        theme = 1;
        MovePlayerToCurrentStep();
    }	

    public void Step12() {
        
        levelName = "Step12";
        buttonClickSound.Play();
        special = 0;
        nextPlayerStep = 13;
        iterations = 3;
        if (difficulty == 1)
        {
            numberOfCards = new int[] { 6, 12, 20 };
            numberOfAnimals = new int[] { 3, 4, 4 };
        }
        else
        {
            numberOfCards = new int[] { 12, 20, 20 };
            numberOfAnimals = new int[] { 12, 20, 20 };
        }
        // new int[3] gives zero-filled arrays, so this level gets no restrictions or specialities.
        restrictions = new int[3];
        specialities = new int[3];
        theme = 1;
        nextLevel = "PickCard";
        MovePlayerToCurrentStep();
    }

    public void Step13() {
        
        levelName = "Step13";
        buttonClickSound.Play();
        special = 1;
        nextPlayerStep = 14;
        iterations = 3;
        
        if (difficulty == 1)
        {
            numberOfCards = new int[] { 12, 20, 20 };
            numberOfAnimals = new int[] { 4, 5, 6 };
            restrictions = new int[]{15, 30, 30};
        }
        else
        {
            numberOfCards = new int[] { 20, 20, 20 };
            numberOfAnimals = new int[] { 5, 5, 10 };
            restrictions = new int[]{20, 30, 30};
        }
        specialities = new int[]{2, 2, 2};
        theme = 1;
        nextLevel = "Basic20Scene";
        MovePlayerToCurrentStep();
    }

    public void Step14() {
        
        levelName = "Step14";
        buttonClickSound.Play();
        nextPlayerStep = 15;
        theme = 0;
        MovePlayerToCurrentStep();
    }

    public void Step15() {
        
        levelName = "Step15";
        buttonClickSound.Play();
        special = 3;
        nextPlayerStep = 16;
        iterations = 3;
        
        // The third iteration uses 50 cards where the first two use 20.
        numberOfCards = new int[]{20, 20, 50};

        if (difficulty == 1)
        {
            numberOfAnimals = new int[] { 3, 4, 4 };
        }
        else
        {
            numberOfAnimals = new int[] { 4, 5, 6 };
        }
        restrictions = new int[3];
        specialities = new int[]{1,1,1};
        theme = 1;
        nextLevel = "SnowBlowScene";
        MovePlayerToCurrentStep();
    }

    public void Step16() {
        
        levelName = "Step16";
        buttonClickSound.Play();
        nextPlayerStep = 17;
        theme = 0;
        MovePlayerToCurrentStep();
    }

    public void Step17() {
        
        levelName = "Step17";
        buttonClickSound.Play();
        special = 1;
        nextPlayerStep = 18;
        iterations = 3;
        numberOfCards = new int[]{20, 20, 50};
        if (difficulty == 1)
        {
            numberOfAnimals = new int[] { 3, 3, 4 };
            restrictions = new int[] { 32, 32, 42 };
        }
        else
        {
            numberOfAnimals = new int[] { 4, 4, 5 };
            restrictions = new int[] { 30, 30, 40 };
        }
        specialities = new int[]{1,1,1};
        theme = 1;
        nextLevel = "Dropping";
        MovePlayerToCurrentStep();
    }

    /// <summary>
    /// Before all 41 steps are opened, pressing step 18 only shows the extra bubble for five
    /// seconds. After that it loads the bonus level with theme 9, which also lets
    /// MovePlayerToCurrentStep stop on step 18 instead of skipping it, and saves bonus18pushed so
    /// Start stops showing the bonus bubble.
    /// </summary>
    public void Step18() {
        buttonClickSound.Play();
        levelName = "Step18";
        
        if (stepsOpened == 41)
        {
            nextPlayerStep = 19;
            theme = 9;
            special = 4;
            iterations = 3;
            numberOfCards = new int[]{20, 20, 20};
            if (difficulty == 1)
            {
                numberOfAnimals = new int[] { 10, 10, 10 };
                restrictions = new int[] { 0, 0, 0 };
            }
            else
            {
                numberOfAnimals = new int[] { 10, 10, 10 };
                restrictions = new int[] { 0, 0, 0 };
            }
            specialities = new int[] { 0, 0, 0 };
            nextLevel = "Basic20Scene";
            intro = 8;
            PlayerPrefs.SetInt("bonus18pushed", 1);
            MovePlayerToCurrentStep();
        }
        else
        {
            extraBubble.SetActive(true);
            Invoke("HideExtraBubble", 5f);
        }
    }

    public void Step19() {
        
        levelName = "Step19";
        buttonClickSound.Play();
        nextPlayerStep = 20;
        theme = 0;
        MovePlayerToCurrentStep();
    }

    public void Step20() {
        
        levelName = "Step20";
        buttonClickSound.Play();
        nextPlayerStep = 21;
        theme = 0;
        MovePlayerToCurrentStep();
    }

    public void Step21() {
        
        levelName = "Step21";
        buttonClickSound.Play();
        nextPlayerStep = 22;
        theme = 3;
        MovePlayerToCurrentStep();
    }	

    public void Step22() {
        buttonClickSound.Play();
        levelName = "Step22";
        special = 2;
        nextPlayerStep = 23;
        iterations = 3;
        numberOfCards = new int[]{20, 20, 20};
        if (difficulty == 1)
        {
            numberOfAnimals = new int[] { 5, 6, 10 };
            restrictions = new int[] { 11, 8, 8 };
        }
        else
        {
            numberOfAnimals = new int[] { 6, 6, 12 };
            restrictions = new int[] { 10, 10, 10 };
        }
        specialities = new int[]{3,3,3};
        theme = 3;
        nextLevel = "Basic20Scene";
        MovePlayerToCurrentStep();
    }

    public void Step23() {
        
        levelName = "Step23";
        buttonClickSound.Play();
        buttonClickSound.Play();
        intro = 1;
        special = 2;
        nextPlayerStep = 24;
        iterations = 3;
        numberOfCards = new int[]{20, 20, 20};
        if (difficulty == 1)
        {
            numberOfAnimals = new int[] { 4, 6, 10 };
            restrictions = new int[] { 8, 8, 10 };
        }
        else
        {
            numberOfAnimals = new int[] { 6, 8, 10 };
            restrictions = new int[] { 8, 8, 10 };
        }
        specialities = new int[]{1,2,3};
        theme = 4;
        nextLevel = "Dumpster";
        MovePlayerToCurrentStep();
    }

    public void Step24() {
        
        levelName = "Step24";
        buttonClickSound.Play();
        special = 3;
        nextPlayerStep = 25;
        iterations = 3;
        intro = 2;
        numberOfCards = new int[]{20, 20, 50};
        if (difficulty == 1)
        {
            numberOfAnimals = new int[] { 4, 5, 4 };
        }
        else
        {
            numberOfAnimals = new int[] { 5, 6, 8 };
        }
        // The move limits are zero-filled for all three iterations.
        restrictions = new int[3];
        specialities = new int[]{2,2,2};
        theme = 2;
        nextLevel = "Dumpster";
        MovePlayerToCurrentStep();
    }

    public void Step25() {
        
        levelName = "Step25";
        buttonClickSound.Play();
        nextPlayerStep = 26;
        theme = 0;
        MovePlayerToCurrentStep();
    }

    public void Step26() {
        
        levelName = "Step26";
        buttonClickSound.Play();
        nextPlayerStep = 27;
        theme = 0;
        MovePlayerToCurrentStep();
    }

    public void Step27() {
        
        levelName = "Step27";
        buttonClickSound.Play();
        nextPlayerStep = 28;
        theme = 0;
        MovePlayerToCurrentStep();
    }

    public void Step28() {
        
        levelName = "Step28";
        buttonClickSound.Play();
        nextPlayerStep = 29;
        theme = 0;
        MovePlayerToCurrentStep();
    }	

    public void Step29() {
        
        levelName = "Step29";
        buttonClickSound.Play();
        special = 2;
        nextPlayerStep = 30;
        // Six iterations, so every per-iteration array in both branches has six entries.
        iterations = 6;
        numberOfCards = new int[]{20,20,20,20,20,20};
        if (difficulty == 1)
        {
            numberOfAnimals = new int[] { 6, 8, 10, 10, 10, 10 };
            restrictions = new int[] { 12, 12, 12, 12, 12, 12 };
        }
        else
        {
            numberOfAnimals = new int[] { 6, 8, 10, 10, 10, 10 };
            restrictions = new int[] { 10, 10, 10, 10, 10, 10 };
        }
        specialities = new int[]{2,2,2,2,2,2};
        intro = 1;
        theme = 5;
        nextLevel = "MovingPackScene";
        MovePlayerToCurrentStep();
    }

    public void Step30() {
        
        levelName = "Step30";
        buttonClickSound.Play();
        nextPlayerStep = 31;
        theme = 0;
        MovePlayerToCurrentStep();
    }

    public void Step31() {
        
        levelName = "Step31";
        buttonClickSound.Play();
        nextPlayerStep = 32;
        theme = 0;
        MovePlayerToCurrentStep();
    }

    public void Step32() {
        
        levelName = "Step32";
        buttonClickSound.Play();
        special = 2;
        nextPlayerStep = 33;
        iterations = 3;
        numberOfCards = new int[]{20, 20, 20};
        if (difficulty == 1)
        {
            numberOfAnimals = new int[] { 4, 8, 10 };
            restrictions = new int[] { 10, 10, 10 };
        }
        else
        {
            numberOfAnimals = new int[] { 8, 10, 10 };
            restrictions = new int[] { 10, 10, 10 };
        }
        
        specialities = new int[]{1,1,1};
        theme = 8;
        nextLevel = "ZMovementScene";
        MovePlayerToCurrentStep();
    }

    public void Step33() {
        
        levelName = "Step33";
        buttonClickSound.Play();
        nextPlayerStep = 34;
        theme = 0;
        MovePlayerToCurrentStep();
    }

    public void Step34() {
        
        levelName = "Step34";
        buttonClickSound.Play();
        buttonClickSound.Play();
        special = 2;
        nextPlayerStep = 35;
        iterations = 3;
        numberOfCards = new int[]{20, 20, 20};
        if (difficulty == 1)
        {
            numberOfAnimals = new int[] { 4, 6, 10 };
            restrictions = new int[] { 9, 9, 9 };
        }
        else
        {
            numberOfAnimals = new int[] { 6, 8, 10 };
            restrictions = new int[] { 9, 9, 9 };
        }
        specialities = new int[]{10,11,12};
        theme = 8;
        nextLevel = "ZooScene";
        MovePlayerToCurrentStep();
    }	

    public void Step35() {
        
        levelName = "Step35";
        buttonClickSound.Play();
        special = 2;
        nextPlayerStep = 36;
        iterations = 3;
        numberOfCards = new int[]{20, 20, 20};
        if (difficulty == 1)
        {
            numberOfAnimals = new int[] { 6, 8, 10 };
            restrictions = new int[] { 8, 10, 10 };
        }
        else
        {
            numberOfAnimals = new int[] { 8, 10, 10 };
            restrictions = new int[] { 7, 9, 9 } ;
        }
        specialities = new int[]{4,4,4};
        theme = 7;
        nextLevel = "Basic20Scene";
        MovePlayerToCurrentStep();
    }

    public void Step36() {
        
        levelName = "Step36";
        buttonClickSound.Play();
        nextPlayerStep = 37;
        theme = 0;
        MovePlayerToCurrentStep();
    }

    public void Step37() {
        
        levelName = "Step37";
        buttonClickSound.Play();
        nextPlayerStep = 38;
        theme = 0;
        MovePlayerToCurrentStep();
    }

    public void Step38() {
        
        levelName = "Step38";
        buttonClickSound.Play();
        special = 2;
        nextPlayerStep = 39;
        iterations = 3;
        intro = 9;
        numberOfCards = new int[]{20, 20, 20};
        if (difficulty == 1)
        {
            numberOfAnimals = new int[] { 6, 6, 8 };
            restrictions = new int[] { 9, 9, 9 };
        }
        else
        {
            numberOfAnimals = new int[] { 8, 8, 10 };
            restrictions = new int[] { 9, 9, 9 };
        }
        specialities = new int[]{7,8,9};
        theme = 7;
        nextLevel = "Shuffling";
        MovePlayerToCurrentStep();
    }

    public void Step39() {
        
        levelName = "Step39";
        buttonClickSound.Play();
        nextPlayerStep = 40;
        theme = 0;
        MovePlayerToCurrentStep();
    }

    public void Step40() {
        
        levelName = "Step40";
        buttonClickSound.Play();
        nextPlayerStep = 41;
        theme = 0;
        // nextPlayerStep 41 makes StartLevel take its final branch, which loads LoadingScene with
        // this scene name saved in the levelName pref.
        nextLevel = "EndScene";
        MovePlayerToCurrentStep();
    }

    private void HideExtraBubble()
    {
        extraBubble.SetActive(false);
    }

    /// <summary>
    /// Stops the map music and hides the canvas, then branches on where the walk ended. Since the
    /// walk ends with playerStep equal to nextPlayerStep, Step8 and Step9 (9), Step19 (20), Step28
    /// (29) and Step37 (38) save progress and push the ad button. Step40 (41) saves the next scene
    /// and loads LoadingScene. Every other step sends a startLevel analytics event with the level
    /// name and booster count, then hands the level fields to GameManager.LoadLevel.
    /// </summary>
    private void StartLevel()
    {
        mapMusic.Stop();
        canvas.SetActive(false);

        if (playerStep == 9)
        {
            PlayerPrefs.SetInt("playerStep", playerStep);
            unityAd.AdButtonPushed();
        } else if (playerStep == 20)
        {
            PlayerPrefs.SetInt("playerStep", playerStep);
            unityAd.AdButtonPushed();
        } else if (playerStep == 29)
        {
            PlayerPrefs.SetInt("playerStep", playerStep);
            unityAd.AdButtonPushed();
        }else if (playerStep == 38)
        {
            PlayerPrefs.SetInt("playerStep", playerStep);
            unityAd.AdButtonPushed();
        }else if (playerStep == 41)
        {
            PlayerPrefs.SetInt("playerStep", playerStep);
            PlayerPrefs.SetString("levelName", nextLevel);
            SceneManager.LoadScene("LoadingScene");
        }
        else
        {
            string eventName = "startLevel";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("level", levelName);
            parameters.Add("boosterAmount", playerBoosters);
            Analytics.CustomEvent(eventName, parameters);

            gameManager.LoadLevel(nextLevel, numberOfCards, numberOfAnimals,  playerStep, iterations, special, restrictions, specialities, theme, intro);
        }
    }

    /// <summary>
    /// Opens a fixed web page in the browser through Application.OpenURL.
    /// </summary>
    public void OpenPrivacyPolicy()
    {
        Application.OpenURL("http://game-site.example/p/privacy-policy.html");
    }

    public void Openwebpage()
    {
        Application.OpenURL("http://game-site.example");
    }

    /// <summary>
    /// Chooses the page from playerStep: below 11 is page 0, 11 to 20 page 1, 21 to 30 page 2, and
    /// above 30 page 3. For example playerStep 15 gives page 1. It then shows only that page, snaps
    /// the camera to the page's spot without a glide, and refreshes the booster count.
    /// </summary>
    private void OpenCorrectMap()
    {
        if (playerStep < 11)
        {
            currentPage = 0;
            map1Lamb.SetActive(true);

            // The first ad hint appears only at exactly 7 opened steps and only once, because
            // adintro1 is saved at once; AdIntro1 follows five seconds later.
            if (stepsOpened == 7 && PlayerPrefs.GetInt("adintro1") == 0)
            {
                adBubble1.SetActive(true);
                Invoke("AdIntro1", 5f);
                PlayerPrefs.SetInt("adintro1", 1);
                gameManager.boosterSound.Play();
            }

            // On page 0 the right arrow stays hidden until 10 steps are opened. If it is unlocked
            // but the arrow intro was never seen, it is hidden and then shown again by ArrowIntro
            // together with its hint.
            if (stepsOpened < 10 && stepRestriction)
            {
                rightButton.SetActive(false);
            } else if (PlayerPrefs.GetInt("arrowIntro") == 0)
            {
                rightButton.SetActive(false);
                ArrowIntro();
            }
            leftButton.SetActive(false);
        }
        else if (playerStep < 21 && playerStep > 10)
        {
            currentPage = 1;
            if (stepsOpened < 21 && stepRestriction)
            {
                rightButton.SetActive(false);
            }
        }
        else if (playerStep < 31 && playerStep > 20)
        {
            currentPage = 2;
            map3Truck.SetActive(true);
            if (stepsOpened < 31 && stepRestriction)
            {
                rightButton.SetActive(false);
            }
        }
        else if (playerStep > 30)
        {
            currentPage = 3;
            rightButton.SetActive(false);
        }
        else {
            Debug.LogError("Out of map, playerStep " + playerStep.ToString());
        }

        foreach (GameObject page in pages)
        {
            page.SetActive(false);
        }

        pages[currentPage].SetActive(true);
        mapCamera.transform.position = pageCameraSpots[currentPage].transform.position;
        playerBoosters = PlayerPrefs.GetInt("playerBoosters");
        playerBoosterText.text = playerBoosters.ToString();
    }

    public void DifficultyButtonPushed()
    {
        return;
    }

    /// <summary>
    /// Requests one leg of the walk per call; FixedUpdate calls again on each arrival while
    /// continueMove is set. Going forward, the target is steps[playerStep] and playerStep rises by
    /// one. Unless theme is 9, step 18 is jumped over. For example from 17 toward 20 the legs
    /// target steps[17] and then steps[19], leaving playerStep at 20. Going backward, the target is
    /// steps[playerStep - 2] with the same skip. When playerStep already equals the target, the
    /// level starts after one second.
    /// </summary>
    public void MovePlayerToCurrentStep() {
        if (!playerMoving)
        {
            playerMoving = true;
        }

        if (playerStep < nextPlayerStep) {
            player.GetComponent<SpriteRenderer>().flipX = true;

            // When more than one step remains, the leg is marked to continue; otherwise the last
            // leg goes to steps[nextPlayerStep - 1] and ends the walk.
            if (playerStep + 1 < nextPlayerStep) {
                if(playerStep == 18 && theme != 9)
                {
                    playerStep = 19;
                }
                playerTarget = steps[playerStep].transform.position;
                playerStep++;
                continueMove = true;
            } else {
                playerTarget = steps[nextPlayerStep - 1].transform.position;
                playerStep++;
                continueMove = false;
            }
            player.GetComponent<Animator>().SetBool("walk", true);
            movePlayer = true;

        } else if (playerStep > nextPlayerStep) {
            player.GetComponent<SpriteRenderer>().flipX = false;

            // The backward skip lowers playerStep by one first, so the target jumps from steps[19]
            // to steps[17] and passes over step 18.
            if (playerStep - 1 > nextPlayerStep) {
                if (playerStep - 2 == 18 && theme != 9)
                {
                    playerStep = playerStep - 1;
                }
                playerTarget = steps[playerStep-2].transform.position;
                playerStep--;
                continueMove = true;
            } else {
                playerTarget = steps[nextPlayerStep - 1].transform.position;
                playerStep--;
                continueMove = false;
            }
            player.GetComponent<Animator>().SetBool("walk", true);
            movePlayer = true;

        } else {
            movePlayer = false;
            Invoke("StartLevel", 1);
        }
    }

    /// <summary>
    /// Undoes StartLevel's canvas hide and restarts the map music when the pref allows it.
    /// </summary>
    public void ActivateCanvas()
    {
        PlayMapMusic();
        canvas.SetActive(true);
    }

    /// <summary>
    /// Opens or closes the config window. Opening locks every button, hides the map decorations and
    /// sets paused, which halts the player walk. Closing animates the window shut, unlocks the
    /// buttons and shows only the decoration that belongs on the current page: the lamb on page 0
    /// and the truck on page 2.
    /// </summary>
    public void ToggleConfig()
    {

        if (paused)
        {
            configWindow.GetComponent<Animator>().SetBool("Open", false);
            EnableAllButtons();
            player.SetActive(true);
            paused = false;
            if (currentPage == 2)
            {
                map3Truck.SetActive(true);
            }
            if (currentPage == 0)
            {
                map1Lamb.SetActive(true);
            }
            rightButton.GetComponent<Button>().interactable = true;
            leftButton.GetComponent<Button>().interactable = true;
            buttonClickSound.Play();
        } else
        {
            configWindow.SetActive(true);
            configWindow.GetComponent<Animator>().SetBool("Open", true);
            DisableAllButtons();
            paused = true;
            map3Truck.SetActive(false);
            map1Lamb.SetActive(false);
            buttonClickSound.Play();
        }
    }
}

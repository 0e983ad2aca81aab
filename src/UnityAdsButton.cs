/*
 * Runs the map's rewarded-ad chest buttons and the timed ad break. Start and Update track internet
 * and Unity Ads readiness, and AdToggle switches each unlocked button between its available, error
 * and loading looks. A button press (AdButtonPushed) or a timed break (ShowAdVideo) shows an ad,
 * and HandleShowResult passes the outcome to CloseAd. CloseAd saves the outcome under "adSuccess",
 * grants a booster on completion, logs analytics and opens the treasure box.
 * TreasureBoxController.Begin then reads that key and later calls BackToMap to return to the map.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UnityAdsButton : MonoBehaviour
{
    public string zoneId;
    public Button[] adButtons;

    public int step;

    private ShowOptions options;

    private int stepsOpened;
    private int playerStep;


    public ParticleSystem[] treasureBoxGlows;

    public int[] adSteps;
    /// <summary>
    /// Per-button unlock flags, indexed like adSteps; AdToggle touches only entries equal to 1.
    /// Open and OpenStep write these flags, but Close does not reset them.
    /// </summary>
    public int[] enabled;

    public GameObject[] movieIcons;
    public GameObject[] errorIcons;
    public GameObject[] loadingIcons;

    /// <summary>
    /// Set when an ad became ready and the buttons were switched on. It is cleared when the ad is
    /// not ready, when there is no internet, or when BackToMap runs, so the next ready frame
    /// reapplies the available look.
    /// </summary>
    public bool ready;
    bool intro2;

    public GameObject mapCamera;
    public GameObject treasureBox;
    public TerrainMapController terrainMapController;
    public TreasureBoxController treasureBoxController;

    private int playerBoosters;

    public Text boosterAmountText;

    public TerrainMapController terrainMapScript;

    public GameObject adBreakBubble;

    /// <summary>
    /// True from the start of a timed break until its result or fallback bubble is handled. It
    /// stops Update from starting a second break and tells CloseAd whether the ad was user-started.
    /// </summary>
    private bool showingTimedAd;


    private bool userStarted;

    /// <summary>
    /// Number of frames to wait between initialization retries in Update; 1000 frames is roughly 17
    /// s at 60 frames per second.
    /// </summary>
    private int initializeCounter = 1000;


    /// <summary>
    /// Marks a button as unlocked. The index a must be below the length of enabled.
    /// </summary>
    void Open(int a)
    {
        enabled[a] = 1;
    }

    /// <summary>
    /// Only hides the movie icon; the unlock flag keeps its value, so AdToggle can show the icon
    /// again if the flag is 1.
    /// </summary>
    void Close(int a)
    {
        movieIcons[a].SetActive(false);
    }

    /// <summary>
    /// Returns from the treasure box to the map. It is called by TreasureBoxController at the end
    /// of its sequence and by AdButtonPushed when no ad can play. Music is set back to 0 only when
    /// the saved mapMusic value is 0. Clearing ready lets the next Update reapply the button state.
    /// </summary>
    public void BackToMap()
    {
        if (PlayerPrefs.GetInt("mapMusic") == 0)
            terrainMapController.music = 0;

        treasureBox.SetActive(false);
        mapCamera.SetActive(true);
        terrainMapController.ActivateCanvas();
        ready = false;
    }

    /// <summary>
    /// Swaps the map camera for the treasure box and starts its timed sequence. It must run after
    /// adSuccess is saved, because Begin reads that key.
    /// </summary>
    void StartTrunk ()
    {
        mapCamera.SetActive(false);
        treasureBox.SetActive(true);
        treasureBoxController.Begin();
    }

    void InitializeUnityAds()
    {
        Advertisement.Initialize ("YOUR_GAME_ID");
    }

    /// <summary>
    /// The AdToggle calls here run before the unlock flags are applied below. The final loop then
    /// disables the button, chest and glow at every index below adSteps.Length, so nothing can be
    /// used until Update sees a ready ad.
    /// </summary>
    void Start ()
    {
        if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
        {
            InitializeUnityAds();

        }

            // The result callback sends every Show outcome to HandleShowResult.
            options = new ShowOptions();
        options.resultCallback = HandleShowResult;

        if (PlayerPrefs.GetInt("adintro2") == 0)
            intro2 = false;
        else
            intro2 = true;

            if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
        {
            Debug.Log("INTERNET OK");

            AdToggle(false, false, true);
        }
        else
        {
            Debug.Log("NO INTERNET");

            AdToggle(false, true, false);
        }

        // An empty zone id is turned into null before it is passed to the Advertisement calls;
        // Update repeats this each frame.
        if (string.IsNullOrEmpty(zoneId))
            zoneId = null;


        // Saved stepsOpened thresholds unlock the buttons: above 35 unlocks four, above 24 three,
        // above 17 two and above 6 one. At 6 or below, the flags keep their current values. For
        // example, 20 opens 0 and 1 and hides the icons of 2 and 3.
        if (PlayerPrefs.GetInt("stepsOpened") > 35)
        {
            Open(0);
            Open(1);
            Open(2);
            Open(3);
        }

        else if (PlayerPrefs.GetInt("stepsOpened") > 24)
        {
            Open(0);
            Open(1);
            Open(2);
            Close(3);
        }

        else if (PlayerPrefs.GetInt("stepsOpened") > 17)
        {
            Open(0);
            Open(1);
            Close(2);
            Close(3);
        }

        else if (PlayerPrefs.GetInt("stepsOpened") > 6)
        {
            Open(0);
            Close(1);
            Close(2);
            Close(3);
        }

        // The loop is bounded by adSteps.Length, so adButtons and treasureBoxGlows must be at
        // least that long.
        for (int a = 0; a < adSteps.Length; a++)
        {
            adButtons[a].GetComponent<Button>().enabled = false;
            adButtons[a].GetComponent<SpinnerControl>().ToggleChest(false);
            treasureBoxGlows[a].gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Re-evaluates ad availability every frame. Only the change to ready applies the available
    /// look and can start a timed break, while the not-ready and offline states reapply the loading
    /// or error look every frame.
    /// </summary>
    void Update()
    {

        if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
        {
            Debug.Log("INTERNET OK");

            if (Advertisement.isInitialized)
            {
                Debug.Log("Unity ADs Initialized");

                if (Advertisement.IsReady (zoneId) == true)
                {
                    if (ready == false)
                    {
                        ready = true;



                        AdToggle(true, false, false);


                        // Records, both in memory and under the adintro2 key, that an ad has been
                        // ready at least once.
                        if (intro2 == false)
                        {
                            if (PlayerPrefs.GetInt("adintro2") == 0)
                                PlayerPrefs.SetInt("adintro2", 1);
                            intro2 = true;
                        }

                        //TIMED ADS
                        if (PlayerPrefs.GetInt("gameCounter") > 2 && showingTimedAd == false)
                        {
                            // This break starts when gameCounter is above 2 and no break is
                            // running, checked only on the frame ready turns true. It sets music
                            // to 1, stops mapMusic if it is playing, hides the map canvas and
                            // buttons, and shows the ad 3 s after the bubble appears.
                            showingTimedAd = true;
                            adBreakBubble.SetActive(true);
                            if (terrainMapController.music == 0)
                            {
                                terrainMapController.music = 1;
                                if (terrainMapController.mapMusic.isPlaying)
                                    terrainMapController.mapMusic.Stop();
                            }


                            terrainMapController.canvas.SetActive(false);
                            terrainMapController.DisableAllButtons();
                            Invoke("ShowAdVideo", 3f);
                        }
                    }
                }
                else
                {
                    AdToggle(false, false, true);
                    ready = false;
                }
            }

            else
            {
                // While online but not yet initialized, InitializeUnityAds is retried once every
                // 1000 frames.
                if (initializeCounter <= 0)
                {
                    Debug.Log("Trying to initialize Unity ADs.");
                    InitializeUnityAds();
                    initializeCounter = 1000;
                }
                else if (initializeCounter > 0)
                    initializeCounter--;    
            }
        }
        else
        {
            Debug.Log("NO INTERNET");

            AdToggle(false, true, false);
            ready = false;
        }

        if (string.IsNullOrEmpty(zoneId))
            zoneId = null;

    }

    /// <summary>
    /// Applies one of three looks to each unlocked button below adSteps.Length. The avail look
    /// enables the button, the chest spin, the movie icon and the glow, while error and load only
    /// show their own icon. The callers here pass exactly one flag as true, so the other icons are
    /// hidden.
    /// </summary>
    void AdToggle (bool avail, bool error, bool load)
    {

        for (int a = 0; a < adSteps.Length; a++)
        {
            if (enabled [a] == 1)
            {
                adButtons[a].GetComponent<Button>().enabled = avail;
                adButtons[a].GetComponent<SpinnerControl>().ToggleChest(avail);
           
                errorIcons[a].SetActive(error);
                movieIcons[a].SetActive(avail);
                loadingIcons[a].SetActive(load);
                treasureBoxGlows[a].gameObject.SetActive(avail);
            }
         }


    }

    /// <summary>
    /// Saves the current stepsOpened and playerStep for CloseAd, which runs after the ad. If the ad
    /// is not ready or there is no internet, it shows the error look, clears adintro2, calls
    /// terrainMapScript.AdIntro1 and returns to the map.
    /// </summary>
    public void AdButtonPushed()
    {
        stepsOpened = PlayerPrefs.GetInt("stepsOpened");
        playerStep = PlayerPrefs.GetInt("playerStep");


        if (Advertisement.IsReady(zoneId) == true && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
        {
            if (Advertisement.IsReady(zoneId) == true)
            {
                if (PlayerPrefs.GetInt("adintro1") == 0)
                    PlayerPrefs.SetInt("adintro1", 1);

                Advertisement.Show(zoneId, options);
            }
            else
            {
                AdToggle(false, false, true);
            }
        }
        else
        {
            AdToggle(false, true, false);
            PlayerPrefs.SetInt("adintro2", 0);
            terrainMapScript.AdIntro1();
            ready = false;
            BackToMap();
        }
    }

    /// <summary>
    /// Invoked 3 s after a timed break starts, so readiness and internet are checked again. If the
    /// ad cannot be shown, adBubble2 appears for 5 s and HideAdBubble2 then restores the map.
    /// </summary>
    void ShowAdVideo()
    {
        adBreakBubble.SetActive(false);

        if (Advertisement.IsReady(zoneId) == true && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
            Advertisement.Show(zoneId, options);
        else
        {
            terrainMapController.adBubble2.SetActive(true);
            Invoke("HideAdBubble2", 5f);
        }
        
    }


    /// <summary>
    /// Ends a timed break that could not play. It clears showingTimedAd so Update may start
    /// another, and restores the music, canvas and buttons. gameCounter is not reset, so a new
    /// break can start on the next change to ready.
    /// </summary>
    void HideAdBubble2()
    {
        terrainMapController.adBubble2.SetActive(false);
        showingTimedAd = false;
        if (PlayerPrefs.GetInt("mapMusic") == 0)
            terrainMapController.music = 0;
        terrainMapController.ActivateCanvas();
        terrainMapController.EnableAllButtons();

    }


    /// <summary>
    /// Replaces the first four unlock flags at once, so enabled needs at least four entries. The
    /// new flags take effect at the next AdToggle call.
    /// </summary>
    public void OpenStep (int a, int b, int c, int d)
    {


        enabled[0] = a;
        enabled[1] = b;
        enabled[2] = c;
        enabled[3] = d;

    }

    /// <summary>
    /// Every path saves the outcome code in adSuccess, may raise stepsOpened, and then starts the
    /// treasure box, which reads that code.
    /// </summary>
    void CloseAd(int success)
    {
        if (success == 1)
        {
            PlayerPrefs.SetInt("adSuccess", 1);
            // A finished ad adds one booster (a saved 4 becomes 5), which is written back and
            // shown in boosterAmountText. adsWatched is counted up the same way.
            playerBoosters = PlayerPrefs.GetInt("playerBoosters");
            playerBoosters++;
            PlayerPrefs.SetInt("playerBoosters", playerBoosters);
            boosterAmountText.text = playerBoosters.ToString();

            int ads = PlayerPrefs.GetInt("adsWatched");
            ads++;
            PlayerPrefs.SetInt("adsWatched", ads);


            // The analytics value userStarted is "no" for a timed break and "yes" for a button
            // press. A finished timed break also resets gameCounter and restores the map.
            if (showingTimedAd)
            {
                string eventName = "watchAd";
                var parameters = new Dictionary<string, object>();
                parameters.Add("level", "map");
                parameters.Add("boosterAmount", playerBoosters);
                parameters.Add("userStarted", "no");
                Analytics.CustomEvent(eventName, parameters);
                PlayerPrefs.SetInt("gameCounter", 0);
                showingTimedAd = false;
                terrainMapController.canvas.SetActive(true);
                terrainMapController.EnableAllButtons();
            }

            else
            {
                string eventName = "watchAd";
                var parameters = new Dictionary<string, object>();
                parameters.Add("level", "map");
                parameters.Add("boosterAmount", playerBoosters);
                parameters.Add("userStarted", "yes");
                Analytics.CustomEvent(eventName, parameters);
            }
            
            
        }
        else if (success == 2)
        {
            PlayerPrefs.SetInt("adSuccess", 2);
            // A skipped timed break restores the map but leaves gameCounter unchanged.
            if (showingTimedAd)
            {
                showingTimedAd = false;
                terrainMapController.canvas.SetActive(true);
                terrainMapController.EnableAllButtons();
            }
        }


        if (success == 0)
        {
            PlayerPrefs.SetInt("adSuccess", 0);
            if (showingTimedAd)
            {
                // A failed timed break resets gameCounter, as a finished one does.
                PlayerPrefs.SetInt("gameCounter", 0);
                showingTimedAd = false;
                terrainMapController.canvas.SetActive(true);
                terrainMapController.EnableAllButtons();
            }
        }

        // Uses the values AdButtonPushed last read, and both stay 0 until a button is pressed. A
        // timed break before any press therefore changes nothing here. For example, playerStep 12
        // over stepsOpened 10 saves 12.
        if (playerStep > stepsOpened)
        {
            stepsOpened = playerStep;
            PlayerPrefs.SetInt("stepsOpened", stepsOpened);
        }

        StartTrunk();
    }

    /// <summary>
    /// Converts the Show outcome into the codes that CloseAd stores and TreasureBoxController.Begin
    /// later reads.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video completed. User rewarded.");
                CloseAd(1);
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                CloseAd(2);
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                CloseAd(0);
                break;
        }
    }
}

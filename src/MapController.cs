/*
 * Runs the world map: a step button handler stores a level's settings in fields (scene name, round
 * count, per-round card, animal, restriction and speciality values, theme, special and intro) and
 * walks the player marker one step at a time toward the chosen step. MovingInMap, fired every 0.02
 * s, moves the marker. When the marker reaches the destination, MovingInMap starts the level
 * through gameManager.LoadLevel, shows a story image, opens a rewarded ad or loads a story scene.
 * Before a story scene loads, a PlayerPrefs NextScene code is stored; when Start finds one of
 * those codes it configures the matching level and launches it at once instead of setting up the
 * map. Arrow buttons page through map pages, each covering a range of steps.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MapController : MonoBehaviour
{
    /// <summary>
    /// Map UI root; Start activates it only on a normal map entry, and StartLevel hides it.
    /// </summary>
    public GameObject canvas;
    /// <summary>
    /// Destination step index chosen by the handlers; walking ends when playerStep reaches it.
    /// </summary>
    public int nextPlayerStep=0;
    /// <summary>
    /// Index into steps of the marker's step, restored from PlayerPrefs by OpenSteps. It changes at
    /// the start of each leg, so during a walk it already names the step being walked to.
    /// </summary>
    public int playerStep;
    public GameObject player;
    /// <summary>
    /// Step markers indexed by step number; their order is the walking path, and OpenSteps tints
    /// their Image components.
    /// </summary>
    public GameObject[] steps;
    /// <summary>
    /// Gate for MovingInMap: only while this is true does the marker move and arrival get checked.
    /// </summary>
    public bool movePlayer;
    private Vector2 target;
    /// <summary>
    /// Distance moved per MovingInMap tick, computed once in Start.
    /// </summary>
    private float step;
    public GameManager gameManager;
    /// <summary>
    /// Per-round values: entry i applies to round i, so handlers give these arrays iterations
    /// entries, e.g. Step3 sets three rounds of 10, 20 and 20 cards.
    /// </summary>
    private int[] numberOfCards;
    private int[] numberOfAnimals;
    /// <summary>
    /// Both start as six zeros; a handler that does not assign restrictions or specialities leaves
    /// the previous selection's values, and those still go to LoadLevel.
    /// </summary>
    private int[] restrictions = new int[6];
    private int[] specialities = new int[6];
    /// <summary>
    /// Where a handler sets it, theme equals the map page index plus one, e.g. 2 for steps 11 to
    /// 20.
    /// </summary>
    private int theme;
    private int iterations;
    /// <summary>
    /// Scene name passed to LoadLevel.
    /// </summary>
    private string nextLevel;
    public float speed;
    /// <summary>
    /// When set, arrival at the destination calls StartLevel; HideStory also checks it after a
    /// story image.
    /// </summary>
    private bool readyToStartLevel;
    /// <summary>
    /// When set and no level start is pending, arrival calls ShowStory; no shown code clears it.
    /// </summary>
    private bool readyToShowStory;
    public Image storyImage;
    /// <summary>
    /// Saved count read by OpenSteps to decide how many step markers to tint.
    /// </summary>
    private int stepsOpened;
    private int special;
    /// <summary>
    /// Only indices 1, 2, 5 and 8 are read, for steps 3, 12, 17 and 27.
    /// </summary>
    public Sprite[] storySprites;
    public GameObject rightButton;
    public GameObject leftButton;
    public GameObject[] pages;
    /// <summary>
    /// Index into pages of the visible map page, kept between 0 and pages.Length - 1 by the arrow
    /// handlers.
    /// </summary>
    private int currentPage;
    /// <summary>
    /// Rewarded-ad buttons opened by ShowStory on arrival at steps 7, 19, 28 and 37 respectively.
    /// </summary>
    public UnityAdsRewardedButton unityAds1;
    public UnityAdsRewardedButton unityAds2;
    public UnityAdsRewardedButton unityAds3;
    public UnityAdsRewardedButton unityAds4;
    /// <summary>
    /// Set to 100 on each move and decremented per tick, but nothing reads it.
    /// </summary>
    private int moveCounter;
    /// <summary>
    /// Sent to LoadLevel; steps 23, 24 and 27 set it to 1 or 2, and it keeps that value for later
    /// selections since nothing here resets it.
    /// </summary>
    private int intro;
    /// <summary>
    /// True while the current leg ends on an intermediate step, so arrival must start the next leg
    /// instead of acting on the step.
    /// </summary>
    private bool continueMove;
    public AudioSource mapMusic;
    public AudioSource buttonClickSound;

    /// <summary>
    /// The bounds check keeps currentPage valid; LeftButtonPushed does the same at index 0.
    /// </summary>
    public void RightButtonPushed()
    {
        if (currentPage + 1 < pages.Length)
        {
            SwitchPageUp();
        }
    }

    public void LeftButtonPushed()
    {
        if (currentPage > 0)
        {
            SwitchPageDown();
        }
    }

    /// <summary>
    /// Stops any walk, shows the next page and puts the marker on that page's first step (11, 21 or
    /// 31) without touching nextPlayerStep. The left arrow is re-enabled and, on the last page, the
    /// right one disabled.
    /// </summary>
    private void SwitchPageUp()
    {
        movePlayer = false;
        player.GetComponent<SpriteRenderer>().flipX = true;
        player.GetComponent<Animator>().SetBool("walk", false);
        pages[currentPage].gameObject.SetActive(false);
        currentPage++;
        pages[currentPage].gameObject.SetActive(true);
        if (!leftButton.GetComponent<Button>().interactable)
        {
            leftButton.GetComponent<Button>().interactable = true;
        }
        if (currentPage + 1 == pages.Length)
        {
            rightButton.GetComponent<Button>().interactable = false;
        }
        if (currentPage == 1)
        {
            player.transform.position = steps[11].transform.position;
            playerStep = 11;
        }
        else if (currentPage == 2)
        {
            player.transform.position = steps[21].transform.position;
            playerStep = 21;
        }
        else if (currentPage == 3)
        {
            player.transform.position = steps[31].transform.position;
            playerStep = 31;
        }
    }

    /// <summary>
    /// Mirror of SwitchPageUp: the marker lands on the last step of the page below (10, 20 or 30),
    /// and reaching page 0 disables the left arrow.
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
            leftButton.GetComponent<Button>().interactable = false;
        }
        if (!rightButton.GetComponent<Button>().interactable)
        {
            rightButton.GetComponent<Button>().interactable = true;
        }
        if (currentPage == 0)
        {
            player.transform.position = steps[10].transform.position;
            playerStep = 10;
        }
        else if (currentPage == 1)
        {
            player.transform.position = steps[20].transform.position;
            playerStep = 20;
        }
        else if (currentPage == 2)
        {
            player.transform.position = steps[30].transform.position;
            playerStep = 30;
        }
    }

    /// <summary>
    /// The LoadStep helpers hold the settings of levels reached through a story scene, so the
    /// button handler and Start, given the matching NextScene code, configure the same level; this
    /// one pairs with code 9.
    /// </summary>
    private void LoadStep9()
    {
        special = 2;
        nextPlayerStep = 9;
        iterations = 3;
        numberOfCards = new int[] { 20, 20, 20 };
        numberOfAnimals = new int[] { 2, 4, 8 };
        restrictions = new int[] { 30, 30, 30 };
        specialities = new int[] { 4, 4, 5 };
        theme = 1;
        nextLevel = "Shuffling";
    }

    /// <summary>
    /// Paired with NextScene code 8, which the step-38 branch of ShowStory stores.
    /// </summary>
    private void LoadStep38()
    {
        special = 2;
        nextPlayerStep = 38;
        iterations = 3;
        numberOfCards = new int[] { 20, 20, 20 };
        numberOfAnimals = new int[] { 2, 4, 8 };
        restrictions = new int[] { 30, 30, 30 };
        specialities = new int[] { 7, 8, 9 };
        theme = 4;
        nextLevel = "Shuffling";
    }

    /// <summary>
    /// Sets only the destination and scene name; arrival goes to ShowStory, whose step-40 branch
    /// loads the end scene.
    /// </summary>
    private void LoadStep40()
    {
        nextPlayerStep = 40;
        nextLevel = "MapScene";
    }

    /// <summary>
    /// Paired with code 10; restrictions and specialities are not assigned, so LoadLevel receives
    /// whatever they already hold.
    /// </summary>
    private void LoadStep15()
    {
        special = 0;
        nextPlayerStep = 15;
        iterations = 3;
        numberOfCards = new int[] { 20, 20, 50 };
        numberOfAnimals = new int[] { 2, 4, 6 };
        theme = 2;
        readyToShowStory = true;
        nextLevel = "Sliding";
    }

    /// <summary>
    /// Paired with code 13; also sets intro to 1 for LoadLevel.
    /// </summary>
    private void LoadStep23()
    {
        buttonClickSound.Play();
        intro = 1;
        special = 2;
        nextPlayerStep = 23;
        iterations = 3;
        numberOfCards = new int[] { 20, 20, 20 };
        numberOfAnimals = new int[] { 4, 6, 10 };
        restrictions = new int[] { 20, 25, 30 };
        specialities = new int[] { 1, 2, 3 };
        theme = 3;
        readyToShowStory = true;
        nextLevel = "Shuffling";
    }

    // Start is called before the first frame update
    void Start()
    {
        // Each code is the one ShowStory stores before leaving for a story scene: 8 for step 38, 9
        // for 9, 10 for 15, 11 for 0, 13 for 23, 14 for 5 and 15 for 24. The code is reset to 0
        // first, then the matching helper fills the fields and the level launches without the map
        // setup in the final branch.
        if (PlayerPrefs.GetInt("NextScene") == 8)
        {
            PlayerPrefs.SetInt("NextScene", 0);
            LoadStep38();
            playerStep = nextPlayerStep;
            // playerStep is set to the destination so LoadLevel receives the same step it would
            // after walking there.
            gameManager.LoadLevel(nextLevel, numberOfCards, numberOfAnimals, playerStep,
           iterations, special, restrictions, specialities, theme, intro);
        }
        else if (PlayerPrefs.GetInt("NextScene") == 9)
        {
            PlayerPrefs.SetInt("NextScene", 0);
            LoadStep9();
            playerStep = nextPlayerStep;
            gameManager.LoadLevel(nextLevel, numberOfCards, numberOfAnimals, playerStep,
           iterations, special, restrictions, specialities, theme, intro);
        }
        else if (PlayerPrefs.GetInt("NextScene") == 10)
        {
            PlayerPrefs.SetInt("NextScene", 0);
            LoadStep15();
            playerStep = nextPlayerStep;
            gameManager.LoadLevel(nextLevel, numberOfCards, numberOfAnimals, playerStep,
           iterations, special, restrictions, specialities, theme, intro);
        }
        else if (PlayerPrefs.GetInt("NextScene") == 11)
        {
            PlayerPrefs.SetInt("NextScene", 0);
            LoadStep0();
            playerStep = nextPlayerStep;
            gameManager.LoadLevel(nextLevel, numberOfCards, numberOfAnimals, playerStep,
           iterations, special, restrictions, specialities, theme, intro);
        }
        else if (PlayerPrefs.GetInt("NextScene") == 13)
        {
            PlayerPrefs.SetInt("NextScene", 0);
            LoadStep23();
            playerStep = nextPlayerStep;
            gameManager.LoadLevel(nextLevel, numberOfCards, numberOfAnimals, playerStep,
           iterations, special, restrictions, specialities, theme, intro);
        }
        else if (PlayerPrefs.GetInt("NextScene") == 14)
        {
            PlayerPrefs.SetInt("NextScene", 0);
            LoadStep5();
            playerStep = nextPlayerStep;
            gameManager.LoadLevel(nextLevel, numberOfCards, numberOfAnimals, playerStep,
           iterations, special, restrictions, specialities, theme, intro);
        }
        else if (PlayerPrefs.GetInt("NextScene") == 15)
        {
            PlayerPrefs.SetInt("NextScene", 0);
            LoadStep24();
            playerStep = nextPlayerStep;
            gameManager.LoadLevel(nextLevel, numberOfCards, numberOfAnimals, playerStep,
           iterations, special, restrictions, specialities, theme, intro);
        }
        else
        {
            // Normal entry: restore progress, pick the page and start the timers.
            canvas.SetActive(true);
            OpenSteps();

            // Uses the frame delta at Start, so the per-tick distance stays fixed while
            // MovingInMap runs every 0.02 s; later changes to speed have no effect.
            step = speed * Time.deltaTime;
            readyToStartLevel = false;
            OpenCorrectMap();
            // Music waits 3 s; movement ticks start after 0.01 s and repeat every 0.02 s.
            Invoke("PlayMapMusic", 3.0f);
            InvokeRepeating("MovingInMap", 0.01f, 0.02f);
        }
    }

    void PlayMapMusic()
    {
        mapMusic.Play();
    }
    /// <summary>
    /// Restores saved progress; PlayerPrefs returns 0 for missing keys, so a first run places the
    /// player on step 0 with nothing tinted.
    /// </summary>
    void OpenSteps()
    {
        playerStep = PlayerPrefs.GetInt("playerStep");
        stepsOpened = PlayerPrefs.GetInt("stepsOpened");
        Debug.Log("Player step " + playerStep);
        Debug.Log(stepsOpened + " steps open");

        if (stepsOpened > 0)
        {
            // Tints markers 0 through stepsOpened inclusive, e.g. stepsOpened 3 colours markers 0,
            // 1, 2 and 3.
            for (int i = 0; i < stepsOpened + 1; i++)
            {
                steps[i].gameObject.GetComponent<Image>().color = Color.green;
            }
        }
    }

    /// <summary>
    /// Timer callback: each tick moves the marker at most step units toward target and, once within
    /// 0.1 units, ends the leg and decides what follows.
    /// </summary>
    void MovingInMap()
    {
        if (movePlayer)
        {
            player.transform.position = Vector2.MoveTowards(player.transform.position, target, step);
            moveCounter--;
            Debug.Log(Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), target).ToString());

            if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), target) < 0.1f)
            {
                movePlayer = false;
                player.GetComponent<Animator>().SetBool("walk", false);
                // continueMove is checked first so passing through an intermediate step never
                // starts a level or story; a pending level start outranks a pending story, and
                // with neither the marker just waits.
                if (continueMove)
                {
                    MovePlayerToCurrentStep();
                }
                else if (readyToStartLevel)
                {
                    Debug.Log("Starting level ...");
                    StartLevel();
                }
                else if (readyToShowStory)
                {
                    ShowStory();
                }
                else
                {
                    Debug.Log("Waiting in the spot...");
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Paired with code 11; one round of 4 cards and 2 animals.
    /// </summary>
    private void LoadStep0()
    {
        special = 0;
        nextPlayerStep = 0;
        iterations = 1;
        numberOfCards = new int[] { 4 };
        numberOfAnimals = new int[] { 2 };

        theme = 1;
        readyToShowStory = true;
        nextLevel = "Basic20Scene";
    }

    /// <summary>
    /// Paired with code 14; two rounds, so the per-round arrays have two entries.
    /// </summary>
    private void LoadStep5()
    {
        special = 0;
        nextPlayerStep = 5;
        iterations = 2;
        numberOfCards = new int[] { 6, 12 };
        numberOfAnimals = new int[] { 3, 6 };

        theme = 1;
        readyToShowStory = true;
        nextLevel = "PickCard";
    }
    /// <summary>
    /// Paired with code 15; intro 2 matches the intro value that the step-24 branch of ShowStory
    /// stores.
    /// </summary>
    private void LoadStep24()
    {
        special = 0;
        nextPlayerStep = 24;
        iterations = 3;
        intro = 2;
        numberOfCards = new int[] { 20, 20, 50 };
        numberOfAnimals = new int[] { 2, 4, 6 };

        theme = 3;
        readyToShowStory = true;
        nextLevel = "Sliding";
    }

    /// <summary>
    /// Button handlers, one per step: each plays the click, fills the level fields it needs, sets
    /// the arrival flags and starts the walk; fields a handler leaves out keep the last selection's
    /// values.
    /// </summary>
    public void Step0()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        LoadStep0();
        readyToShowStory = true;
        MovePlayerToCurrentStep();
    }

    /// <summary>
    /// Sets readyToStartLevel, so arrival goes straight to StartLevel with no story, even if
    /// readyToShowStory is still set from an earlier selection.
    /// </summary>
    public void Step1()
    {
        buttonClickSound.Play();
        special = 2;
        nextPlayerStep = 1;
        iterations = 3;
        numberOfCards = new int[] { 6, 12, 20 };
        numberOfAnimals = new int[] { 3, 4, 4 };
        restrictions = new int[] { 5, 10, 19 };
        theme = 1;
        readyToStartLevel = true;
        nextLevel = "Basic20Scene";
        MovePlayerToCurrentStep();
    }

    /// <summary>
    /// Only moves the marker; ShowStory has no branch for step 2, so arrival does nothing more, as
    /// with the other handlers that set only the destination and theme.
    /// </summary>
    public void Step2()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 2;
        MovePlayerToCurrentStep();
    }

    /// <summary>
    /// On arrival ShowStory shows storySprites[1] for 3 s, then HideStory starts this three-round
    /// MovingPackScene level.
    /// </summary>
    public void Step3()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        special = 2;
        nextPlayerStep = 3;
        iterations = 3;
        numberOfCards = new int[] { 10, 20, 20 };
        numberOfAnimals = new int[] { 2, 2, 4 };
        restrictions = new int[] { 10, 20, 25 };
        specialities = new int[] { 1, 1, 1 };
        theme = 1;
        readyToShowStory = true;
        nextLevel = "MovingPackScene";
        MovePlayerToCurrentStep();
    }

    public void Step4()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 4;
        theme = 1;
        MovePlayerToCurrentStep();
    }

    public void Step5()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        LoadStep5();
        readyToShowStory = true;
        MovePlayerToCurrentStep();
    }

    public void Step6()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 6;
        theme = 1;
        MovePlayerToCurrentStep();
    }

    /// <summary>
    /// Configures no level; on arrival ShowStory opens the first rewarded ad button.
    /// </summary>
    public void Step7()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        //Ads
        special = 0;
        nextPlayerStep = 7;
        readyToShowStory = true;
        MovePlayerToCurrentStep();
    }

    public void Step8()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 8;
        theme = 1;
        MovePlayerToCurrentStep();
    }

    public void Step9()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        LoadStep9();
        readyToShowStory = true;
        MovePlayerToCurrentStep();
    }

    public void Step10()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 10;
        theme = 1;
        MovePlayerToCurrentStep();
    }

    public void Step11()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 11;
        theme = 2;
        MovePlayerToCurrentStep();
    }

    public void Step12()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        special = 0;
        nextPlayerStep = 12;
        iterations = 3;
        numberOfCards = new int[] { 6, 12, 20 };
        numberOfAnimals = new int[] { 4, 8, 10 };
        theme = 2;
        readyToShowStory = true;
        nextLevel = "PickCard";
        MovePlayerToCurrentStep();
    }

    public void Step13()
    {
        buttonClickSound.Play();
        special = 1;
        nextPlayerStep = 13;
        iterations = 3;
        numberOfCards = new int[] { 12, 20, 20 };
        numberOfAnimals = new int[] { 3, 4, 4 };
        restrictions = new int[] { 15, 30, 30 };
        theme = 2;
        readyToStartLevel = true;
        nextLevel = "Basic20Scene";
        MovePlayerToCurrentStep();
    }

    public void Step14()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 14;
        theme = 2;
        MovePlayerToCurrentStep();
    }

    public void Step15()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        LoadStep15();
        readyToShowStory = true;
        MovePlayerToCurrentStep();
    }

    public void Step16()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 16;
        theme = 2;
        MovePlayerToCurrentStep();
    }

    public void Step17()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        special = 1;
        nextPlayerStep = 17;
        iterations = 3;
        numberOfCards = new int[] { 20, 20, 50 };
        numberOfAnimals = new int[] { 2, 4, 6 };
        restrictions = new int[] { 20, 20, 40 };
        theme = 2;
        readyToShowStory = true;
        nextLevel = "Dropping";
        MovePlayerToCurrentStep();
    }

    public void Step18()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 18;
        theme = 2;
        MovePlayerToCurrentStep();
    }

    public void Step19()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 19;
        readyToShowStory = true;
        MovePlayerToCurrentStep();
    }

    public void Step20()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 20;
        theme = 2;
        MovePlayerToCurrentStep();
    }

    public void Step21()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 21;
        theme = 3;
        MovePlayerToCurrentStep();
    }

    public void Step22()
    {
        buttonClickSound.Play();
        special = 2;
        nextPlayerStep = 22;
        iterations = 3;
        numberOfCards = new int[] { 20, 20, 20 };
        numberOfAnimals = new int[] { 4, 6, 10 };
        restrictions = new int[] { 15, 15, 25 };
        theme = 3;
        readyToStartLevel = true;
        nextLevel = "Basic20Scene";
        MovePlayerToCurrentStep();
    }

    public void Step23()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        LoadStep23();
        readyToShowStory = true;
        MovePlayerToCurrentStep();
    }

    public void Step24()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        LoadStep24();
        readyToShowStory = true;
        MovePlayerToCurrentStep();
    }

    public void Step25()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 25;
        theme = 3;
        MovePlayerToCurrentStep();
    }

    public void Step26()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 26;
        theme = 3;
        MovePlayerToCurrentStep();
    }

    /// <summary>
    /// Six rounds, so every per-round array holds six entries, which fills restrictions and
    /// specialities to their initial length.
    /// </summary>
    public void Step27()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        special = 2;
        nextPlayerStep = 27;
        iterations = 6;
        numberOfCards = new int[] { 20, 20, 20, 20, 20, 20 };
        numberOfAnimals = new int[] { 6, 8, 10, 10, 10, 10 };
        specialities = new int[] { 2, 2, 2, 2, 2, 2 };
        restrictions = new int[] { 20, 25, 25, 25, 25, 25 };
        intro = 1;
        theme = 3;
        readyToShowStory = true;
        nextLevel = "MovingPackScene";
        MovePlayerToCurrentStep();
    }

    public void Step28()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 28;
        readyToShowStory = true;
        MovePlayerToCurrentStep();
    }

    public void Step29()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 29;
        theme = 3;
        MovePlayerToCurrentStep();
    }

    public void Step30()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 30;
        theme = 3;
        MovePlayerToCurrentStep();
    }

    public void Step31()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 31;
        theme = 4;
        MovePlayerToCurrentStep();
    }

    public void Step32()
    {
        buttonClickSound.Play();
        special = 2;
        nextPlayerStep = 32;
        iterations = 3;
        numberOfCards = new int[] { 20, 20, 20 };
        numberOfAnimals = new int[] { 4, 8, 10 };
        restrictions = new int[] { 20, 20, 25 };
        theme = 4;
        readyToStartLevel = true;
        nextLevel = "ZMovementScene";
        MovePlayerToCurrentStep();
    }

    public void Step33()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 33;
        theme = 4;
        MovePlayerToCurrentStep();
    }

    public void Step34()
    {
        buttonClickSound.Play();
    }

    public void Step35()
    {
        buttonClickSound.Play();
        special = 2;
        nextPlayerStep = 35;
        iterations = 3;
        numberOfCards = new int[] { 20, 20, 20 };
        numberOfAnimals = new int[] { 4, 6, 10 };
        restrictions = new int[] { 15, 15, 25 };
        theme = 4;
        readyToStartLevel = true;
        nextLevel = "Basic20Scene";
        MovePlayerToCurrentStep();
    }

    public void Step36()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 36;
        MovePlayerToCurrentStep();
    }

    //ads
    public void Step37()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        //Ads
        nextPlayerStep = 37;
        readyToShowStory = true;
        MovePlayerToCurrentStep();
    }

    public void Step38()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        LoadStep38();
        readyToShowStory = true;
        MovePlayerToCurrentStep();
    }

    public void Step39()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        nextPlayerStep = 39;
        theme = 4;
        MovePlayerToCurrentStep();
    }

    public void Step40()
    {
        buttonClickSound.Play();
        readyToStartLevel = false;
        LoadStep40();
        readyToShowStory = true;
        MovePlayerToCurrentStep();
    }


    /// <summary>
    /// Runs on arrival when readyToShowStory is set and no level start is pending, dispatching on
    /// playerStep, which after a MovePlayerToCurrentStep walk equals the destination; steps not
    /// listed do nothing.
    /// </summary>
    private void ShowStory()
    {
        // Scene-switching branches store the NextScene code that Start looks for, some also store
        // an intro value, and then load the story scene.
        if (playerStep == 0)
        {
            PlayerPrefs.SetInt("NextScene", 11);
            SceneManager.LoadScene("StartStoryScene");
        }
        else if (playerStep == 3)
        {
            // Image branches show a sprite for 3 s, then HideStory starts the level when one is
            // configured.
            storyImage.sprite = storySprites[1];
            // numberOfCards stays null until a handler assigns it after this scene loads, so with
            // no level configured the image only closes.
            if (numberOfCards != null)
                readyToStartLevel = true;
            storyImage.gameObject.SetActive(true);
            Invoke("HideStory", 3.0f);
        }
        else if (playerStep == 5)
        {
            PlayerPrefs.SetInt("NextScene", 14);
            PlayerPrefs.SetInt("intro", 1);
            SceneManager.LoadScene("CrossroadScene");
        }
        else if (playerStep == 7)
        {
            unityAds1.AdButtonPushed();
        }
        else if (playerStep == 9)
        {
            PlayerPrefs.SetInt("NextScene", 9);
            PlayerPrefs.SetInt("intro", 1);
            SceneManager.LoadScene("LambsScene");
        }
        else if (playerStep == 12)
        {
            storyImage.sprite = storySprites[2];
            if (numberOfCards != null)
                readyToStartLevel = true;
            storyImage.gameObject.SetActive(true);
            Invoke("HideStory", 3.0f);
        }
        else if (playerStep == 15)
        {
            PlayerPrefs.SetInt("NextScene", 10);
            SceneManager.LoadScene("SnowBlowScene");
        }
        else if (playerStep == 17)
        {
            storyImage.sprite = storySprites[5];
            if (numberOfCards != null)
                readyToStartLevel = true;
            storyImage.gameObject.SetActive(true);
            Invoke("HideStory", 3.0f);
        }
        else if (playerStep == 19)
        {
            unityAds2.AdButtonPushed();
        }
        else if (playerStep == 23)
        {
            PlayerPrefs.SetInt("NextScene", 13);
            PlayerPrefs.SetInt("intro", 1);
            SceneManager.LoadScene("Dumpster");
        }
        else if (playerStep == 24)
        {
            PlayerPrefs.SetInt("NextScene", 15);
            PlayerPrefs.SetInt("intro", 2);
            SceneManager.LoadScene("Dumpster");
        }
        else if (playerStep == 27)
        {
            storyImage.sprite = storySprites[8];
            if (numberOfCards != null)
                readyToStartLevel = true;
            storyImage.gameObject.SetActive(true);
            Invoke("HideStory", 3.0f);
        }
        else if (playerStep == 28)
        {
            unityAds3.AdButtonPushed();
        }
        else if (playerStep == 37)
        {
            unityAds4.AdButtonPushed();
        }
        else if (playerStep == 38)
        {
            PlayerPrefs.SetInt("NextScene", 8);
            SceneManager.LoadScene("BoogieManScene");
        }
        else if (playerStep == 40)
        {
            // Stores 40 as the saved step before loading the end scene.
            PlayerPrefs.SetInt("playerStep", 40);
            SceneManager.LoadScene("EndScene");
        }
    }

    /// <summary>
    /// Clears the flag first so a later arrival does not start the level again, stops the map music
    /// and hides its canvas, then hands every level field to the game manager.
    /// </summary>
    private void StartLevel()
    {
        readyToStartLevel = false;
        mapMusic.Stop();
        canvas.SetActive(false);
        gameManager.LoadLevel(nextLevel, numberOfCards, numberOfAnimals, playerStep,
            iterations, special, restrictions, specialities, theme, intro);
    }

    /// <summary>
    /// Called 3 s after an image branch of ShowStory; hides the image and starts the level if
    /// ShowStory marked it ready.
    /// </summary>
    private void HideStory()
    {
        storyImage.gameObject.SetActive(false);

        if (readyToStartLevel)
        {
            StartLevel();
        }
    }

    /// <summary>
    /// Picks the page from the saved step: up to 10 is page 0, 11 to 20 page 1, 21 to 30 page 2 and
    /// 31 up page 3, e.g. step 24 shows page 2.
    /// </summary>
    private void OpenCorrectMap()
    {
        if (playerStep < 11)
        {
            currentPage = 0;
        }
        else if (playerStep < 21 && playerStep > 10)
        {
            currentPage = 1;
        }
        else if (playerStep < 31 && playerStep > 20)
        {
            currentPage = 2;
        }
        else if (playerStep > 30)
        {
            currentPage = 3;
        }

        // Only the chosen page stays active; the arrows at either end are disabled, then the
        // marker is placed on its saved step.
        foreach (GameObject go in pages)
        {
            go.SetActive(false);
        }

        pages[currentPage].SetActive(true);
        if (currentPage == 0)
        {
            leftButton.GetComponent<Button>().interactable = false;
        }
        if (currentPage + 1 == pages.Length)
        {
            rightButton.GetComponent<Button>().interactable = false;
        }
        player.transform.position = steps[playerStep].transform.position;
    }

    /// <summary>
    /// Starts one leg toward the neighbouring step in the direction of nextPlayerStep, updating
    /// playerStep at once; continueMove makes MovingInMap call back on arrival. Example: from 3 to
    /// 6 the legs target steps 4, 5 and 6 with continueMove true, true and false. flipX is set for
    /// higher steps and cleared for lower ones.
    /// </summary>
    public void MovePlayerToCurrentStep()
    {
        if (playerStep < nextPlayerStep)
        {
            player.GetComponent<SpriteRenderer>().flipX = true;
            if (playerStep + 1 < nextPlayerStep)
            {
                target = new Vector2(steps[playerStep + 1].transform.position.x, steps[playerStep + 1].transform.position.y);
                playerStep++;
                continueMove = true;
            }
            else
            {
                target = new Vector2(steps[nextPlayerStep].transform.position.x, steps[nextPlayerStep].transform.position.y);
                playerStep++;
                continueMove = false;
            }
        }
        else if (playerStep > nextPlayerStep)
        {
            player.GetComponent<SpriteRenderer>().flipX = false;
            if (playerStep - 1 > nextPlayerStep)
            {
                target = new Vector2(steps[playerStep - 1].transform.position.x, steps[playerStep - 1].transform.position.y);
                playerStep--;
                continueMove = true;
            }
            else
            {
                target = new Vector2(steps[nextPlayerStep].transform.position.x, steps[nextPlayerStep].transform.position.y);
                playerStep--;
                continueMove = false;
            }
        }
        else
        {
            // Already there: the leg targets the same step, so the next tick arrives and runs the
            // arrival logic without changing playerStep; continueMove keeps its value.
            target = new Vector2(steps[nextPlayerStep].transform.position.x, steps[nextPlayerStep].transform.position.y);
        }
        moveCounter = 100;
        movePlayer = true;
        player.GetComponent<Animator>().SetBool("walk", true);
    }

    /// <summary>
    /// Moves exactly one step; playerStep + 1 must index steps, and continueMove and the ready
    /// flags are left as they are, so they decide what arrival does.
    /// </summary>
    public void MoveOneStepForward()
    {
        playerStep++;
        target = new Vector2(steps[playerStep].gameObject.transform.position.x, steps[playerStep].gameObject.transform.position.y);
        movePlayer = true;
        player.GetComponent<Animator>().SetBool("walk", true);
    }

    public void MoveOneStepBackward()
    {
        playerStep--;
        // Assigning the Vector3 position to the Vector2 target drops z, as the explicit x/y copy
        // does in MoveOneStepForward.
        target = steps[playerStep].gameObject.transform.position;
        movePlayer = true;
        player.GetComponent<Animator>().SetBool("walk", true);
    }
}

/*
 * Runs a memory card-matching round on moving rows of cards, repeated for a stored number of
 * iterations, while a player figure hops along a chain of objects between rounds. Initialize reads
 * each iteration's settings from PlayerPrefs, lays out the cards, calls Play to assign paired
 * animals, and on the first iteration picks a river or freeway scene; the freeway path first runs
 * Intro, which spawns cars and plays a short scripted wander before FreewayIntroEnded starts
 * MovingPack. CardTurned is fed one card at a time and settles each pair: it scores matches,
 * spends turns on misses, and starts EndGame, which either calls Initialize for the next iteration
 * or reports the result to GameManager. FixedUpdate works alongside this in turns mode, blinking a
 * warning and offering a booster when few turns remain. State shared across these methods includes
 * gameEnded, gameManager.canTurn, currentIteration, hopStep and paused, and Initialize must run
 * before any card can be turned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System;
using VacuumShaders.TerrainToMesh;
/// <summary>
/// Expects a CountdownTimer and a GameManager component on the same GameObject, because Initialize,
/// ActivateBooster and others fetch them through GetComponent rather than through the gameManager
/// field.
/// </summary>
public class MovingPackScene : MonoBehaviour
{
    public Camera mainCamera;
    public Camera introCamera;
    /// <summary>
    /// Card template chosen in Initialize as gameManager.cardPrefabs[theme], so every card in an
    /// iteration shares one theme.
    /// </summary>
    private GameObject cardPrefab;
    private Vector3 firstPosition;
    /// <summary>
    /// Read again for each iteration; it sizes instantiatedCards and the animal pairing arrays, and
    /// the value 20 is what turns on rows 3 and 4 and the row and column swaps.
    /// </summary>
    public int numberOfCards;
    /// <summary>
    /// Count of distinct animals picked per iteration; it must not exceed animAnimals.Length,
    /// because ShuffleAndAddAnimalsWithNumber keeps drawing until it has this many distinct
    /// indexes.
    /// </summary>
    public int numberOfAnimals;
    /// <summary>
    /// The first card of the pair being turned; CardTurned clears it to null once the second card
    /// has been handled.
    /// </summary>
    public GameObject firstCard;
    public GameObject secondCard;
    /// <summary>
    /// Pool of animal prefabs taken from the GameManager component; both shuffle methods reorder it
    /// in place.
    /// </summary>
    private GameObject[] animAnimals;
    /// <summary>
    /// Animal instances parented under the cards, one per card slot, kept so RemovePreviousAnimals
    /// can destroy them between iterations.
    /// </summary>
    private GameObject[] addedAnimals;
    /// <summary>
    /// Holds 0 or 1 between calls to CardTurned; reaching 2 settles the pair and resets it to 0.
    /// </summary>
    private int cardsTurned;
    /// <summary>
    /// Running score, reset only on iteration 0, so it carries across iterations up to the final
    /// GameEnded call.
    /// </summary>
    private int p1Score;
    public Text p1ScoreText;
    private bool match;
    public GameManager gameManager;
    /// <summary>
    /// Card indexes recorded at layout; SwitchTwoCards draws its random picks from this list.
    /// </summary>
    private List<int> cardsLeftIndexes = new List<int>();
    /// <summary>
    /// Each spot supplies position, rotation and local scale for one card, and its order in the
    /// array sets the card's column, starting at 1.
    /// </summary>
    public GameObject[] card20SpotsRow1;
    public GameObject[] card20SpotsRow2;
    public GameObject[] card20SpotsRow3;
    public GameObject[] card20SpotsRow4;
    public GameObject cardsParent;
    /// <summary>
    /// Indexed by CardPosition.number, which InstantiateCardsOneStack sets equal to the array
    /// index.
    /// </summary>
    public GameObject[] instantiatedCards;
    /// <summary>
    /// Misses since the last successful match; AddScore turns it into a score penalty and then
    /// resets it.
    /// </summary>
    private int hutiCounter;
    /// <summary>
    /// Incremented once per card laid in row 1 (the column counters follow rows 1 to 4) and reset
    /// to 0 in Initialize.
    /// </summary>
    private int cardsInColumn1;
    private int cardsInColumn2;
    private int cardsInColumn3;
    private int cardsInColumn4;
    private int cardsInColumn5;
    public ParticleSystem C1;
    public ParticleSystem C2;
    public ParticleSystem C3;
    public ParticleSystem C4;
    public ParticleSystem C5;
    private bool C1done;
    private bool C2done;
    private bool C3done;
    private bool C4done;
    private bool C5done;
    /// <summary>
    /// -1 marks that no iteration has started; Initialize turns it into 0 and EndGame raises it
    /// after each win. It serves as the suffix of the PlayerPrefs keys and gates the hops in
    /// MovePlayer.
    /// </summary>
    private int currentIteration = -1;
    /// <summary>
    /// Index into gameManager.cardPrefabs, read from PlayerPrefs in Initialize.
    /// </summary>
    private int theme;
    /// <summary>
    /// Total iterations in a game; loaded only while it is still 0, so the first value read stays
    /// for the whole game.
    /// </summary>
    private int iterations;
    /// <summary>
    /// Counts every settled pair attempt, whether it matched or not.
    /// </summary>
    private int p1Turns;
    /// <summary>
    /// Parent transforms of the card rows; MovingPack slides them, taking the cards parented under
    /// them along.
    /// </summary>
    public GameObject row1;
    public GameObject row2;
    public GameObject row3;
    public GameObject row4;
    /// <summary>
    /// Endpoints the rows slide between; each row has a left and a right target.
    /// </summary>
    public GameObject r1rightTarget;
    public GameObject r1leftTarget;
    public GameObject r2rightTarget;
    public GameObject r2leftTarget;
    public GameObject r3rightTarget;
    public GameObject r3leftTarget;
    public GameObject r4rightTarget;
    public GameObject r4leftTarget;
    /// <summary>
    /// Direction flag: true moves rows 1 and 3 toward their right targets and rows 2 and 4 toward
    /// their left targets, and false does the reverse.
    /// </summary>
    private bool r1right;
    private bool r2right;
    private float speed = 0.3f;
    /// <summary>
    /// Distance per MovingPack call, fixed once in Start as speed times that frame's delta time; it
    /// is not recomputed per call.
    /// </summary>
    private float step;
    /// <summary>
    /// Starts at instantiatedCards.Length and drops by 2 for each match in AddScore; at 0,
    /// OutOfCards reports a win.
    /// </summary>
    private int cardLeftInGame;
    /// <summary>
    /// Transform moved by MovePlayer and PlayerMove; Intro replaces it with freewayPlayer.
    /// </summary>
    public GameObject player;
    /// <summary>
    /// Its local scale is copied onto every spawned car.
    /// </summary>
    public GameObject scaleModel;
    public GameObject[] riverObjectToHop;
    public GameObject[] freewayObjectToHop;
    /// <summary>
    /// Hop targets in hop order; Intro or Initialize points this at the freeway or the river array.
    /// </summary>
    private GameObject[] objectsToHop;
    /// <summary>
    /// Per-iteration value; 1 selects the river setup on the first iteration.
    /// </summary>
    private int speciality;
    /// <summary>
    /// Set once a win or loss has been triggered; it prevents a second EndGame and stops row
    /// movement.
    /// </summary>
    public bool gameEnded;
    /// <summary>
    /// Game mode code: 0 runs free play, 1 runs against the clock, and 2 limits the number of
    /// turns.
    /// </summary>
    private int special;
    /// <summary>
    /// Mirrors special as "free", "time" or "turns"; FixedUpdate and CardTurned compare against
    /// these strings.
    /// </summary>
    private string mode;
    /// <summary>
    /// Turns remaining in turns mode; Initialize adds restrictions to it each iteration, a miss
    /// subtracts 1, and a booster adds 6.
    /// </summary>
    public int turnsLeft;
    public Text turnsLeftText;
    /// <summary>
    /// Per-iteration budget: seconds in time mode and turns in turns mode.
    /// </summary>
    private int restrictions;
    /// <summary>
    /// Index of the next target in objectsToHop; it advances only when the player gets within 0.1
    /// units of that target.
    /// </summary>
    private int hopStep;
    private List<GameObject> instantiatedCars = new List<GameObject>();
    /// <summary>
    /// Starts at 100 so the first MoveCars call raises it to 101 and spawns a car at once.
    /// </summary>
    private int carCounter = 100;
    public GameObject[] carPrefabs;
    public GameObject[] laneStartSpots;
    public GameObject riverStuff;
    public GameObject freewayStuff;
    public GameObject freewayPlayer;
    private int numberOfHops;
    /// <summary>
    /// Guards the river setup so MovingPack is scheduled only once; a second InvokeRepeating would
    /// run it twice as often.
    /// </summary>
    private bool invoked;
    /// <summary>
    /// 1 while the freeway intro wander is running; HittedDog and the countdown in MoveCars set it
    /// back to 0.
    /// </summary>
    private int intro;
    /// <summary>
    /// Calls left before MoveCars picks a new intro spot.
    /// </summary>
    private int introCounter = 100;
    /// <summary>
    /// Calls left before the intro ends on its own.
    /// </summary>
    private int introCounter2 = 500;
    public GameObject[] freewayPlayerIntroSpots;
    public GameObject freewayPlayerSpot;
    /// <summary>
    /// Ensures the jump animation flag is set only once per hop.
    /// </summary>
    private bool playerJumped;
    /// <summary>
    /// Intro spot the player is heading for, drawn from 0 to 3.
    /// </summary>
    private int introStep;
    public GameObject freewayIntroBubble;
    public Image turnsTimeImage;
    public Sprite turnsSprite;
    public Sprite timeSprite;
    public Button backButton;
    public Button boosterButton;
    /// <summary>
    /// Time.time of the last blink toggle, which spaces the toggles half a second apart.
    /// </summary>
    private float lastUpdate;
    /// <summary>
    /// True once FixedUpdate has settled on blinking the booster button; it is cleared when turns
    /// rise back to 3 or more.
    /// </summary>
    private bool blink;
    /// <summary>
    /// True while the ad-rewarded booster offer is showing on inactiveBoosterButton.
    /// </summary>
    private bool offerBooster;
    public Sprite getBoosterImage;
    public Sprite inactiveBoosterImage;
    public GameObject inactiveBoosterButton;
    public GameSceneADs gameSceneAds;
    public Sprite boosterButtonUpImage;
    public Sprite boosterButtonDownImage;
    public Sprite boosterButtonErrorImage;
    /// <summary>
    /// While true, the bodies of MoveCars and MovingPack are skipped, which freezes cars, rows and
    /// hops.
    /// </summary>
    public bool paused;
    void Start()
	{
        // Time.deltaTime here is the delta of the frame Start runs in, so step stays fixed after
        // that. Example: 0.3 × 0.02 gives 0.006 units per MovingPack call.
        step = speed * Time.deltaTime;
    }
    /// <summary>
    /// Runs the low-turns warning only in turns mode: the turns text blinks red with a sound, and
    /// the booster button may blink or offer an ad.
    /// </summary>
    void FixedUpdate()
    {
        // Example: with turnsLeft at 2 this branch runs; after ActivateBooster adds 6 the count is
        // 8, and the else-if below restores the normal look.
        if (mode == "turns" && turnsLeft < 3 && !gameEnded)
        {
            turnsLeftText.color = Color.red;
            // The text toggles at most once every half second, and the timeout sound plays on each
            // toggle, both when hiding and when showing.
            if (Time.time - lastUpdate >= 0.5f)
            { 
                // The sprite swap happens on the hide phase and is undone on the show phase, so
                // the booster button blinks in step with the text.
                if (turnsLeftText.gameObject.activeSelf)
                {
                    turnsLeftText.gameObject.SetActive(false);
                    if (blink)
                    {
                        if (offerBooster)
                        {
                            inactiveBoosterButton.GetComponent<Image>().sprite = getBoosterImage;
                        }
                        else if (gameManager.playerBoosters > 0)
                        {
                            boosterButton.GetComponent<Image>().sprite = boosterButtonDownImage;
                        }
                    }
                }
                else if (!turnsLeftText.gameObject.activeSelf)
                {
                    turnsLeftText.gameObject.SetActive(true);
                    if (blink)
                    {
                        if (offerBooster)
                        {
                            inactiveBoosterButton.GetComponent<Image>().sprite = inactiveBoosterImage;
                        }
                        else if (gameManager.playerBoosters > 0)
                        {
                            boosterButton.GetComponent<Image>().sprite = boosterButtonUpImage;
                        }
                    }
                }
                // Played on each half-second toggle, so the sound repeats for as long as fewer
                // than 3 turns remain.
                gameManager.timeOutSOund.Play();
                lastUpdate = Time.time;
            }
            // Settled only once while blink is false; after that the choice stays fixed until the
            // reset branch below clears blink.
            if (!blink)
            {
                // The free ad offer appears only with no boosters left, "boosterBonusUsed" still
                // 0, an ad ready, and a verified connection. GetBoosterButtonPushed sets that key
                // to 1.
                if (gameManager.playerBoosters == 0 && PlayerPrefs.GetInt("boosterBonusUsed") == 0 && gameSceneAds.IsAdReady() && (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified))
                { 
                    inactiveBoosterButton.GetComponent<Button>().enabled = true;
                    offerBooster = true;
                    blink = true;
                }
                else if (gameManager.playerBoosters > 0 && gameSceneAds.IsAdReady() && (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified))
                {
                    blink = true;
                }
                else if(InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
                {
                    inactiveBoosterButton.GetComponent<Image>().sprite = boosterButtonErrorImage;
                }
            }
        }
        else if (mode == "turns" && !gameEnded && (blink || turnsLeftText.color == Color.red))
        {
            turnsLeftText.color = Color.black;
            turnsLeftText.gameObject.SetActive(true);
            blink = false;
            inactiveBoosterButton.GetComponent<Image>().sprite = inactiveBoosterImage;
            inactiveBoosterButton.GetComponent<Button>().enabled = false;
            offerBooster = false;
            if (gameManager.playerBoosters > 0)
            {
                boosterButton.GetComponent<Image>().sprite = boosterButtonUpImage;
            }
        }
    }
    /// <summary>
    /// Claims the ad-rewarded booster: it pauses the game, retires the offer for good through
    /// PlayerPrefs, and opens the ad. Without a connection it only shows the error sprite.
    /// </summary>
    public void GetBoosterButtonPushed()
    {
        if(!gameEnded)
        {
            if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
            {
                // The game is paused before the ad opens; resuming is left to code outside this
                // method.
                gameManager. PauseGame();
                inactiveBoosterButton.GetComponent<Image>().sprite = inactiveBoosterImage;
                inactiveBoosterButton.GetComponent<Button>().enabled = false;
                PlayerPrefs.SetInt("boosterBonusUsed", 1);
                // In time mode the CountdownTimer keeps its own offer flag, so it is cleared as
                // well.
                if (special == 1)
                {
                    GetComponent<CountdownTimer>().offerBooster = false;
                }
                offerBooster = false;
                gameSceneAds.OpenAD();
            }
            else
            {
                inactiveBoosterButton.GetComponent<Image>().sprite = boosterButtonErrorImage;
            }
            
        }
    }
    /// <summary>
    /// Starts the freeway intro: it switches the scene objects, sets the freeway hop targets and
    /// player, starts car spawning, and moves the view to the intro camera. FreewayIntroEnded,
    /// which starts MovingPack on this path, is reached from MoveCars only when intro is 1, or from
    /// HittedDog.
    /// </summary>
    public void Intro()
    {
        intro = PlayerPrefs.GetInt("intro");
        riverStuff.SetActive(false);
        freewayStuff.SetActive(true);
        numberOfHops = 11;
        objectsToHop = new GameObject[numberOfHops];
        objectsToHop = freewayObjectToHop;
        player = freewayPlayer;
        Debug.Log("Invoking cars...");
        // MoveCars repeats every 0.01 s from here on; it both spawns cars and drives the intro
        // wander.
        InvokeRepeating("MoveCars", 0.01f, 0.01f);
        PlayFreewayIntro();
    }
    /// <summary>
    /// Sets up one iteration. It is called once from outside for iteration 0 and again by EndGame
    /// after each iteration won. The order matters: settings are read first, then the cards are
    /// laid out, then Play assigns animals to them.
    /// </summary>
    public void Initialize()
    {
        if (iterations == 0)
        {
            iterations =
                PlayerPrefs.GetInt("iterations");
        }
        // -1 marks the first call; later calls keep the value EndGame has already raised.
        if (currentIteration == -1)
        {
            currentIteration = 0;
        }
        Debug.Log("current iteration " +
            currentIteration.ToString());
        // Keys carry the iteration number, so iteration 2 reads "numberOfCards2",
        // "numberOfAnimals2", "restrictions2" and "specialities2".
        numberOfCards =
            PlayerPrefs.GetInt("numberOfCards" + currentIteration);
        numberOfAnimals =
            PlayerPrefs.GetInt("numberOfAnimals" + currentIteration);
        restrictions =
             PlayerPrefs.GetInt("restrictions" + currentIteration);
        special =
            PlayerPrefs.GetInt("special");
        theme =
            PlayerPrefs.GetInt("theme");
        speciality =
            PlayerPrefs.GetInt("specialities" + currentIteration);
        Debug.Log("Number of cards: " +
            numberOfCards.ToString());
        // theme must be a valid index into gameManager.cardPrefabs.
        cardPrefab = gameManager.cardPrefabs[theme].gameObject;
        if (special == 0)
        {
            GetComponent<CountdownTimer>().enabled = false;
            mode = "free";
            turnsTimeImage.gameObject.SetActive(false);  
        }
        else if (special == 1)
        {
            // The timer starts only on iteration 0; later iterations add their seconds to whatever
            // time remains.
            if (currentIteration == 0)
            {
                GetComponent<CountdownTimer>().startTimer(
                   restrictions);
                mode = "time";
                turnsTimeImage.sprite = timeSprite;
            }
            else
            {
                float seconds = restrictions;
                Debug.Log(seconds.ToString());
                GetComponent<CountdownTimer>().AddTime(seconds);
            }
        }
        else if (special == 2)
        {
            GetComponent<CountdownTimer>().enabled = false;
            // Unused turns carry over: with 5 left and restrictions 8, the next iteration starts
            // with 13.
            turnsLeft += restrictions;
            turnsLeftText.text = turnsLeft.ToString();
            turnsTimeImage.sprite = turnsSprite;
            mode = "turns";
        }
        gameManager.numberOfCards = numberOfCards;
        r1right = true;
        r2right = false;
        cardsInColumn1 = 0;
        cardsInColumn2 = 0;
        cardsInColumn3 = 0;
        cardsInColumn4 = 0;
        cardsInColumn5 = 0;
        // Score and level name are reset only at the start of a whole game, not between
        // iterations.
        if (currentIteration ==
                0)
        {
            p1Score = 0;
            PlayerPrefs.SetString("levelName", string.Empty);

        }
        C1done = false;
        C2done = false;
        C3done = false;
        C4done = false;
        C5done = false;
        animAnimals =
            GetComponent<GameManager>().animAnimals;
        gameManager.canTurn = true;
        gameEnded = false;
        // Layout must come before Play, because Play's animal assignment walks instantiatedCards.
        InstantiateCardsOneStack();
        Play();
        // On the river path MovingPack is started here directly; the freeway path starts it in
        // FreewayIntroEnded instead.
        if (currentIteration == 0 && !invoked)
        {
            invoked = true;
            if (speciality == 1)
            {
                freewayStuff.SetActive(false);
                riverStuff.SetActive(true);
                numberOfHops = 7;
                objectsToHop = new GameObject[numberOfHops];
                objectsToHop = riverObjectToHop;
                introCamera.GetComponent<Camera>().enabled = false;
                mainCamera.GetComponent<Camera>().enabled = true;
                InvokeRepeating("MovingPack", 0.01f, 0.01f);
                
            }
        }
    }
    /// <summary>
    /// Ends the freeway intro. It can be reached from the MoveCars countdown or from the Invoke in
    /// HittedDog. It snaps the player to its start spot, swaps back to the main camera, starts
    /// MovingPack, and shows the start notes.
    /// </summary>
    void FreewayIntroEnded()
    {
        freewayPlayer.GetComponent<StuffThrower>().enabled = false;
        // Clearing intro stops MoveCars from running the wander or calling this method again.
        intro = 0;
        freewayPlayer.transform.position = freewayPlayerSpot.transform.position;
        freewayPlayer.transform.rotation = freewayPlayerSpot.transform.rotation;
        introCamera.GetComponent<Camera>().enabled = false;
        mainCamera.GetComponent<Camera>().enabled = true;
        InvokeRepeating("MovingPack", 0.01f, 0.01f);
        Debug.Log("Invoking pack...");
        freewayIntroBubble.SetActive(false);
        gameManager.ShowStartNotes();
    }
    /// <summary>
    /// Shows the intro camera and bubble and places the freeway player at the first intro spot, the
    /// start of the wander MoveCars drives.
    /// </summary>
    void PlayFreewayIntro()
    {
        mainCamera.GetComponent<Camera>().enabled = false;
        introCamera.GetComponent<Camera>().enabled = true;
        freewayIntroBubble.SetActive(true);
        freewayPlayer.transform.position = freewayPlayerIntroSpots[0].transform.position;
        freewayPlayer.transform.rotation = freewayPlayerIntroSpots[0].transform.rotation;
    }
    /// <summary>
    /// Ends the game as lost after one second. gameEnded is set first so CardTurned cannot start a
    /// second EndGame.
    /// </summary>
    public void TimeIsUp()
    {
        gameEnded = true;
        gameManager.canTurn = false;
        StartCoroutine(EndGame(false, 1.0f));
    }
    /// <summary>
    /// Repeating tick for the freeway. It spawns a car once carCounter passes 100 and, while intro
    /// is 1, walks the player between random intro spots until the countdown ends the intro.
    /// </summary>
    private void MoveCars()
    {
        if (!paused)
        {
            carCounter++;
            if (carCounter > 100)
            {
                // Random.Range with ints excludes the upper bound, so each prefab and each lane is
                // equally likely.
                int prefab = UnityEngine.Random.Range(0, carPrefabs.Length);
                int lane = UnityEngine.Random.Range(0, laneStartSpots.Length);
                GameObject instance = Instantiate(carPrefabs[prefab], laneStartSpots[lane].transform.position,
                    carPrefabs[prefab].transform.rotation);
                instance.transform.SetParent(freewayStuff.transform);
                instance.transform.localScale = scaleModel.transform.localScale;
                instantiatedCars.Add(instance);
                // Each car drives toward the LaneEnd child of its own lane start spot.
                instance.GetComponent<CarMover>().target = laneStartSpots[lane].GetComponentInChildren<LaneEnd>().gameObject;
                instance.GetComponent<CarMover>().speed = 0.1f;
                instance.GetComponent<CarMover>().thisEnabled = true;
                instance.GetComponent<CarMover>().introPlayerSpot = freewayPlayerIntroSpots[0];
                instance.GetComponent<CarMover>().movingPackScript = gameObject.GetComponent<MovingPackScene>();
                // The reset is random from 0 to 59, so the next spawn comes 41 to 100 calls later.
                // Example: a reset to 30 needs 71 more calls to reach 101.
                carCounter = UnityEngine.Random.Range(0, 60);
            }

            if (intro == 1)
            {
                // Every 100 to 199 calls a new target is drawn from the first four intro spots, so
                // freewayPlayerIntroSpots needs at least four entries; on the call that draws, the
                // player does not move.
                if (introCounter < 0)
                {
                    introStep = UnityEngine.Random.Range(0, 4);
                    introCounter = UnityEngine.Random.Range(100, 200);
                }
                else
                {
                    PlayerMove(freewayPlayerIntroSpots[introStep], 0.02f);
                    introCounter--;
                }
                // Counting down from 500 through zero, the intro ends on its 502nd call unless
                // HittedDog ends it first.
                if (introCounter2 < 0)
                {
                    intro = 0;
                    FreewayIntroEnded();
                }
                else
                {
                    introCounter2--;
                }
            }
        }
    }
    /// <summary>
    /// Only during the intro wander: it stops the wander, turns on the player's StuffThrower, and
    /// ends the intro two seconds later. FreewayIntroEnded turns the StuffThrower off again.
    /// </summary>
    public void HittedDog()
    {
        if (intro == 1)
        {
            Debug.Log("HITTED DOG");
            intro = 0;
            freewayPlayer.GetComponent<StuffThrower>().enabled = true;
            Invoke("FreewayIntroEnded", 2.0f);
        }
    }
    /// <summary>
    /// Moves the player one step toward the current hop target. Iteration 0 has a single fast hop
    /// to index 0; each later iteration n has a jump to index 2n-1 at 0.1 units per call with the
    /// jump animation, then a walk to index 2n at 0.3. Example: iteration 3 runs hops 5 and 6.
    /// </summary>
    private void MovePlayer()
    {
        // A branch runs only when currentIteration and hopStep both match its pair; otherwise the
        // player stands still.
        if (currentIteration == 0 && hopStep == 0)
        {
            // Distance is measured in x and y only, so depth differences between the player and
            // the target are ignored.
            if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
    (objectsToHop[0].transform.position.x), (objectsToHop[0].transform.position.y))) > 0.1f)
            {
                PlayerMove(objectsToHop[hopStep], 1.0f);
            }
            else
            {
                hopStep++;
            }
        }
        else if ((currentIteration == 1 && hopStep == 1))
        {
            // Jump hop: move at 0.1 per call until within 0.1 units of the target.
            if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[1].transform.position.x), (objectsToHop[1].transform.position.y))) > 0.1f)
            {
                PlayerMove(objectsToHop[hopStep], 0.1f);
                // The animator's jump flag is set once when the hop starts and cleared when the
                // target is reached.
                if (!playerJumped)
                {
                    player.GetComponent<Animator>().SetBool("jump", true);
                    playerJumped = true;
                }
            }
            else if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[1].transform.position.x), (objectsToHop[1].transform.position.y))) < 0.1f)
            {
                // Advancing hopStep hands control to this iteration's walk branch on the next
                // call.
                hopStep++;
                player.GetComponent<Animator>().SetBool("jump", false);
                playerJumped = false;
            }
        }
        else if ((currentIteration == 1 && hopStep == 2))
        {
            // Walk hop at 0.3 per call with no animation change; reaching the target leaves
            // hopStep on the value the next iteration's jump expects.
            if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[2].transform.position.x), (objectsToHop[2].transform.position.y))) > 0.1f)
            {
                PlayerMove(objectsToHop[hopStep], 0.3f);
            }
            else if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[2].transform.position.x), (objectsToHop[2].transform.position.y))) < 0.1f)
            {
                hopStep++;
            }
        }
        else if ((currentIteration == 2 && hopStep == 3))
        {
            if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[3].transform.position.x), (objectsToHop[3].transform.position.y))) > 0.1f)
            {
                PlayerMove(objectsToHop[hopStep], 0.1f);
                if (!playerJumped)
                {
                    player.GetComponent<Animator>().SetBool("jump", true);
                    playerJumped = true;
                }
            }
            else if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[3].transform.position.x), (objectsToHop[3].transform.position.y))) < 0.1f)
            {
                hopStep++;
                player.GetComponent<Animator>().SetBool("jump", false);
                playerJumped = false;
            }
        }
        else if ((currentIteration == 2 && hopStep == 4))
        {
            if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) > 0.1f)
            {
                PlayerMove(objectsToHop[hopStep], 0.3f);
            }
            else if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) < 0.1f)
            {
                hopStep++;
            }
        }
        else if ((currentIteration == 3 && hopStep == 5))
        {
            if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) > 0.1f)
            {
                PlayerMove(objectsToHop[hopStep], 0.1f);
                if (!playerJumped)
                {
                    player.GetComponent<Animator>().SetBool("jump", true);
                    playerJumped = true;
                }
            }
            else if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) < 0.1f)
            {
                hopStep++;
                player.GetComponent<Animator>().SetBool("jump", false);
                playerJumped = false;
            }
        }
        else if ((currentIteration == 3 && hopStep == 6))
        {
            if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) > 0.1f)
            {
                PlayerMove(objectsToHop[hopStep], 0.3f);
            }
            else if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) < 0.1f)
            {
                hopStep++;
            }
        }
        else if ((currentIteration == 4 && hopStep == 7))
        {
            if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) > 0.1f)
            {
                PlayerMove(objectsToHop[hopStep], 0.1f);
                if (!playerJumped)
                {
                    player.GetComponent<Animator>().SetBool("jump", true);
                    playerJumped = true;
                }
            }
            else if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) < 0.1f)
            {
                hopStep++;
                player.GetComponent<Animator>().SetBool("jump", false);
                playerJumped = false;
            }
        }
        else if ((currentIteration == 4 && hopStep == 8))
        {
            if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) > 0.1f)
            {
                PlayerMove(objectsToHop[hopStep], 0.3f);
            }
            else if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) < 0.1f)
            {
                hopStep++;
            }
        }
        else if ((currentIteration == 5 && hopStep == 9))
        {
            if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) > 0.1f)
            {
                PlayerMove(objectsToHop[hopStep], 0.1f);
                if (!playerJumped)
                {
                    player.GetComponent<Animator>().SetBool("jump", true);
                    playerJumped = true;
                }
            }
            else if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) < 0.1f)
            {
                hopStep++;
                player.GetComponent<Animator>().SetBool("jump", false);
                playerJumped = false;
            }
        }
        else if ((currentIteration == 5 && hopStep == 10))
        {
            if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) > 0.1f)
            {
                PlayerMove(objectsToHop[hopStep], 0.3f);
            }
            else if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) < 0.1f)
            {
                hopStep++;
            }
        }
        else if ((currentIteration == 6 && hopStep == 11))
        {
            // Iteration 6 reaches index 12, so objectsToHop needs 13 entries for this pair; in
            // general iteration n needs 2n+1.
            if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) > 0.1f)
            {
                PlayerMove(objectsToHop[hopStep], 0.1f);
                if (!playerJumped)
                {
                    player.GetComponent<Animator>().SetBool("jump", true);
                    playerJumped = true;
                }
            }
            else if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) < 0.1f)
            {
                hopStep++;
                player.GetComponent<Animator>().SetBool("jump", false);
                playerJumped = false;
            }
        }
        else if ((currentIteration == 6 && hopStep == 12))
        {
            if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) > 0.1f)
            {
                PlayerMove(objectsToHop[hopStep], 0.3f);
            }
            else if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(
                (objectsToHop[hopStep].transform.position.x), (objectsToHop[hopStep].transform.position.y))) < 0.1f)
            {
                hopStep++;
            }
        }
    }
    /// <summary>
    /// MoveTowards moves at most force units per call and never overshoots. Example: 0.3 units from
    /// the target with force 1.0, the player lands exactly on it.
    /// </summary>
    private void PlayerMove(GameObject target, float force)
    {
        player.gameObject.transform.position =
        Vector3.MoveTowards(player.transform.position, target.transform.position, force);
    }
    /// <summary>
    /// Lay the cards out in rows of five,
    /// two rows or four rows for 20 cards
    /// </summary>
    private void InstantiateCardsOneStack()
    {
        // The array is sized by numberOfCards but filled from the spot arrays, so rows 1 and 2
        // (plus rows 3 and 4 for 20 cards) must hold exactly numberOfCards spots in total.
        instantiatedCards = new GameObject[numberOfCards];
        
        // i runs across all rows, so CardPosition.number always equals the card's index in
        // instantiatedCards.
        int i = 0;
        // Column numbering restarts at 1 in every row, following the spot order.
        int column = 1;
        foreach (GameObject spot in card20SpotsRow1)
        {
            GameObject instance = Instantiate(cardPrefab, spot.transform.position, spot.transform.rotation);
            instance.transform.SetParent(row1.transform);
            instance.transform.localScale = spot.transform.localScale;
            // The Card child gets a reference to this GameObject.
            instance.GetComponentInChildren<Card>().sceneManager = gameObject;
            instance.GetComponent<CardPosition>().column = column;
            instance.GetComponent<CardPosition>().row = 1;
            instance.GetComponent<CardPosition>().number = i;
            instantiatedCards[i] = instance;
            cardsLeftIndexes.Add(i);
            cardsInColumn1++;
            i++;
            column++;
        }
        column = 1;
        foreach (GameObject spot in card20SpotsRow2)
        {
            GameObject instance = Instantiate(cardPrefab, spot.transform.position, spot.transform.rotation);
            instance.transform.SetParent(row2.transform);
            instance.transform.localScale = spot.transform.localScale;
            instance.GetComponentInChildren<Card>().sceneManager = gameObject;
            instance.GetComponent<CardPosition>().column = column;
            instance.GetComponent<CardPosition>().row = 2;
            instance.GetComponent<CardPosition>().number = i;
            instantiatedCards[i] = instance;
            cardsLeftIndexes.Add(i);
            cardsInColumn2++;
            i++;
            column++;
        }
        if (numberOfCards == 20)
        {
            column = 1;
            foreach (GameObject spot in card20SpotsRow3)
            {
                GameObject instance = Instantiate(cardPrefab, spot.transform.position, spot.transform.rotation);
                instance.transform.SetParent(row3.transform);
                instance.transform.localScale = spot.transform.localScale;
                instance.GetComponentInChildren<Card>().sceneManager = gameObject;
                instance.GetComponent<CardPosition>().column = column;
                instance.GetComponent<CardPosition>().row = 3;
                instance.GetComponent<CardPosition>().number = i;
                instantiatedCards[i] = instance;
                cardsLeftIndexes.Add(i);
                cardsInColumn3++;
                i++;
                column++;
            }
            column = 1;
            foreach (GameObject spot in card20SpotsRow4)
            {
                GameObject instance = Instantiate(cardPrefab, spot.transform.position, spot.transform.rotation);
                instance.transform.SetParent(row4.transform);
                instance.transform.localScale = spot.transform.localScale;
                instance.GetComponentInChildren<Card>().sceneManager = gameObject;
                instance.GetComponent<CardPosition>().column = column;
                instance.GetComponent<CardPosition>().row = 4;
                instance.GetComponent<CardPosition>().number = i;
                instantiatedCards[i] = instance;
                cardsLeftIndexes.Add(i);
                cardsInColumn4++;
                i++;
                column++;
            }
        }
        // Counts every laid card; AddScore subtracts 2 per match.
        cardLeftInGame = instantiatedCards.Length;
    }
    
    /// <summary>
    /// Fills the cards with animal pairs. It shuffles the pool, draws numberOfAnimals distinct
    /// animals, places each animal in two consecutive slots (cycling through the set), shuffles
    /// those slots, and spawns each animal under its card.
    /// </summary>
    public void ShuffleAndAddAnimalsWithNumber()
    {
        for (int i = 0; i < animAnimals.Length; i++)
        {
            GameObject go = animAnimals[i];
            // Range(i, Length) draws from i to Length-1, giving a uniform in-place shuffle.
            int rnd = UnityEngine.Random.Range(i, animAnimals.Length);
            animAnimals[i] = animAnimals[rnd];
            animAnimals[rnd] = go;
        }
        GameObject[] newAnimalsSet =
            new GameObject[numberOfAnimals];
        List<int> alreadyAdded = new List<int>();
        int iteration = 0;
        Debug.Log("Number of animals:"
                        + numberOfAnimals.ToString());
        // Duplicate indexes are simply redrawn, so the loop ends only when numberOfAnimals
        // distinct indexes exist in the pool.
        while (iteration < numberOfAnimals)
        {
            int rndIndex = UnityEngine.Random.Range(0,
                    animAnimals.Length);
            if (!alreadyAdded.Contains(rndIndex))
            {
                newAnimalsSet[iteration]
                    = animAnimals[rndIndex];
                alreadyAdded.Add(rndIndex);
                Debug.Log("Index:" + rndIndex);
                iteration++;
            }
        }
        GameObject[] animalCouples
           = new GameObject[numberOfCards];
        int animalArrayIndex = 0;
        // Pairs cycle through the chosen set. Example: 20 cards and 4 animals make 10 pairs A B C
        // D A B C D A B, so A and B fill 6 cards each and C and D fill 4. An odd card count leaves
        // the last slot without a partner.
        for (int i = 0; i < numberOfCards; i += 2)
        {
            animalCouples[i] = newAnimalsSet[animalArrayIndex];
            if (i + 1 < numberOfCards)
            {
                animalCouples[i + 1]
                    = newAnimalsSet[animalArrayIndex];
            }
            animalArrayIndex++;
            if (animalArrayIndex == newAnimalsSet.Length)
            {
                animalArrayIndex = 0;
            }
        }
        for (int i = 0; i < animalCouples.Length; i++)
        {
            GameObject go = animalCouples[i];
            int rnd = UnityEngine.Random.Range(i, animalCouples.Length);
            animalCouples[i] = animalCouples[rnd];
            animalCouples[rnd] = go;
        }
        int animalsIterator = 0;
        addedAnimals = new GameObject[numberOfCards];
        foreach (GameObject card in instantiatedCards)
        {
            GameObject go
                = card.gameObject.GetComponentInChildren<Card>().gameObject;
            GameObject instance = Instantiate(animalCouples[animalsIterator], go.transform.position,
                go.transform.rotation);
            instance.transform.SetParent(go.transform);
            instance.transform.localScale =
                card.transform.localScale;
            // itemName takes the prefab's name, not the clone's, so both instances of a pair
            // compare equal in Match.
            card.GetComponentInChildren<Card>().itemName =
                animalCouples[animalsIterator].name;
            addedAnimals[animalsIterator] = instance;
            animalsIterator++;
        }
    }
    /// <summary>
    /// The rating passed to GameEnded is the stored "difficulty" value, not derived from play.
    /// </summary>
    private int CalculateRating()
    {
        return PlayerPrefs.GetInt("difficulty");
        
    }
    /// <summary>
    /// The sound always plays. Time mode adds 10 seconds and stops the timer blink, turns mode adds
    /// 6 turns, and free mode only logs an error.
    /// </summary>
    public void ActivateBooster()
    {
        gameManager.boosterSound.Play();
        if (special == 1)
        {
            GetComponent<CountdownTimer>().AddTime(10f);
            GetComponent<CountdownTimer>().blink = false;
            
        }  
        else if (special == 2)
        {
            turnsLeft += 6;
            turnsLeftText.text = turnsLeft.ToString();
        }
        else
        {
            Debug.LogError("ERROR");
        } 
    }
    /// <summary>
    /// Variant pairing that draws a random animal for each pair on its own, so one animal can fill
    /// several pairs and the count of distinct animals is not fixed.
    /// </summary>
    public void ShuffleAndAddAnimals(int numberOfAnim)
    {
        for (int i = 0; i < animAnimals.Length; i++)
        {
            GameObject go = animAnimals[i];
            int rnd = UnityEngine.Random.Range(i, animAnimals.Length);
            animAnimals[i] = animAnimals[rnd];
            animAnimals[rnd] = go;
        }
        GameObject[] animalCouples = new GameObject[numberOfCards];
        int animalIndex = 0;
        for (int i = 0; i < numberOfCards; i += 2)
        {
            animalIndex = UnityEngine.Random.Range(0, animAnimals.Length);
            animalCouples[i] = animAnimals[animalIndex];
            if (i + 1 < numberOfCards)
            {
                animalCouples[i + 1] = animAnimals[animalIndex];
            }
        }
        for (int i = 0; i < animalCouples.Length; i++)
        {
            GameObject go = animalCouples[i];
            int rnd = UnityEngine.Random.Range(i, animalCouples.Length);
            animalCouples[i] = animalCouples[rnd];
            animalCouples[rnd] = go;
        }
        int animalsIterator = 0;
        addedAnimals = new GameObject[numberOfCards];
        foreach (GameObject card in instantiatedCards)
        {
            GameObject go = card.gameObject.GetComponentInChildren<Card>().gameObject;
            GameObject instance = Instantiate(animalCouples[animalsIterator], go.transform.position,
                go.transform.rotation);
            instance.transform.SetParent(go.transform);
            // Subtracts 0.6 from x and y of the local scale the instance has after parenting,
            // rather than copying the card's scale as the other variant does.
            instance.transform.localScale -= new Vector3(0.6f, 0.6f, 0);
            card.GetComponentInChildren<Card>().itemName = animalCouples[animalsIterator].name;
            addedAnimals[animalsIterator] = instance;
            animalsIterator++;
        }
    }
    /// <summary>
    /// Repeating tick for the round: it slides the card rows while the round is live, and moves the
    /// player every tick unless paused. Hops therefore continue while gameEnded is true between
    /// iterations.
    /// </summary>
    private void MovingPack()
    {
        if (!paused)
        {
            if (!gameEnded)
            {
                // Rows 1 and 3 always move opposite to rows 2 and 4.
                if (r1right)
                {
                    row1.gameObject.transform.position = Vector3.MoveTowards(row1.gameObject.transform.position, r1rightTarget.transform.position,
                step);
                    row3.gameObject.transform.position = Vector3.MoveTowards(row3.gameObject.transform.position, r3rightTarget.transform.position,
                step);
                    row2.gameObject.transform.position = Vector3.MoveTowards(row2.gameObject.transform.position, r2leftTarget.transform.position,
                step);
                    row4.gameObject.transform.position = Vector3.MoveTowards(row4.gameObject.transform.position, r4leftTarget.transform.position,
                step);

                    // Only row 1's distance to its target decides the turn, so the other rows
                    // reverse at the same moment wherever they are.
                    if (Vector2.Distance(new Vector2(row1.transform.position.x, row1.transform.position.y), new Vector2(
                        (r1rightTarget.transform.position.x), (r1rightTarget.transform.position.y))) < 0.1f)
                    {
                        r1right = false;
                        Debug.Log("ON RIGHT");
                    }
                }
                else if (!r1right)
                {
                    row1.gameObject.transform.position = Vector3.MoveTowards(row1.gameObject.transform.position, r1leftTarget.transform.position,
                step);
                    row3.gameObject.transform.position = Vector3.MoveTowards(row3.gameObject.transform.position, r3leftTarget.transform.position,
                step);
                    row2.gameObject.transform.position = Vector3.MoveTowards(row2.gameObject.transform.position, r2rightTarget.transform.position,
                step);
                    row4.gameObject.transform.position = Vector3.MoveTowards(row4.gameObject.transform.position, r4rightTarget.transform.position,
                step);

                    if (Vector2.Distance(new Vector2(row1.transform.position.x, row1.transform.position.y), new Vector2(
                        (r1leftTarget.transform.position.x), (r1leftTarget.transform.position.y))) < 0.1f)
                    {
                        r1right = true;
                        Debug.Log("ON LEFT");
                    }
                }
            }
            MovePlayer();
        }
        
    }
    /// <summary>
    /// Swaps two random remaining cards. It slides each to the other's position and swaps their
    /// stored row and column. It needs at least 4 cards left.
    /// </summary>
    private void SwitchTwoCards()
    {
        bool notPossible = false;
        int chosen1Index = 99;
        int chosen2Index = 99;
        if (cardLeftInGame < 4)
        {
            notPossible = true;
        }
        else
        {
            // Both indexes are drawn from cardsLeftIndexes and may coincide.
            chosen1Index =
            cardsLeftIndexes[
            UnityEngine.Random.Range(0, cardsLeftIndexes.Count)];
            chosen2Index =
            cardsLeftIndexes[
            UnityEngine.Random.Range(0, cardsLeftIndexes.Count)];
            Debug.Log(chosen1Index.ToString() + "," +
                chosen2Index.ToString());
            // A duplicate pick is moved to the next index, and a value past the end is pulled back
            // by 2. Example: with 20 cards, two picks of 19 become 20 and then 18.
            if (chosen1Index == chosen2Index)
            {
                chosen2Index++;
            }
            if (chosen2Index > (instantiatedCards.Length - 1))
            {
                chosen2Index -= 2;
            }
            // Reached only when instantiatedCards holds fewer than two cards.
            if (chosen2Index < 0)
            {
                notPossible = true;
            }
        }
        
        if (!notPossible)
        {
            int tempChosen1Column =
            instantiatedCards[chosen1Index].gameObject.GetComponent<CardPosition>().column;
            int tempChosen1Row =
                instantiatedCards[chosen1Index].gameObject.GetComponent<CardPosition>().row;
            instantiatedCards[chosen1Index].gameObject.GetComponent<CardPosition>().Slide(
                instantiatedCards[chosen2Index].gameObject.transform.position, 2f);
            instantiatedCards[chosen1Index].gameObject.GetComponent<CardPosition>().column =
                instantiatedCards[chosen2Index].gameObject.GetComponent<CardPosition>().column;
            instantiatedCards[chosen1Index].gameObject.GetComponent<CardPosition>().row =
                instantiatedCards[chosen2Index].gameObject.GetComponent<CardPosition>().row;
            instantiatedCards[chosen2Index].gameObject.GetComponent<CardPosition>().Slide(
                instantiatedCards[chosen1Index].gameObject.transform.position, 2f);
            instantiatedCards[chosen2Index].gameObject.GetComponent<CardPosition>().column =
                tempChosen1Column;
            instantiatedCards[chosen2Index].gameObject.GetComponent<CardPosition>().row =
                tempChosen1Row;
        }
    }
    /// <summary>
    /// For 20 cards only: groups the cards by their stored row and swaps two random rows.
    /// </summary>
    private void SwitchTwoRows()
    {
        if (numberOfCards == 20)
        {
            // Five slots per row, so each row must hold exactly five cards or the grouping
            // overflows its array.
            GameObject[] rowCards1 = new GameObject[5];
            int index1 = 0;
            GameObject[] rowCards2 = new GameObject[5];
            int index2 = 0;
            GameObject[] rowCards3 = new GameObject[5];
            int index3 = 0;
            GameObject[] rowCards4 = new GameObject[5];
            int index4 = 0;
            foreach (GameObject card in instantiatedCards)
            {
                if (card.gameObject.GetComponent<CardPosition>().row == 1)
                {
                    rowCards1[index1] =
                        card;
                    index1++;
                }
                else if (card.gameObject.GetComponent<CardPosition>().row == 2)
                {
                    rowCards2[index2] =
                        card;
                    index2++;
                }
                else if (card.gameObject.GetComponent<CardPosition>().row == 3)
                {
                    rowCards3[index3] =
                        card;
                    index3++;
                }
                else if (card.gameObject.GetComponent<CardPosition>().row == 4)
                {
                    rowCards4[index4] =
                        card;
                    index4++;
                }
            }
            // Range(1, 5) gives 1 to 4. These locals hide the row1 and row2 fields inside this
            // method, and equal picks match no branch, so nothing moves.
            int row1 = UnityEngine.Random.Range(1, 5);
            int row2 = UnityEngine.Random.Range(1, 5);
            Debug.Log("ROWS:" + row1.ToString() + ":" + row2.ToString());
            if (row1 == 1)
            {
                if (row2 == 2)
                {
                    SwapRowCards(rowCards1, rowCards2, 1, 2);
                }
                else if (row2 == 3)
                {
                    SwapRowCards(rowCards1, rowCards3, 1, 3);
                }
                else if (row2 == 4)
                {
                    SwapRowCards(rowCards1, rowCards4, 1, 4);
                }
            }
            else if (row1 == 2)
            {
                if (row2 == 1)
                {
                    SwapRowCards(rowCards2, rowCards1, 2, 1);
                }
                else if (row2 == 3)
                {
                    SwapRowCards(rowCards2, rowCards3, 2, 3);
                }
                else if (row2 == 4)
                {
                    SwapRowCards(rowCards2, rowCards4, 2, 4);
                }
            }
            else if (row1 == 3)
            {
                if (row2 == 1)
                {
                    SwapRowCards(rowCards3, rowCards1, 3, 1);
                }
                else if (row2 == 2)
                {
                    SwapRowCards(rowCards3, rowCards2, 3, 2);
                }
                else if (row2 == 4)
                {
                    SwapRowCards(rowCards3, rowCards4, 3, 4);
                }
            }
            else if (row1 == 4)
            {
                if (row2 == 1)
                {
                    SwapRowCards(rowCards4, rowCards1, 4, 1);
                }
                else if (row2 == 2)
                {
                    SwapRowCards(rowCards4, rowCards2, 4, 2);
                }
                else if (row2 == 3)
                {
                    SwapRowCards(rowCards4, rowCards3, 4, 3);
                }
            }
        }
    }
    /// <summary>
    /// Return card on the row,
    /// if not found error
    /// + log
    /// </summary>
    /// <param name="colCards"></param>
    /// <param name="row"></param>
    /// <returns></returns>
    private GameObject GetGO(GameObject[] colCards, int row)
    {
        // Returns the first card whose stored row matches; SwapColumnCards uses it to find the
        // partner in the other column.
        foreach (GameObject card in colCards)
        {
            if (card.gameObject.GetComponent<CardPosition>().row == row)
            {
                return card.gameObject;
            }
        }
        Debug.LogError("NOT FOUND");
        return null;
    }
    /// <summary>
    /// Return card in the column,
    /// if not found error
    /// + log
    /// </summary>
    /// <param name="rowCards"></param>
    /// <param name="col"></param>
    /// <returns></returns>
    private GameObject GetGOColumn(GameObject[] rowCards, int col)
    {
        // Same lookup keyed by stored column, used by SwapRowCards.
        foreach (GameObject card in rowCards)
        {
            if (card.gameObject.GetComponent<CardPosition>().column == col)
            {
                return card.gameObject;
            }
        }
        Debug.LogError("NOT FOUND");
        return null;
    }
    /// <summary>
    /// Slide all cards on positions of other
    /// </summary>
    /// <param name="colCards1"></param>
    /// <param name="colCards2"></param>
    /// <param name="index1"></param>
    /// <param name="index2"></param>
    private void SwapColumnCards(GameObject[] colCards1, GameObject[] colCards2, int index1, int index2)
    {
        // Pairs each card with the card on the same row in the other column, slides the two toward
        // each other's positions, and swaps their column numbers; row numbers stay unchanged.
        foreach (GameObject card in colCards1)
        {
            Debug.Log("ROW:"
                + card.gameObject.GetComponent<CardPosition>().row.ToString());
            GameObject card2 = GetGO(colCards2,
                card.gameObject.GetComponent<CardPosition>().row);
            card.gameObject.GetComponent<CardPosition>().Slide(card2.transform.position, 2f);
            card2.gameObject.GetComponent<CardPosition>().Slide(card.transform.position, 2f);
            int tempChosen1Column =
                card.gameObject.GetComponent<CardPosition>().column;
            card.gameObject.GetComponent<CardPosition>().column =
                card2.gameObject.GetComponent<CardPosition>().column;
            card2.gameObject.GetComponent<CardPosition>().column =
                tempChosen1Column;
        }
    }
    /// <summary>
    /// Slide all cards on positions of other
    /// </summary>
    /// <param name="rowCards1"></param>
    /// <param name="rowCards2"></param>
    /// <param name="index1"></param>
    /// <param name="index2"></param>
    private void SwapRowCards(GameObject[] rowCards1, GameObject[] rowCards2, int index1, int index2)
    {
        // Pairs each card with the card in the same column of the other row, slides the two toward
        // each other's positions, and swaps their row numbers; column numbers stay unchanged.
        foreach (GameObject card in rowCards1)
        {
            Debug.Log("COL:"
                + card.gameObject.GetComponent<CardPosition>().column.ToString());
            GameObject card2 = GetGOColumn(rowCards2,
                card.gameObject.GetComponent<CardPosition>().column);
            card.gameObject.GetComponent<CardPosition>().Slide(card2.transform.position, 2f);
            card2.gameObject.GetComponent<CardPosition>().Slide(card.transform.position, 2f);
            int tempChosen1Row =
                card.gameObject.GetComponent<CardPosition>().row;
            card.gameObject.GetComponent<CardPosition>().row =
                card2.gameObject.GetComponent<CardPosition>().row;
            card2.gameObject.GetComponent<CardPosition>().row =
                tempChosen1Row;
        }
    }
    /// <summary>
    /// For 20 cards only: groups the cards by stored column into five groups of four and swaps two
    /// random columns.
    /// </summary>
    private void SwitchTwoCols()
    {
        if (numberOfCards == 20)
        {
            GameObject[] colCards1 = new GameObject[4];
            int index1 = 0;
            GameObject[] colCards2 = new GameObject[4];
            int index2 = 0;
            GameObject[] colCards3 = new GameObject[4];
            int index3 = 0;
            GameObject[] colCards4 = new GameObject[4];
            int index4 = 0;
            GameObject[] colCards5 = new GameObject[4];
            int index5 = 0;
            foreach (GameObject card in instantiatedCards)
            {
                if (card.gameObject.GetComponent<CardPosition>().column == 1)
                {
                    colCards1[index1] =
                        card;
                    index1++;
                }
                else if (card.gameObject.GetComponent<CardPosition>().column == 2)
                {
                    colCards2[index2] =
                        card;
                    index2++;
                }
                else if (card.gameObject.GetComponent<CardPosition>().column == 3)
                {
                    colCards3[index3] =
                        card;
                    index3++;
                }
                else if (card.gameObject.GetComponent<CardPosition>().column == 4)
                {
                    colCards4[index4] =
                        card;
                    index4++;
                }
                else if (card.gameObject.GetComponent<CardPosition>().column == 5)
                {
                    colCards5[index5] =
                        card;
                    index5++;
                }
            }
            // Range(1, 6) gives 1 to 5, and equal picks match no branch, so nothing moves.
            int col1 = UnityEngine.Random.Range(1, 6);
            int col2 = UnityEngine.Random.Range(1, 6);
            Debug.Log("COLS:" + col1.ToString() + ":" + col2.ToString());
            if (col1 == 1)
            {
                if (col2 == 2)
                {
                    SwapColumnCards(colCards1, colCards2, 1, 2);
                }
                else if (col2 == 3)
                {
                    SwapColumnCards(colCards1, colCards3, 1, 3);
                }
                else if (col2 == 4)
                {
                    SwapColumnCards(colCards1, colCards4, 1, 4);
                }
                else if (col2 == 5)
                {
                    SwapColumnCards(colCards1, colCards5, 1, 5);
                }
            }
            else if (col1 == 2)
            {
                if (col2 == 1)
                {
                    SwapColumnCards(colCards2, colCards1, 2, 1);
                }
                else if (col2 == 3)
                {
                    SwapColumnCards(colCards2, colCards3, 2, 3);
                }
                else if (col2 == 4)
                {
                    SwapColumnCards(colCards2, colCards4, 2, 4);
                }
                else if (col2 == 5)
                {
                    SwapColumnCards(colCards2, colCards5, 2, 5);
                }
            }
            else if (col1 == 3)
            {
                if (col2 == 1)
                {
                    SwapColumnCards(colCards3, colCards1, 3, 1);
                }
                else if (col2 == 2)
                {
                    SwapColumnCards(colCards3, colCards2, 3, 2);
                }
                else if (col2 == 4)
                {
                    SwapColumnCards(colCards3, colCards4, 3, 4);
                }
                else if (col2 == 5)
                {
                    SwapColumnCards(colCards3, colCards5, 3, 5);
                }
            }
            else if (col1 == 4)
            {
                if (col2 == 1)
                {
                    SwapColumnCards(colCards4, colCards1, 4, 1);
                }
                else if (col2 == 2)
                {
                    SwapColumnCards(colCards4, colCards2, 4, 2);
                }
                else if (col2 == 3)
                {
                    SwapColumnCards(colCards4, colCards3, 4, 3);
                }
                else if (col2 == 5)
                {
                    SwapColumnCards(colCards4, colCards5, 4, 5);
                }
            }
            else if (col1 == 5)
            {
                if (col2 == 1)
                {
                    SwapColumnCards(colCards5, colCards1, 5, 1);
                }
                else if (col2 == 2)
                {
                    SwapColumnCards(colCards5, colCards2, 5, 2);
                }
                else if (col2 == 3)
                {
                    SwapColumnCards(colCards5, colCards3, 5, 3);
                }
                else if (col2 == 4)
                {
                    SwapColumnCards(colCards5, colCards4, 5, 4);
                }
            }
        }
    }
    private void RemovePreviousAnimals()
    {
        // Removes the animals before the next iteration's pairing fills addedAnimals again.
        foreach (GameObject go in addedAnimals)
        {
            Destroy(go);
        }
    }
    public void Exit()
    {
        gameManager.buttonClickSound.Play();
        Application.Quit();
    }
    /// <summary>
    /// Lets cards be turned again.
    /// </summary>
    private void CanTurn()
    {
        gameManager.canTurn = true;
    }
    /// <summary>
    /// Must follow InstantiateCardsOneStack, since the animal assignment walks the cards it
    /// created; the music starts one second later.
    /// </summary>
    public void Play()
    {
        backButton.interactable = true;
        boosterButton.interactable = true;
        Invoke("StartGameMusic", 1.0f);
        ShuffleAndAddAnimalsWithNumber();
    }

    public void StartGameMusic()
    {
        // Music starts only if it is not already playing and "mapMusic" is 0.
        if (!gameManager.gameMusicSlow.isPlaying && PlayerPrefs.GetInt("mapMusic") == 0)
        {
            gameManager.gameMusicSlow.Play();
        }
    }
    public void StopGameMusic()
    {
        if (gameManager.gameMusicSlow.isPlaying)
        {
            gameManager.gameMusicSlow.Stop();
        }
    }
    /// <summary>
    /// Waits delayTime, then destroys this iteration's cards and animals. A win moves on to the
    /// next iteration, or reports the whole game once the count reaches iterations; a loss reports
    /// zeros. Example: with iterations 3, the first two wins call Initialize and the third sends
    /// the final result.
    /// </summary>
    public IEnumerator EndGame(bool success, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        DestroyInstantiatedCards();
        RemovePreviousAnimals();
        if (success)
        {
            currentIteration++;
            if (iterations == currentIteration)
            {
                if (special == 1)
                {
                    gameObject.GetComponent<CountdownTimer>().gameEnded = true;
                }
                gameManager.canTurn = false;
                Debug.Log("Whole game won");
                backButton.interactable = false;
                boosterButton.interactable = false;
                // The final report carries the accumulated score and any turns left over.
                gameManager.GameEnded(success, CalculateRating(), p1Score, turnsLeft, false);
                
            }
            else
            {
                Debug.Log("Iteration won");
                // Cards are destroyed above, before Initialize lays out the next set.
                Initialize();
            }
        }
        else
        {
            Debug.Log("Game lost");
            backButton.interactable = false;
            boosterButton.interactable = false;
            gameManager.GameEnded(success, 0, 0, 0, false);
        }
    }
    private void DestroyInstantiatedCards()
    {
        foreach (GameObject card in instantiatedCards)
        {
            Destroy(card);
        }
    }
    /// <summary>
    /// Receives each turned card. The first is stored, and the second settles the pair: a match
    /// scores and may win, while a miss in turns mode spends a turn and may lose. Turning is locked
    /// while a pair is evaluated.
    /// </summary>
    public void CardTurned(GameObject card)
    {
        // A second tap on the first card is ignored and not counted.
        if (cardsTurned == 1 && firstCard == card)
        {
            return;
        }
        cardsTurned++;
        if (cardsTurned == 1)
        {
            firstCard = card;
        }
        else if (cardsTurned == 2)
        {
            gameManager.canTurn = false;
            p1Turns++;
            secondCard = card;
            if (Match())
            {
                gameManager.matchSound.Play();
                // The matched cards are hidden one second later, but AddScore already removes them
                // from the count.
                StartCoroutine(DisableCards(firstCard, secondCard, 1.0f));
                AddScore();
                if (OutOfCards())      // WIN
                {
                    if (!gameEnded)
                    {
                        if(mode == "time")
                        {
                            GetComponent<CountdownTimer>().stop = true;
                        }
                        gameEnded = true;
                        gameManager.canTurn = false;
                        backButton.interactable = false;
                        boosterButton.interactable = false;
                        StartCoroutine(EndGame(true, 2.0f));
                    }
                }
                else
                {
                    // A match costs no turn, so this only ends a game whose turns were already
                    // used up.
                    if (mode == "turns" && turnsLeft == 0 && !gameEnded)
                    {
                        gameEnded = true;
                        gameManager.canTurn = false;
                        backButton.interactable = false;
                        boosterButton.interactable = false;
                        StartCoroutine(EndGame(false, 2.0f));
                    }
                    if (!gameEnded)
                    {
                        gameManager.canTurn = true;
                    }
                }
            }
            else
            {
                // Misses raise the score penalty in every mode but cost turns only in turns mode.
                hutiCounter++;
                if (mode == "turns")
                {
                    turnsLeft--;
                    turnsLeftText.text = turnsLeft.ToString();
                }
                if (mode == "turns" && turnsLeft == 0 && !gameEnded)
                {
                    gameEnded = true;
                    gameManager.canTurn = false;
                    backButton.interactable = false;
                    boosterButton.interactable = false;
                    StartCoroutine(EndGame(false, 2.0f));
                }
                if (!gameEnded)
                {
                    // Turning is allowed again right away, while the two cards flip back one
                    // second later.
                    StartCoroutine(TurnBack(firstCard, secondCard, 1f));
                    gameManager.noMatchSound.Play();
                    if (!gameEnded)
                    {
                        gameManager.canTurn = true;
                    }
                }  
            }
            // Cleared in both outcomes so the next tap starts a new pair.
            firstCard = null;
            secondCard = null;
            cardsTurned = 0;
        }
        else
        {
            // cardsTurned is reset to 0 after every second card, so this is reached only if it was
            // left above 1.
            Debug.LogError("ERROR: More than 2 cards turned!");
        }
    }
    public IEnumerator DisableCards(GameObject firstCardGO, GameObject secondCardGO, float delayTime)
    {
        // The null check happens before the wait, not after it.
        if (firstCardGO.gameObject != null && secondCardGO.gameObject != null)
        {
            yield return new WaitForSeconds(delayTime);
            firstCardGO.GetComponent<Card>().enabled = false;
            secondCardGO.GetComponent<Card>().enabled = false;
            // Hides the parent objects holding the Animator and the Button, so the matched cards
            // disappear and can no longer be tapped.
            firstCardGO.GetComponentInParent<Animator>().gameObject.SetActive(false);
            secondCardGO.GetComponentInParent<Animator>().gameObject.SetActive(false);
            firstCardGO.GetComponentInParent<Button>().gameObject.SetActive(false);
            secondCardGO.GetComponentInParent<Button>().gameObject.SetActive(false);
        }
    }
    private IEnumerator TurnBack(GameObject firstCardGO, GameObject secondCardGO, float delayTime)
    {
        // Null checks come after the wait, so cards destroyed during the delay, such as by
        // EndGame, are skipped.
        yield return new WaitForSeconds(delayTime);
        if (firstCardGO != null)
        {
            firstCardGO.GetComponent<Card>().Back();
        }
        if (secondCardGO != null)
        {
            secondCardGO.GetComponent<Card>().Back();
        }
    }
    private bool Match()
    {
        // Compares the prefab names stored in itemName when the animals were assigned.
        if (firstCard.GetComponent<Card>().itemName ==
            secondCard.GetComponent<Card>().itemName)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    private bool OutOfCards()
    {
        // True only when exactly 0 cards are left; AddScore lowers the count in steps of 2.
        if (cardLeftInGame == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Puts every card face down and turnable again, and clears any pair in progress.
    /// </summary>
    private void ReActivateCards()
    {
        gameManager.canTurn = true;
        foreach (GameObject card in instantiatedCards)
        {
            card.GetComponentInChildren<Animator>().gameObject.SetActive(true);
            card.GetComponentInChildren<Card>().enabled = true;
            card.GetComponentInChildren<Card>().Back();
            card.GetComponentInChildren<Card>().button.enabled = true;
            card.GetComponentInChildren<Card>().anim.gameObject.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
        }
        firstCard = null;
        secondCard = null;
        cardsTurned = 0;
    }
    /// <summary>
    /// Points per match are 10 minus the misses since the last match, with a floor of 1. Example: 0
    /// misses give 10, 3 give 7, and 9 or more give 1.
    /// </summary>
    private void AddScore()
    {
        if (hutiCounter < 10)
        {
            p1Score += (10 - hutiCounter);
        }
        else
        {
            p1Score += 1;
        }
        hutiCounter = 0;
        p1ScoreText.text = p1Score.ToString();
        cardLeftInGame -= 2;
    }
    /// <summary>
    /// Flips both cards back at once and clears the pair without the delay TurnBack uses.
    /// </summary>
    private void NoMatch()
    {
        firstCard.GetComponent<Card>().Back();
        secondCard.GetComponent<Card>().Back();
        firstCard = null;
        secondCard = null;
        cardsTurned = 0;
        gameManager.noMatchSound.Play();
    }
}

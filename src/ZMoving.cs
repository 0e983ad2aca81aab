/*
 * Runs a card-matching memory game made of one or more boards ("iterations"), in which alternating
 * half-rows of cards keep sliding up and down in a Z pattern. Initialize reads the board's
 * settings from PlayerPrefs, lays the cards out on spot objects through InstantiateCardsOneStack,
 * and calls Play, which assigns duplicated animal prefabs through ShuffleAndAddAnimalsWithNumber;
 * on the first board it also starts a repeating MovingPackZ call. Card clicks arrive through
 * CardTurned, which pairs cards, scores matches with AddScore, spends turns on mismatches in turns
 * mode, and starts EndGame when the cards run out or the turns reach zero. EndGame tears the board
 * down and either calls Initialize for the next board or reports the result to GameManager.
 * FixedUpdate blinks the turn counter and booster buttons while fewer than three turns remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Advertisements;

//Menetľov iba pomocou Z náhodne, kartičky sa načítajú z poľa, zabijak, max možného druhu zvierat
public class ZMoving : MonoBehaviour {

    /// <summary>
    /// Card prefab for the current theme, taken from gameManager.cardPrefabs in Initialize; every
    /// card on the board is instantiated from it.
    /// </summary>
    private GameObject cardPrefab;
    private Vector3 firstPosition;

    /// <summary>
    /// Card count for the current board, loaded per iteration; only the value 20 adds rows 3 and 4
    /// in InstantiateCardsOneStack, and the row and column swaps act only at 20.
    /// </summary>
    public int numberOfCards;
	/// <summary>
	/// Distinct animals picked per board; it must not exceed animAnimals.Length, because the
	/// picking loop keeps drawing until it has this many different indexes.
	/// </summary>
	public int numberOfAnimals;
	/// <summary>
	/// First face-up card of the current attempt, set when cardsTurned becomes 1 and cleared after
	/// the second card is handled.
	/// </summary>
	public GameObject firstCard;
    public GameObject secondCard;
    /// <summary>
    /// Pool of animal prefabs taken from the GameManager component on this object; both
    /// ShuffleAndAdd methods shuffle it in place.
    /// </summary>
    private GameObject[] animAnimals;    
    /// <summary>
    /// Animal instances placed on this board's cards, kept so RemovePreviousAnimals can destroy
    /// them at the end of the board.
    /// </summary>
    private GameObject[] addedAnimals; //zoznam pripočítaných animal prefabov
    /// <summary>
    /// Cards face up in the current attempt; CardTurned sets it back to 0 after the second card.
    /// </summary>
    private int cardsTurned;

    /// <summary>
    /// Score summed over all boards; Initialize resets it only when currentIteration is 0.
    /// </summary>
    private int p1Score;

    private int p1Turns;

    public Text p1ScoreText;
    private bool match;
    public GameManager gameManager;
    private bool playing;
    /// <summary>
    /// Spot objects give each card its position, rotation and scale; the A arrays get odd columns
    /// (1, 3, 5) and the B arrays even columns (2, 4), because InstantiateCardsOneStack starts at 1
    /// or 2 and steps by 2.
    /// </summary>
    public GameObject[] card20SpotsRow1A;
    public GameObject[] card20SpotsRow1B;
    public GameObject[] card20SpotsRow2A;
    public GameObject[] card20SpotsRow2B;
    public GameObject[] card20SpotsRow3A;
    public GameObject[] card20SpotsRow3B;
    public GameObject[] card20SpotsRow4A;
    public GameObject[] card20SpotsRow4B;



    public GameObject cardsParent;
    /// <summary>
    /// Cards in creation order (row1A, row1B, row2A, ...); the index of each equals its
    /// CardPosition.number.
    /// </summary>
    public GameObject[] instantiatedCards;


    /// <summary>
    /// Index into gameManager.cardPrefabs; the value 8 also turns the camera background grey.
    /// </summary>
    private int theme;

    int cardsInColumn1;
    int cardsInColumn2;
    int cardsInColumn3;
    int cardsInColumn4;
    int cardsInColumn5;

    public ParticleSystem C1;
    public ParticleSystem C2;
    public ParticleSystem C3;
    public ParticleSystem C4;
    public ParticleSystem C5;

    bool C1done;
    bool C2done;
    bool C3done;
    bool C4done;
    bool C5done;
    /// <summary>
    /// Mismatched attempts since the last match; AddScore lowers the match reward by it and then
    /// clears it.
    /// </summary>
    int hutiCounter;

    /// <summary>
    /// Number of boards in the whole game, read from PlayerPrefs only while it is still zero.
    /// </summary>
    private int iterations;



    /// <summary>
    /// Movable parents of the half-rows; the cards are parented to them, so MovingPackZ carries the
    /// cards along.
    /// </summary>
    public GameObject row1A;
    public GameObject row1B;
    public GameObject row2A;
    public GameObject row2B;
    public GameObject row3A;
    public GameObject row3B;
    public GameObject row4A;
    public GameObject row4B;

    /// <summary>
    /// Turning points for each half-row; MovingPackZ moves each row toward its Up or Down target
    /// depending on aUp.
    /// </summary>
    public Transform r1AUpTarget;
    public Transform r1ADownTarget;
    public Transform r1BUpTarget;
    public Transform r1BDownTarget;
    public Transform r2AUpTarget;
    public Transform r2ADownTarget;
    public Transform r2BUpTarget;
    public Transform r2BDownTarget;
    public Transform r3AUpTarget;
    public Transform r3ADownTarget;
    public Transform r3BUpTarget;
    public Transform r3BDownTarget;
    public Transform r4AUpTarget;
    public Transform r4ADownTarget;
    public Transform r4BUpTarget;
    public Transform r4BDownTarget;

    /// <summary>
    /// Direction flag for MovingPackZ: when true row1A, row2B, row3A and row4B head for their Up
    /// targets while the other four head Down, and the reverse when false.
    /// </summary>
    bool aUp;

    public float speed = 0.2f;



    /// <summary>
    /// Largest distance a row moves per MovingPackZ call, fixed in Initialize from the frame time
    /// at that moment; at 60 fps that is about 0.0167 units per call.
    /// </summary>
    float step;


    /// <summary>
    /// Cards not yet matched; set to numberOfCards at layout and lowered by 2 in AddScore, so
    /// OutOfCards sees 0 after the last pair and SwitchTwoCards stops below 4.
    /// </summary>
    int cardLeftInGame;
    public GameObject player;
    /// <summary>
    /// Set before EndGame is started, so later clicks cannot start a second EndGame and MovingPackZ
    /// stops moving the rows; Initialize clears it.
    /// </summary>
    public bool gameEnded;


    //SPECIAL
    int special;
    /// <summary>
    /// Text form of the mode ("free", "time", "turns") checked by FixedUpdate and CardTurned.
    /// </summary>
    string mode;

    /// <summary>
    /// Turns left in turns mode; each board adds its restrictions value instead of replacing it, so
    /// unspent turns carry over to the next board.
    /// </summary>
    public int turnsLeft;
    public Text turnsLeftText;
    /// <summary>
    /// Per-board limit: seconds in time mode, turns in turns mode.
    /// </summary>
    int restrictions;
    int speciality;

    public Image turnsTimeImage;
    public Sprite turnsSprite;
    public Sprite timeSprite;

    public Button backButton;
    public Button boosterButton;
    public Camera cam;



    /// <summary>
    /// Time of the last blink toggle, so FixedUpdate toggles at most once every 0.5 seconds.
    /// </summary>
    float lastUpdate;
    /// <summary>
    /// True once the low-turns blinking of the booster buttons has been set up; cleared when turns
    /// rise back to 3 or more.
    /// </summary>
    bool blink;



    /// <summary>
    /// True while the inactive booster button offers a free booster through an ad; FixedUpdate then
    /// flashes that button instead of boosterButton.
    /// </summary>
    bool offerBooster; //mám ponúknuť v last-minute staleWare


    //offer booster


    public Sprite getBoosterImage;
    public Sprite inactiveBoosterImage; // dat gray

    public GameObject inactiveBoosterButton;

    //automaticky stále pripravená
    public GameSceneADs gameSceneAds;

    public Sprite boosterButtonUpImage;
    public Sprite boosterButtonDownImage;
    public Sprite boosterButtonErrorImage;



    /// <summary>
    /// Stays -1 until the first Initialize, which makes it 0; each won board adds 1 in EndGame, and
    /// several setup steps run only while it is 0.
    /// </summary>
    private int currentIteration = -1;

    /// <summary>
    /// When true, MovingPackZ leaves the rows where they are.
    /// </summary>
    public bool paused;

    /// <summary>
    /// Index of each created card is appended here; SwitchTwoCards picks its random cards from
    /// these entries.
    /// </summary>
    List<int> cardsLeftIndexes = new List<int>();

    /// <summary>
    /// Sets up one board; it runs for the first board and again from EndGame after each won board,
    /// so first-board-only steps check currentIteration == 0.
    /// </summary>
    public void Initialize()
    {
        // Read only while zero, so later boards keep the same total.
        if (iterations == 0)
        {
            iterations = PlayerPrefs.GetInt("iterations");
        }
        

        // The first call moves -1 to 0; later calls keep the value EndGame increased.
        if (currentIteration == -1)
        {
            currentIteration = 0;
        }


        // Per-board keys end with the board number, e.g. "numberOfCards0" then "numberOfCards1",
        // while "special" and "theme" are shared by all boards.
        numberOfCards = PlayerPrefs.GetInt("numberOfCards" + currentIteration);
        numberOfAnimals = PlayerPrefs.GetInt("numberOfAnimals" + currentIteration);
        restrictions = PlayerPrefs.GetInt("restrictions" + currentIteration);
        special = PlayerPrefs.GetInt("special");
        speciality = PlayerPrefs.GetInt("specialities" + currentIteration);

        theme = PlayerPrefs.GetInt("theme");



        // The theme must be a valid index into cardPrefabs, since the prefab is taken from that
        // array.
        cardPrefab = gameManager.cardPrefabs[theme].gameObject;



        // Free mode needs no timer or turn counter, so both are switched off.
        if (special == 0)
        {
            this.gameObject.GetComponent<CountdownTimer>().enabled = false;
            mode = "free";
            turnsTimeImage.gameObject.SetActive(false);
        }
        else if (special == 1 )
        {
            // The timer starts only on the first board; later boards add their seconds to what is
            // left, e.g. 12 seconds left plus restrictions 30 gives 42.
            if(currentIteration == 0)
            {
                this.gameObject.GetComponent<CountdownTimer>().startTimer(restrictions);
                mode = "time";
                turnsTimeImage.sprite = timeSprite;
            }
            else
            {
                // The int restriction is widened to float because AddTime takes a float.
                float newTime = restrictions;
                Debug.Log(newTime.ToString());
                this.gameObject.GetComponent<CountdownTimer>().AddTime(newTime);
            }
        }
        else if(special == 2)
        {
            this.gameObject.GetComponent<CountdownTimer>().enabled = false;
            // Turns accumulate: 5 turns left after one board plus restrictions 8 gives 13 for the
            // next board.
            turnsLeft = turnsLeft + restrictions;
            turnsLeftText.text = turnsLeft.ToString();


            turnsTimeImage.sprite = turnsSprite;
            mode = "turns";
        }
        
        // Theme 8 gets a grey camera background instead of the scene's default.
        if (theme == 8) //nocna obloha
        {
           cam.backgroundColor = Color.grey;
        }
        
        // GameManager receives the card count for this board.
        gameManager.numberOfCards = numberOfCards;

        aUp = false;
        // MovingPackZ runs on a fixed 0.01 second repeat, so this per-call distance is set once
        // here instead of being recomputed per frame.
        step = 1f * Time.deltaTime;
        cardsInColumn1 = 0;
        cardsInColumn3 = 0;
        cardsInColumn3 = 0;
        cardsInColumn4 = 0;
        cardsInColumn5 = 0;


        // Score and level name reset only on the first board, so points from earlier boards are
        // kept.
        if (currentIteration == 0)
        {
            p1Score = 0;
            PlayerPrefs.SetString("levelName", string.Empty);
        }
        
        
        // Per-board flags are cleared before the new cards are laid out.
        C1done = false;
        C2done = false;
        C3done = false;
        C4done = false;
        C5done = false;

        // The animal pool is taken fresh from the GameManager component before the cards are
        // filled.
        animAnimals = this.gameObject.GetComponent<GameManager>().animAnimals;


        // Cards must exist before Play, because Play's ShuffleAndAddAnimalsWithNumber walks
        // instantiatedCards to attach animals.
        InstantiateCardsOneStack();



        Play();
        gameManager.canTurn = true;

        gameEnded = false;

        // The repeating motion starts only once; later boards reuse the running repeat, since
        // another InvokeRepeating would add a second call every 0.01 seconds and double the row
        // speed.
        if (currentIteration == 0)
        {
            InvokeRepeating("MovingPackZ", .01f, .01f);
        }
        

    }


    /// <summary>
    /// Ends the game as lost: it marks the game ended, blocks turning, and starts EndGame with a
    /// one second delay.
    /// </summary>
    public void TimeIsUp()
    {
        gameEnded = true;
        gameManager.canTurn = false;
        StartCoroutine(EndGame(false, 1f));
    }


    /// <summary>
    /// In turns mode, warns the player once fewer than 3 turns remain and, where possible, points
    /// to a booster; when turns recover it restores the normal display.
    /// </summary>
    private void FixedUpdate()
    {
        //TURNS MODE
        if(mode == "turns" && turnsLeft < 3 && !gameEnded)
        {
            turnsLeftText.color = Color.red;

            // Every 0.5 seconds the counter is hidden or shown and the warning sound plays, so the
            // text blinks at one toggle per half second.
            if (Time.time - lastUpdate >= 0.5f)//speed
            {
                if (turnsLeftText.gameObject.activeSelf)
                {
                    turnsLeftText.gameObject.SetActive(false);

                    // Button sprites flash together with the counter only after blink has been set
                    // up below.
                    if (blink)
                    {

                        if(offerBooster)
                        {
                            inactiveBoosterButton.GetComponent<Image>().sprite = getBoosterImage;
                        }
                        else
                        {
                            // The booster button changes sprite only if the player owns boosters.
                            if (gameManager.playerBoosters > 0)
                            {
                                boosterButton.GetComponent<Image>().sprite = boosterButtonDownImage;
                            }
                        }
                    }
                }
                else if(!turnsLeftText.gameObject.activeSelf)
                {
                    turnsLeftText.gameObject.SetActive(true);
                    if (blink)
                    {

                        if (offerBooster)
                        {
                            inactiveBoosterButton.GetComponent<Image>().sprite = inactiveBoosterImage;
                        }
                        else
                        {
                            if (gameManager.playerBoosters > 0) //staleware nemoze mat booster v button
                            {
                                boosterButton.GetComponent<Image>().sprite = boosterButtonUpImage;
                            }
                        }
                    }

                }
                gameManager.timeOutSOund.Play();
                //zvuk
                lastUpdate = Time.time;
            }

            // Setup is retried each fixed step until one branch sets blink: with no boosters, the
            // free ad bonus still unused, an ad ready and the network verified, the inactive
            // button is enabled as a free offer; with boosters owned, only flashing starts; when
            // offline, the error sprite is shown and blink stays false, so the check repeats.
            if(!blink)
            {
                if (gameManager.playerBoosters == 0 && PlayerPrefs.GetInt("boosterBonusUsed") == 0 && gameSceneAds.IsAdReady() && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
                {
                    inactiveBoosterButton.GetComponent<Button>().enabled = true;

                    offerBooster = true;
                    blink = true;
                }
                else if (gameManager.playerBoosters > 0 && gameSceneAds.IsAdReady() && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
                {
                    blink = true;
                }
                else if(InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
                {
                    inactiveBoosterButton.GetComponent<Image>().sprite = boosterButtonErrorImage;
                }
            }
        }
        else if(mode == "turns" && !gameEnded && blink)
        {
            turnsLeftText.color = Color.black;

            turnsLeftText.gameObject.SetActive(true);
            blink = false;

            //booster button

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
    /// Handles a press on the free booster offer; it works only with a verified network connection,
    /// and otherwise shows the error sprite.
    /// </summary>
    public void GetBoosterButtonPushed()
    {
        if(!gameEnded) 
        {
            if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
            {
                // The game is paused before the ad opens.
                gameManager.PauseGame();



                inactiveBoosterButton.GetComponent<Image>().sprite = inactiveBoosterImage;
                inactiveBoosterButton.GetComponent<Button>().enabled = false;
                // Storing 1 under "boosterBonusUsed" keeps FixedUpdate from offering the free
                // booster again.
                PlayerPrefs.SetInt("boosterBonusUsed", 1);

                // In time mode the timer's own offer flag is cleared too, so it does not offer the
                // booster a second time.
                if (special == 1) //nechat to pojest
                {
                    this.gameObject.GetComponent<CountdownTimer>().offerBooster = false;

                }
                offerBooster = false;

                // The ad is opened only after all offer state is cleared.
                gameSceneAds.OpenAD();
            }
            else
            {
                inactiveBoosterButton.GetComponent<Image>().sprite = boosterButtonErrorImage;
            }
        }
        
        //musí vyskočiť ad, 
    }

    /// <summary>
    /// Builds the board from the spot arrays: p is the running card number and array index, r the
    /// row, and c the column, starting at 1 for A arrays and 2 for B arrays and stepping by 2 so
    /// the halves interleave, e.g. three row1A spots get columns 1, 3, 5 and two row1B spots get 2,
    /// 4.
    /// </summary>
    private void InstantiateCardsOneStack()
    {
        // The array must hold every spot used: rows 3 and 4 are added only when numberOfCards is
        // 20, so any other count must equal the spots of rows 1 and 2.
        instantiatedCards = new GameObject[numberOfCards];

        //1
        int p = 0;
        int c = 1;
        int r = 1;
        foreach (GameObject card20Spot in card20SpotsRow1A)
        {
            GameObject tempCard = Instantiate(cardPrefab, card20Spot.transform.position, card20Spot.transform.rotation);


            // Each card is parented to its movable half-row so MovingPackZ carries it.
            tempCard.transform.SetParent(row1A.transform);
            tempCard.transform.localScale = card20Spot.transform.localScale;
            tempCard.GetComponentInChildren<Card>().sceneManager = this.gameObject;
            // CardPosition stores the card's grid cell and number, which the swap methods read and
            // rewrite.
            tempCard.GetComponent<CardPosition>().column = c;
            tempCard.GetComponent<CardPosition>().row = r;
            tempCard.GetComponent<CardPosition>().number = p;

            instantiatedCards[p] = tempCard;
            cardsLeftIndexes.Add(p);

            cardsInColumn1++;
            p++;
            c = c + 2;
        }

        // B half-rows start at column 2 so they fill the gaps left by the A half-row.
        c = 2;
        foreach (GameObject card20Spot in card20SpotsRow1B)
        {
            GameObject tempCard = Instantiate(cardPrefab, card20Spot.transform.position, card20Spot.transform.rotation);

            tempCard.transform.SetParent(row1B.transform);
            tempCard.transform.localScale = card20Spot.transform.localScale;
            tempCard.GetComponentInChildren<Card>().sceneManager = this.gameObject;
            tempCard.GetComponent<CardPosition>().column = c;
            tempCard.GetComponent<CardPosition>().row = r;
            tempCard.GetComponent<CardPosition>().number = p;

            instantiatedCards[p] = tempCard;
            cardsLeftIndexes.Add(p);

            cardsInColumn1++;
            p++;
            c = c + 2;
        }
        

        //2
        r = 2;
        c = 1;
        foreach (GameObject card20Spot in card20SpotsRow2A)
        {
            GameObject tempCard = Instantiate(cardPrefab, card20Spot.transform.position, card20Spot.transform.rotation);

            tempCard.transform.SetParent(row2A.transform);
            tempCard.transform.localScale = card20Spot.transform.localScale;
            tempCard.GetComponentInChildren<Card>().sceneManager = this.gameObject;
            tempCard.GetComponent<CardPosition>().column = c;
            tempCard.GetComponent<CardPosition>().row = r;
            tempCard.GetComponent<CardPosition>().number = p;

            instantiatedCards[p] = tempCard;
            cardsLeftIndexes.Add(p);




            cardsInColumn1++;
            p++;
            c = c + 2;
        }

        c = 2;
        foreach (GameObject card20Spot in card20SpotsRow2B)
        {
            GameObject tempCard = Instantiate(cardPrefab, card20Spot.transform.position, card20Spot.transform.rotation);

            tempCard.transform.SetParent(row2B.transform);
            tempCard.transform.localScale = card20Spot.transform.localScale;
            tempCard.GetComponentInChildren<Card>().sceneManager = this.gameObject;
            tempCard.GetComponent<CardPosition>().column = c;
            tempCard.GetComponent<CardPosition>().row = r;
            tempCard.GetComponent<CardPosition>().number = p;

            instantiatedCards[p] = tempCard;
            cardsLeftIndexes.Add(p);


            cardsInColumn1++;
            p++;
            c = c + 2;
        }

        //3
        if(numberOfCards == 20)
        {
            r = 3;
            c = 1;
            foreach (GameObject card20Spot in card20SpotsRow3A)
            {
                GameObject tempCard = Instantiate(cardPrefab, card20Spot.transform.position, card20Spot.transform.rotation);

                tempCard.transform.SetParent(row3A.transform);
                tempCard.transform.localScale = card20Spot.transform.localScale;
                tempCard.GetComponentInChildren<Card>().sceneManager = this.gameObject;
                tempCard.GetComponent<CardPosition>().column = c;
                tempCard.GetComponent<CardPosition>().row = r;
                tempCard.GetComponent<CardPosition>().number = p;

                instantiatedCards[p] = tempCard;
                cardsLeftIndexes.Add(p);



                cardsInColumn1++;
                p++;
                c = c + 2;
            }

            c = 2;
            foreach (GameObject card20Spot in card20SpotsRow3B)
            {
                GameObject tempCard = Instantiate(cardPrefab, card20Spot.transform.position, card20Spot.transform.rotation);

                tempCard.transform.SetParent(row3B.transform);
                tempCard.transform.localScale = card20Spot.transform.localScale;
                tempCard.GetComponentInChildren<Card>().sceneManager = this.gameObject;
                tempCard.GetComponent<CardPosition>().column = c;
                tempCard.GetComponent<CardPosition>().row = r;
                tempCard.GetComponent<CardPosition>().number = p;

                instantiatedCards[p] = tempCard;
                cardsLeftIndexes.Add(p);

                cardsInColumn1++;
                p++;
                c = c + 2;
            }

            //4
            r = 4;
            c = 1;
            foreach (GameObject card20Spot in card20SpotsRow4A)
            {
                GameObject tempCard = Instantiate(cardPrefab, card20Spot.transform.position, card20Spot.transform.rotation);

                tempCard.transform.SetParent(row4A.transform);
                tempCard.transform.localScale = card20Spot.transform.localScale;
                tempCard.GetComponentInChildren<Card>().sceneManager = this.gameObject;
                tempCard.GetComponent<CardPosition>().column = c;
                tempCard.GetComponent<CardPosition>().row = r;
                tempCard.GetComponent<CardPosition>().number = p;

                instantiatedCards[p] = tempCard;
                cardsLeftIndexes.Add(p);


                cardsInColumn1++;
                p++;
                c = c + 2;
            }

            c = 2;
            foreach (GameObject card20Spot in card20SpotsRow4B)
            {
                GameObject tempCard = Instantiate(cardPrefab, card20Spot.transform.position, card20Spot.transform.rotation);

                tempCard.transform.SetParent(row4B.transform);
                tempCard.transform.localScale = card20Spot.transform.localScale;
                tempCard.GetComponentInChildren<Card>().sceneManager = this.gameObject;
                tempCard.GetComponent<CardPosition>().column = c;
                tempCard.GetComponent<CardPosition>().row = r;
                tempCard.GetComponent<CardPosition>().number = p;

                instantiatedCards[p] = tempCard;
                cardsLeftIndexes.Add(p);

                cardsInColumn1++;
                p++;
                c = c + 2;
            }
        }
        


        // Every card starts unmatched.
        cardLeftInGame = numberOfCards;
    }



    /// <summary>
    /// Fills the cards with animals in matched pairs: it shuffles the pool, picks numberOfAnimals
    /// distinct animals, lays them out in pairs, shuffles those pairs across the board and attaches
    /// one animal to each card.
    /// </summary>
    public void ShuffleAndAddAnimalsWithNumber()
    {
        // In-place Fisher-Yates shuffle; Random.Range with int arguments excludes the upper bound,
        // so r runs from t to Length - 1.
        for (int t = 0; t < animAnimals.Length; t++)
        {
            GameObject tmp = animAnimals[t];
            int r = UnityEngine.Random.Range(t, animAnimals.Length);
            animAnimals[t] = animAnimals[r];
            animAnimals[r] = tmp;
        }

        GameObject[] pickedAnimals = new GameObject[numberOfAnimals];

        List<int> randomIndexes = new List<int>();

        int counter = 0;

        Debug.Log("Number of animals:" + numberOfAnimals);
        // Rejection sampling draws random indexes until numberOfAnimals different ones are
        // collected, so the pool must hold at least that many animals.
        while (counter < numberOfAnimals)
        {
            int value = UnityEngine.Random.Range(0, animAnimals.Length);

            if (!randomIndexes.Contains(value))
            {
                pickedAnimals[counter] = animAnimals[value];
                randomIndexes.Add(value);
                Debug.Log("Index:" + value);
                counter++;
            }
            
        }


        GameObject[] tempAnimals = new GameObject[numberOfCards];

        //duplikaciu
        int tempIndex = 0;
        // Each slot pair t, t + 1 gets the same animal, cycling through the picked ones: with 20
        // cards and 5 animals the 10 pairs use animals 0, 1, 2, 3, 4, 0, 1, 2, 3, 4, so each
        // animal appears on 4 cards; with an odd count the last slot gets an animal alone.
        for (int t=0;t<numberOfCards;t=t+2)
        {
            tempAnimals[t] = pickedAnimals[tempIndex];
            if(t+1 < numberOfCards)
            {
                tempAnimals[t+1] = pickedAnimals[tempIndex];
            }
            tempIndex++;

            if(tempIndex == pickedAnimals.Length)//zacina zvacsa zippcom, lenze tu by nemal
            {
                tempIndex = 0;
            }
        }

       // A second Fisher-Yates shuffle spreads the pairs over random board positions.
       for (int t = 0; t < tempAnimals.Length; t++)
        {
            GameObject tmp = tempAnimals[t];
            int r = UnityEngine.Random.Range(t, tempAnimals.Length);
            tempAnimals[t] = tempAnimals[r];
            tempAnimals[r] = tmp;
        }

        int counter2 = 0;
        addedAnimals = new GameObject[numberOfCards];
        // Animals are assigned in instantiatedCards order, one per card.
        foreach (GameObject instantiatedCard in instantiatedCards)
        {
            GameObject card = instantiatedCard.gameObject.GetComponentInChildren<Card>().gameObject; // nested


            GameObject animal = Instantiate(tempAnimals[counter2], card.transform.position, card.transform.rotation);
            

            // The animal is parented under the card's nested Card object so it moves and hides
            // with the card.
            animal.transform.SetParent(card.transform);

            animal.transform.localScale = instantiatedCard.transform.localScale;

            // itemName is set to the prefab name, which is what Match compares, so two cards match
            // exactly when they carry the same prefab.
            instantiatedCard.GetComponentInChildren<Card>().itemName = tempAnimals[counter2].name;

            addedAnimals[counter2] = animal;
            counter2++;
        }
    }

    /// <summary>
    /// Like ShuffleAndAddAnimalsWithNumber, but each pair draws its animal at random with
    /// replacement, so one animal may land on more than two cards and some pool animals may not
    /// appear.
    /// </summary>
    public void ShuffleAndAddAnimals(int numberOfAnim)
    {
        for (int t = 0; t < animAnimals.Length; t++)
        {
            GameObject tmp = animAnimals[t];
            int r = UnityEngine.Random.Range(t, animAnimals.Length);
            animAnimals[t] = animAnimals[r];
            animAnimals[r] = tmp;
        }

        GameObject[] tempAnimals = new GameObject[numberOfCards];
        int rnd = 0;
        for(int i=0;i<numberOfCards;i=i+2)
        {
            // Both cards of a pair share the same draw, so matches always exist.
            rnd = UnityEngine.Random.Range(0, animAnimals.Length);
            tempAnimals[i] = animAnimals[rnd];
            if (i + 1 < numberOfCards)
            {
                tempAnimals[i + 1] = animAnimals[rnd];
            }
        }

        for (int t = 0; t < tempAnimals.Length; t++)
        {
            GameObject tmp = tempAnimals[t];
            int r = UnityEngine.Random.Range(t, tempAnimals.Length);
            tempAnimals[t] = tempAnimals[r];
            tempAnimals[r] = tmp;
        }

        int counter = 0;
        addedAnimals = new GameObject[numberOfCards];
        foreach (GameObject instantiatedCard in instantiatedCards)
        {
            GameObject card = instantiatedCard.gameObject.GetComponentInChildren<Card>().gameObject; // nested


            GameObject animal = Instantiate(tempAnimals[counter], card.transform.position, card.transform.rotation);
            animal.transform.SetParent(card.transform);

            // The animal is shrunk by 0.6 in x and y instead of taking the card's scale.
            animal.transform.localScale -= new Vector3(0.6f,0.6f,0);

            instantiatedCard.GetComponentInChildren<Card>().itemName = tempAnimals[counter].name;

            addedAnimals[counter] = animal;
            counter++;
        }
    }

    /// <summary>
    /// Applies a booster: time mode gains 10 seconds and stops the timer's blinking; turns mode
    /// gains 6 turns, e.g. 2 becomes 8, which lifts it to 3 or more so FixedUpdate restores the
    /// normal display; free mode only logs an error.
    /// </summary>
    public void ActivateBooster()
    {
        gameManager.boosterSound.Play();


        if (special == 1) //pridat 10 sec
        {

            this.gameObject.GetComponent<CountdownTimer>().AddTime(10);
            this.gameObject.GetComponent<CountdownTimer>().blink = false;
        }
        else if (special == 2) //pridat 6 tahov
        {
            turnsLeft = turnsLeft + 6;
            turnsLeftText.text = turnsLeft.ToString();
        }
        else
        {
            Debug.LogError("ERROR");
        }

        
    }

    /// <summary>
    /// Runs every 0.01 seconds: moves alternating half-rows in opposite directions by step and
    /// flips direction only when row1A reaches its target within 0.001, so the other rows turn at
    /// that same moment whether or not they have reached their own targets.
    /// </summary>
    private void MovingPackZ()
    {
        // Paused or ended games leave the rows where they are.
        if (!paused && !gameEnded)
        {
        
            if (aUp)
            {
                row1A.gameObject.transform.position = Vector3.MoveTowards(row1A.gameObject.transform.position, r1AUpTarget.position, step);
                row2B.gameObject.transform.position = Vector3.MoveTowards(row2B.gameObject.transform.position, r2BUpTarget.position, step);
                row3A.gameObject.transform.position = Vector3.MoveTowards(row3A.gameObject.transform.position, r3AUpTarget.position, step);
                row4B.gameObject.transform.position = Vector3.MoveTowards(row4B.gameObject.transform.position, r4BUpTarget.position, step);


                row1B.gameObject.transform.position = Vector3.MoveTowards(row1B.gameObject.transform.position, r1BDownTarget.position, step);
                row2A.gameObject.transform.position = Vector3.MoveTowards(row2A.gameObject.transform.position, r2ADownTarget.position, step);
                row3B.gameObject.transform.position = Vector3.MoveTowards(row3B.gameObject.transform.position, r3BDownTarget.position, step);
                row4A.gameObject.transform.position = Vector3.MoveTowards(row4A.gameObject.transform.position, r4ADownTarget.position, step);
                if (Vector3.Distance(row1A.transform.position, r1AUpTarget.position) < 0.001f)
                {
                    aUp = false;
                    Debug.Log("DOWN");
                }
            }
            else
            {
                row1A.gameObject.transform.position = Vector3.MoveTowards(row1A.gameObject.transform.position, r1ADownTarget.position, step);
                row2B.gameObject.transform.position = Vector3.MoveTowards(row2B.gameObject.transform.position, r2BDownTarget.position, step);
                row3A.gameObject.transform.position = Vector3.MoveTowards(row3A.gameObject.transform.position, r3ADownTarget.position, step);
                row4B.gameObject.transform.position = Vector3.MoveTowards(row4B.gameObject.transform.position, r4BDownTarget.position, step);


                row1B.gameObject.transform.position = Vector3.MoveTowards(row1B.gameObject.transform.position, r1BUpTarget.position, step);
                row2A.gameObject.transform.position = Vector3.MoveTowards(row2A.gameObject.transform.position, r2AUpTarget.position, step);
                row3B.gameObject.transform.position = Vector3.MoveTowards(row3B.gameObject.transform.position, r3BUpTarget.position, step);
                row4A.gameObject.transform.position = Vector3.MoveTowards(row4A.gameObject.transform.position, r4AUpTarget.position, step);

                if (Vector3.Distance(row1A.transform.position, r1ADownTarget.position) < 0.001f)
                {
                    aUp = true;
                    Debug.Log("UP");
                }
            }
        }
    }

    /// <summary>
    /// Swaps two random cards still in play by sliding each to the other's position and exchanging
    /// their row and column values; with fewer than 4 cards left it does nothing.
    /// </summary>
    private void SwitchTwoCards()
    {
        //choose two random cards and exchange their positions


        
        bool skip = false;
       

        int index1 = 99;
        int index2 = 99;

        if (cardLeftInGame < 4)
        {
            //last two cards left
            skip = true;
        }
        else
        {
            // Both indexes come from cardsLeftIndexes, so either may be any card number recorded
            // there.
            index1 = cardsLeftIndexes[UnityEngine.Random.Range(0,cardsLeftIndexes.Count)];
            index2 = cardsLeftIndexes[UnityEngine.Random.Range(0, cardsLeftIndexes.Count)];

            Debug.Log(index1.ToString()+","+index2.ToString());
            // Equal picks are separated by moving index2 up one, and past the last card it steps
            // back two, e.g. with 20 cards both picks 19 give 20 and then 18.
            if (index1 == index2)
            {
                index2++;
            }

            if (index2 > instantiatedCards.Length - 1)
            {
                index2 = index2 - 2;
            }

            if (index2 < 0)
            {
                skip = true;
            }
        }
        


        if (!skip)
        {
            // The first card's cell is saved before it is overwritten, so the second card can
            // receive it.
            int tempColumn = instantiatedCards[index1].gameObject.GetComponent<CardPosition>().column;
            int tempRow = instantiatedCards[index1].gameObject.GetComponent<CardPosition>().row;
            
            instantiatedCards[index1].gameObject.GetComponent<CardPosition>().Slide(instantiatedCards[index2].gameObject.transform.position, 2);

            instantiatedCards[index1].gameObject.GetComponent<CardPosition>().column = instantiatedCards[index2].gameObject.GetComponent<CardPosition>().column;
            instantiatedCards[index1].gameObject.GetComponent<CardPosition>().row = instantiatedCards[index2].gameObject.GetComponent<CardPosition>().row;

            instantiatedCards[index2].gameObject.GetComponent<CardPosition>().Slide(instantiatedCards[index1].gameObject.transform.position, 2);
            instantiatedCards[index2].gameObject.GetComponent<CardPosition>().column = tempColumn;
            instantiatedCards[index2].gameObject.GetComponent<CardPosition>().row = tempRow;
        }

        
    }

    /// <summary>
    /// On a 20-card board, groups the cards by their current row into four arrays of five and
    /// slides two random rows past each other through SwapRowCards.
    /// </summary>
    private void SwitchTwoRows()
    {
        //4 x 5
        if(numberOfCards == 20)
        {
            GameObject[] rowCards1 = new GameObject[5];
            int counter1 = 0;
            GameObject[] rowCards2 = new GameObject[5];
            int counter2 = 0;
            GameObject[] rowCards3 = new GameObject[5];
            int counter3 = 0;
            GameObject[] rowCards4 = new GameObject[5];
            int counter4 = 0;

            //separujeme
            foreach (GameObject instantiatedCard in instantiatedCards)
            {
                if (instantiatedCard.gameObject.GetComponent<CardPosition>().row == 1)
                {
                    rowCards1[counter1] = instantiatedCard;
                    counter1++;
                }
                else if (instantiatedCard.gameObject.GetComponent<CardPosition>().row == 2)
                {
                    rowCards2[counter2] = instantiatedCard;
                    counter2++;
                }
                else if (instantiatedCard.gameObject.GetComponent<CardPosition>().row == 3)
                {
                    rowCards3[counter3] = instantiatedCard;
                    counter3++;
                }
                else if (instantiatedCard.gameObject.GetComponent<CardPosition>().row == 4)
                {
                    rowCards4[counter4] = instantiatedCard;
                    counter4++;
                }
            }

            // Random.Range(1, 5) gives 1 to 4; when both picks are equal no branch matches and no
            // rows move.
            int index1 = UnityEngine.Random.Range(1, 5);
            int index2 = UnityEngine.Random.Range(1, 5);

            Debug.Log("ROWS:" + index1.ToString()+":"+index2.ToString());
            if (index1 == 1)
            {
                if(index2 == 2)
                {
                    SwapRowCards(rowCards1, rowCards2,1,2);
                }else if(index2 == 3)
                {
                    SwapRowCards(rowCards1, rowCards3,1,3);
                }else if(index2 == 4)
                {
                   SwapRowCards(rowCards1, rowCards4,1,4);
                }
            }
            else if (index1 == 2)
            {
                if (index2 == 1)
                {
                    SwapRowCards(rowCards2, rowCards1,2,1);
                }
                else if (index2 == 3)
                {
                    SwapRowCards(rowCards2, rowCards3,2,3);
                }
                else if (index2 == 4)
                {
                    SwapRowCards(rowCards2, rowCards4,2,4);
                }
            }
            else if (index1 == 3)
            {
                if (index2 == 1)
                {
                    SwapRowCards(rowCards3, rowCards1,3,1);
                }
                else if (index2 == 2)
                {
                    SwapRowCards(rowCards3, rowCards2,3,2);
                }
                else if (index2 == 4)
                {
                    SwapRowCards(rowCards3, rowCards4,3,4);
                }
            }
            else if (index1 == 4)
            {
                if (index2 == 1)
                {
                    SwapRowCards(rowCards4, rowCards1,4,1);
                }
                else if (index2 == 2)
                {
                    SwapRowCards(rowCards4, rowCards2,4,2);
                }
                else if (index2 == 3)
                {
                    SwapRowCards(rowCards4, rowCards3,4,3);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first card in the array whose row equals the given row, or logs an error and
    /// returns null if none does.
    /// </summary>
    private GameObject GetGO(GameObject[] colCards,int row)
    {
        foreach (GameObject colCard in colCards)
        {
            if (colCard.gameObject.GetComponent<CardPosition>().row == row)
            {
                return colCard.gameObject;
            }
        }

        Debug.LogError("NOT FOUND");
        return null;
    }

    /// <summary>
    /// Returns the first card in the array whose column equals the given column, or logs an error
    /// and returns null if none does.
    /// </summary>
    private GameObject GetGOColumn(GameObject[] rowCards, int col)
    {
        foreach (GameObject rowCard in rowCards)
        {
            if (rowCard.gameObject.GetComponent<CardPosition>().column == col)
            {
                return rowCard.gameObject;
            }
        }

        Debug.LogError("NOT FOUND");
        return null;
    }

    /// <summary>
    /// Column counterpart of SwapRowCards. It pairs cards by equal row, slides them past each other and
    /// exchanges their column values.
    /// </summary>
    private void SwapColumnCards(GameObject[] colCards1,GameObject[] colCards2,int index1, int index2)
    {
        // For each card of the first column the partner is the card with the same row in the
        // second column, e.g. column 1 row 3 pairs with column 4 row 3; rows stay as they are and
        // only the column values are exchanged.
        foreach (GameObject colCard in colCards1)
        {
            Debug.Log("ROW:" + colCard.gameObject.GetComponent<CardPosition>().row);
            GameObject gameObj = GetGO(colCards2,colCard.gameObject.GetComponent<CardPosition>().row);

            colCard.gameObject.GetComponent<CardPosition>().Slide(gameObj.transform.position, 2);
            gameObj.gameObject.GetComponent<CardPosition>().Slide(colCard.transform.position, 2);

            int temp;

            temp = colCard.gameObject.GetComponent<CardPosition>().column;
            colCard.gameObject.GetComponent<CardPosition>().column = gameObj.gameObject.GetComponent<CardPosition>().column;
            gameObj.gameObject.GetComponent<CardPosition>().column = temp;
        }
    }

    /// <summary>
    /// Pairs each card of the first row with the card of equal column in the second row, slides
    /// them past each other and exchanges their row values, leaving columns as they are.
    /// </summary>
    private void SwapRowCards(GameObject[] rowCards1, GameObject[] rowCards2, int index1, int index2)
    {
        foreach (GameObject rowCard in rowCards1)
        {
            Debug.Log("COL:" + rowCard.gameObject.GetComponent<CardPosition>().column);
            GameObject gameObj = GetGOColumn(rowCards2, rowCard.gameObject.GetComponent<CardPosition>().column);

            rowCard.gameObject.GetComponent<CardPosition>().Slide(gameObj.transform.position, 2);
            gameObj.gameObject.GetComponent<CardPosition>().Slide(rowCard.transform.position, 2);

            int temp;

            temp = rowCard.gameObject.GetComponent<CardPosition>().row;
            rowCard.gameObject.GetComponent<CardPosition>().row = gameObj.gameObject.GetComponent<CardPosition>().row;
            gameObj.gameObject.GetComponent<CardPosition>().row = temp;
        }
    }


    /// <summary>
    /// On a 20-card board, groups the cards by current column into five arrays of four and slides
    /// two random columns past each other through SwapColumnCards.
    /// </summary>
    private void SwitchTwoCols()
    {
        //4 x 5
        if (numberOfCards == 20)
        {
            GameObject[] col1 = new GameObject[4];
            int counter1 = 0;
            GameObject[] col2 = new GameObject[4];
            int counter2 = 0;
            GameObject[] col3 = new GameObject[4];
            int counter3 = 0;
            GameObject[] col4 = new GameObject[4];
            int counter4 = 0;
            GameObject[] col5 = new GameObject[4];
            int counter5 = 0;

            //separujeme
            foreach (GameObject instantiatedCard in instantiatedCards)
            {
                if (instantiatedCard.gameObject.GetComponent<CardPosition>().column == 1)
                {
                    col1[counter1] = instantiatedCard;
                    counter1++;
                }
                else if (instantiatedCard.gameObject.GetComponent<CardPosition>().column == 2)
                {
                    col2[counter2] = instantiatedCard;
                    counter2++;
                }
                else if (instantiatedCard.gameObject.GetComponent<CardPosition>().column == 3)
                {
                    col3[counter3] = instantiatedCard;
                    counter3++;
                }
                else if (instantiatedCard.gameObject.GetComponent<CardPosition>().column == 4)
                {
                    col4[counter4] = instantiatedCard;
                    counter4++;
                }
                else if (instantiatedCard.gameObject.GetComponent<CardPosition>().column == 5)
                {
                    col5[counter5] = instantiatedCard;
                    counter5++;
                }
            }

            // Random.Range(1, 6) gives 1 to 5; equal picks match no branch and nothing moves.
            int index1 = UnityEngine.Random.Range(1, 6);
            int index2 = UnityEngine.Random.Range(1, 6);

            Debug.Log("COLS:" + index1.ToString() + ":" + index2.ToString());
            if(index1 == 1)
            {
                if(index2 == 2)
                {
                    SwapColumnCards(col1, col2, 1, 2);
                }else if(index2 == 3)
                {
                   SwapColumnCards(col1, col3, 1, 3);
                }
                else if(index2 == 4)
                {
                   SwapColumnCards(col1, col4,1,4);
                }
                else if(index2 == 5)
                {
                    SwapColumnCards(col1, col5,1,5);
                }
            }
            else if(index1 == 2)
            {
                if (index2 == 1)
                {
                    SwapColumnCards(col2, col1, 2, 1);
                }
                else if (index2 == 3)
                {
                    SwapColumnCards(col2, col3, 2, 3);
                }
                else if (index2 == 4)
                {
                    SwapColumnCards(col2, col4, 2, 4);
                }
                else if (index2 == 5)
                {
                    SwapColumnCards(col2, col5, 2, 5);
                }
            }
            else if (index1 == 3)
            {
                if (index2 == 1)
                {
                    SwapColumnCards(col3, col1, 3, 1);
                }
                else if (index2 == 2)
                {
                    SwapColumnCards(col3, col2, 3, 2);
                }
                else if (index2 == 4)
                {
                    SwapColumnCards(col3, col4, 3, 4);
                }
                else if (index2 == 5)
                {
                    SwapColumnCards(col3, col5, 3, 5);
                }
            }
            else if (index1 == 4)
            {
                if (index2 == 1)
                {
                    SwapColumnCards(col4, col1, 4, 1);
                }
                else if (index2 == 2)
                {
                    SwapColumnCards(col4, col2, 4, 2);
                }
                else if (index2 == 3)
                {
                    SwapColumnCards(col4, col3, 4, 3);
                }
                else if (index2 == 5)
                {
                    SwapColumnCards(col4, col5, 4, 5);
                }
            }
            else if (index1 == 5)
            {
                if (index2 == 1)
                {
                    SwapColumnCards(col5, col1, 5, 1);
                }
                else if (index2 == 2)
                {
                    SwapColumnCards(col5, col2, 5, 2);
                }
                else if (index2 == 3)
                {
                    SwapColumnCards(col5, col3, 5, 3);
                }
                else if (index2 == 4)
                {
                    SwapColumnCards(col5, col4, 5, 4);
                }
            }

        }
    }

    /// <summary>
    /// Destroys the animal instances of the finished board.
    /// </summary>
    private void RemovePreviousAnimals()
    {
        foreach(GameObject animal in addedAnimals)
        {
            Destroy(animal);
        }
    }


    /// <summary>
    /// Plays the click sound and quits the application.
    /// </summary>
    public void Exit()
    {
        gameManager.buttonClickSound.Play();
        Application.Quit();
    }



    /// <summary>
    /// Allows card turning again through GameManager.
    /// </summary>
    private void CanTurn() {
        gameManager.canTurn = true;
    }






    /// <summary>
    /// Starts play on a freshly built board: enables the back and booster buttons, schedules
    /// StartGameMusic after 1 second and attaches the animals.
    /// </summary>
    public void Play() {

        backButton.interactable = true;
        boosterButton.interactable = true;

        Invoke("StartGameMusic", 1f);

        backButton.interactable = true;
        boosterButton.interactable = true;
        ShuffleAndAddAnimalsWithNumber();
        playing = true;
    }

    /// <summary>
    /// Starts the slow game music only if it is not already playing and the "mapMusic" preference
    /// is 0.
    /// </summary>
    public void StartGameMusic()
    {
        if (!gameManager.gameMusicSlow.isPlaying && PlayerPrefs.GetInt("mapMusic") == 0)
        {
            gameManager.gameMusicSlow.Play();
        }
    }

    /// <summary>
    /// Stops the slow game music if it is playing.
    /// </summary>
    public void StopGameMusic()
    {
        if (gameManager.gameMusicSlow.isPlaying)
        {
            gameManager.gameMusicSlow.Stop();
        }
    }
    
    /// <summary>
    /// The rating is the stored "difficulty" value.
    /// </summary>
    private int CalculateRating()
    {
        return PlayerPrefs.GetInt("difficulty");
    }

    /// <summary>
    /// After the delay, destroys the board; a won board with more to come builds the next one
    /// through Initialize, the final win stops the timer and reports score and turns left, and a
    /// loss reports zeros.
    /// </summary>
    public IEnumerator EndGame(bool success, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        playing = false;
        // Cards and animals go first, so Initialize can build fresh ones.
        DestroyInstantiatedCards();
        RemovePreviousAnimals();
        if (success)
        {
            currentIteration++;

            // Example: with 3 boards, wins on boards 0 and 1 raise currentIteration to 1 and 2 and
            // reload; the third win makes it 3, equal to iterations.
            if (iterations == currentIteration)
            {
                if (special == 1)
                {
                    // In time mode the timer is told the game has ended.
                    this.gameObject.GetComponent<CountdownTimer>().gameEnded = true;
                }
                



                gameManager.canTurn = false;
                Debug.Log("Whole game won");



                backButton.interactable = false;
                boosterButton.interactable = false;

                int rating = CalculateRating();


                //some rating
                gameManager.LaunchFireworks();
                StopGameMusic();

                // Final result goes to GameManager with the accumulated score and remaining turns.
                gameManager.GameEnded(success, rating, p1Score, turnsLeft,false);
            }
            else
            {
                Debug.Log("Iteration won");
                Initialize();
            }
        }
        else
        {
            Debug.Log("Game lost");

            backButton.interactable = false;
            boosterButton.interactable = false;

            // A loss is reported with zero rating, score and turns.
            gameManager.GameEnded(success, 0, 0, 0, false);
        }
    }

    private void DestroyInstantiatedCards()
    {
        foreach (GameObject instantiatedCard in instantiatedCards)
        {
            Destroy(instantiatedCard);
        }
    }


    /// <summary>
    /// Receives each card the player turns and handles the pair: the first card is stored, the
    /// second blocks turning and is compared with the first, and the match or mismatch path runs
    /// before the pair state is cleared.
    /// </summary>
    public void CardTurned(GameObject card)
    {
        // A second click on the card already face up as the first card is ignored and does not
        // count as the second card.
        if (cardsTurned == 1 && firstCard == card) //toto hore je dolezity zapis
        {

        }
        else
        {
            cardsTurned++;

            if (cardsTurned == 1)
            {
                firstCard = card;
            }
            else if (cardsTurned == 2)
            {
                // Turning stays blocked while the pair is evaluated; it is allowed again only if
                // the game has not ended.
                gameManager.canTurn = false;

                p1Turns++;
                secondCard = card;
                if (Match())
                {
                    firstCard.GetComponent<Card>().PlayParticles();
                    secondCard.GetComponent<Card>().PlayParticles();

                    gameManager.matchSound.Play();


                    // The matched cards are removed after 1 second, so the player can see the
                    // pair.
                    StartCoroutine(DisableCards(firstCard, secondCard, 1f));



                    // AddScore lowers cardLeftInGame, so it must run before OutOfCards.
                    AddScore();
                    
                    if (OutOfCards())
                    {
                        if (!gameEnded)
                        {
                            // In time mode the timer is stopped, so the remaining time is kept.
                            if (mode == "time")
                            {
                                //leave time 
                                this.gameObject.GetComponent<CountdownTimer>().stop = true;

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
                        // Even after a match, a turns game with no turns left ends as lost.
                        if(mode == "turns" && turnsLeft == 0 && !gameEnded)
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
                    // Mismatches lower the reward for the next match.
                    hutiCounter++;
                    //turns mode
                    if (mode == "turns")
                    {
                        // Only mismatches cost a turn in turns mode.
                        turnsLeft--;

                        turnsLeftText.text = turnsLeft.ToString();
                    }

                    //time mode not no mode in here

                    if(mode == "turns" && turnsLeft == 0 && !gameEnded) //turns no more
                    {
                        gameEnded = true;

                        gameManager.canTurn = false;
                        backButton.interactable = false;
                        boosterButton.interactable = false;
                        StartCoroutine(EndGame(false, 2.0f));
                    }

                    if (!gameEnded)
                    {
                        // The mismatched cards flip back after 1 second.
                        StartCoroutine(TurnBack(firstCard, secondCard, 1f));
                        gameManager.noMatchSound.Play();
                        if (!gameEnded)
                        {
                            gameManager.canTurn = true;
                        }
                    }
                }
                // Pair tracking is cleared after both outcomes, ready for the next attempt.
                firstCard = null;
                secondCard = null;
                cardsTurned = 0;
            }
            else
            {
                // Any count above 2 is only logged.
                Debug.LogError("ERROR: More than 2 cards turned!");
            }
        }

    }


    /// <summary>
    /// After the delay, disables both cards' Card components and deactivates their Animator and
    /// Button parent objects, taking the pair out of play.
    /// </summary>
    public IEnumerator DisableCards(GameObject firstCardGO,GameObject secondCardGO, float delayTime) {

        if (firstCardGO.gameObject != null && secondCardGO.gameObject != null)
        {
            yield return new WaitForSeconds(delayTime);
            firstCardGO.GetComponent<Card>().enabled = false;
            secondCardGO.GetComponent<Card>().enabled = false;
            firstCardGO.GetComponentInParent<Animator>().gameObject.SetActive(false);
            secondCardGO.GetComponentInParent<Animator>().gameObject.SetActive(false);
            firstCardGO.GetComponentInParent<UnityEngine.UI.Button>().gameObject.SetActive(false);
            secondCardGO.GetComponentInParent<UnityEngine.UI.Button>().gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// After the delay, flips both cards back; the null checks skip cards destroyed in the
    /// meantime, e.g. by EndGame.
    /// </summary>
    private IEnumerator TurnBack(GameObject firstCardGO,GameObject secondCardGO, float delayTime) {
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

    /// <summary>
    /// Two cards match when their itemName values, the animal prefab names, are equal.
    /// </summary>
    private bool Match() {
        if (firstCard.GetComponent<Card>().itemName == secondCard.GetComponent<Card>().itemName)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// True once every card has been matched, i.e. cardLeftInGame reaches 0.
    /// </summary>
    private bool OutOfCards()
    {
        if(cardLeftInGame == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Returns every card to an active, face-down, clickable state and clears the pair tracking.
    /// </summary>
    private void ReActivateCards()
    {
        gameManager.canTurn = true;
        foreach (GameObject instantiatedCard in instantiatedCards)
        {
            instantiatedCard.GetComponentInChildren<Animator>().gameObject.SetActive(true);
            instantiatedCard.GetComponentInChildren<Card>().enabled = true;
            instantiatedCard.GetComponentInChildren<Card>().Back();
            instantiatedCard.GetComponentInChildren<Card>().button.enabled = true;
            instantiatedCard.GetComponentInChildren<Card>().anim.gameObject.transform.rotation = new Quaternion(0, 0, 0, 0);
        }

        firstCard = null;
        secondCard = null;
        cardsTurned = 0;

    }
    /// <summary>
    /// Rewards a match with 10 minus the mismatches since the last match, at least 1: 0 misses give
    /// 10, 3 give 7, 9 or more give 1; then clears the miss count, updates the label and removes
    /// the pair from cardLeftInGame.
    /// </summary>
    private void AddScore()
    {
        if (hutiCounter < 10)
        {
            p1Score = p1Score + (10 - hutiCounter);
        }
        else
        {
            p1Score = p1Score + 1;
        }
        hutiCounter = 0;
        p1ScoreText.text = p1Score.ToString();
        cardLeftInGame = cardLeftInGame - 2;
    }
    /// <summary>
    /// Flips both cards back at once, clears the pair tracking and plays the mismatch sound.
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

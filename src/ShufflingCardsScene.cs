/*
 * Runs a multi-round memory card-matching game. Initialize reads each round's settings from
 * PlayerPrefs, keyed by the current round number. It builds the card grid and then calls Play,
 * which deals shuffled pairs of animals onto the cards. Each click reaches CardTurned, which pairs
 * two picks. A match scores through AddScore; a miss costs a turn and may trigger a row, column or
 * card swap chosen by speciality. EndGame moves to the next round by calling Initialize again
 * until iterations rounds are won, then runs an ending for the speciality that reports to
 * GameManager.GameEnded. Input is gated by gameManager.canTurn, which many delayed Invoke
 * callbacks close and reopen, while gameEnded keeps the end of a round from firing twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShufflingCardsScene : MonoBehaviour
{
    /// <summary>
    /// Overwritten in every Initialize with gameManager.cardPrefabs[theme], so any value set in the
    /// inspector is replaced before cards are built.
    /// </summary>
    [SerializeField] private GameObject cardPrefab;
    Vector3 firstPosition;

    /// <summary>
    /// Read per round from PlayerPrefs. A value of 14 selects the single-stack layout and 20
    /// selects the five-column grid (see shape).
    /// </summary>
    public int numberOfCards; 
    /// <summary>
    /// Number of distinct animals drawn per round. With fewer animals than pairs, the animals are
    /// reused in turn, so some of them fill several pairs.
    /// </summary>
    public int numberOfAnimals;

    /// <summary>
    /// The picks of the current turn. Both go back to null once the second pick has been judged.
    /// </summary>
    public GameObject firstCard;
    public GameObject secondCard;

    /// <summary>
    /// The pool of animal prefabs. Initialize fetches it from the GameManager component, and
    /// dealing shuffles it in place.
    /// </summary>
    [SerializeField] private GameObject[] animAnimals;
    /// <summary>
    /// The animal instances attached to this round's cards, indexed like instantiatedCards.
    /// </summary>
    [SerializeField] private GameObject[] addedAnimals;
    /// <summary>
    /// Counts picks in the current turn: 0, then 1 after the first card, then 2 while the pair is
    /// judged, then reset to 0.
    /// </summary>
    private int cardsTurned;
    /// <summary>
    /// Reset only on the first round, so the score builds up across all rounds of a game.
    /// </summary>
    private int p1Score;
    private int p1Turns;
    public Text p1ScoreText;
    /// <summary>
    /// Every card gets its index added here when it is created.
    /// </summary>
    private List<int> cardsLeftIndexes = new List<int>();

    /// <summary>
    /// -1 until the first Initialize. It is then the 0-based round number used in the PlayerPrefs
    /// keys and as the index into brains.
    /// </summary>
    private int currentIteration = -1;

    private bool match;

    public GameManager gameManager;

    /// <summary>
    /// Spots for the 14-card layout, one card per spot. It must not hold more spots than
    /// numberOfCards.
    /// </summary>
    [SerializeField] public GameObject[] cardSpots;

    /// <summary>
    /// Spots for the 20-card grid, one array per column. SaveSpotPos and ReadSpotPos read four
    /// spots from each.
    /// </summary>
    [SerializeField] public GameObject[] cardSpotsCol1;
    [SerializeField] public GameObject[] cardSpotsCol2;
    [SerializeField] public GameObject[] cardSpotsCol3;
    [SerializeField] public GameObject[] cardSpotsCol4;
    [SerializeField] public GameObject[] cardSpotsCol5;
    [SerializeField] public GameObject cardsParent;
    /// <summary>
    /// Indexed by each card's CardPosition.number, which is also its creation order.
    /// </summary>
    [SerializeField] public GameObject[] instantiatedCards;

    /// <summary>
    /// Count of cards placed in each column. These are zeroed at the start of every Initialize and
    /// grow as cards are created.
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

    /// <summary>
    /// While true, RandomSwitcher neither counts down nor shoots.
    /// </summary>
    public bool paused; 

    /// <summary>
    /// Set to numberOfCards when cards are built and lowered by 2 for each match in AddScore. Zero
    /// means the round is cleared.
    /// </summary>
    int cardLeftInGame;

    int shape; // 1 - 1 stack, 2 - 2 faces stack

    /// <summary>
    /// Number of rounds needed to win the whole game. It is read from PlayerPrefs only while it is
    /// still zero.
    /// </summary>
    int iterations;
    /// <summary>
    /// Game mode from PlayerPrefs: 0 is free play, 1 is timed with CountdownTimer, 2 is a limited
    /// number of turns.
    /// </summary>
    int special;

    public GameObject[] brains;
    /// <summary>
    /// Misses since the last match. AddScore turns it into points and then clears it.
    /// </summary>
    int hutiCounter;

    /// <summary>
    /// Movable row objects. rowPos keeps their first-round positions so that ReadRowPos can undo
    /// swaps at the start of later rounds.
    /// </summary>
    public GameObject[] rows;
    private Vector3[] rowPos;
    /// <summary>
    /// Five column objects used for column swaps and as card parents for the column-swapping
    /// specialities.
    /// </summary>
    public GameObject[] cols;
    private Vector3[] colPos;
    public GameObject column1;
    public GameObject column2;
    public GameObject column3;
    public GameObject column4;
    public GameObject column5;
    /// <summary>
    /// Index into gameManager.cardPrefabs. In the zoo set, theme 8 also turns the camera background
    /// grey.
    /// </summary>
    int theme;

    GameObject[] allCardSpots; //all spots in order from left to right
    Vector3[] allCardPositions;

    public GameObject gandalfStuff;
    public GameObject brainsStuff;
    public GameObject junkYardStuff;
    public bool gameEnded;

    string mode; //free , time, turns
    /// <summary>
    /// Each Initialize adds that round's restrictions to it, so unused turns carry into the next
    /// round. It is decremented only on misses.
    /// </summary>
    public int turnsLeft;
    public Text turnsLeftText;

    /// <summary>
    /// Per-round limit: seconds added to the timer in mode 1, turns added in mode 2.
    /// </summary>
    int restrictions;
    /// <summary>
    /// Per-round value that picks the scene set, the intro and ending, how cards are parented, and
    /// what moves after a miss.
    /// </summary>
    int speciality;

    public GameObject gandalf;
    public GameObject Shot2;
    public GameObject Wave;
    public float Disturbance;
    public int ShotType;
    /// <summary>
    /// The most recently created beams, kept so StopRay can end them. InstantiateRay and
    /// InstantiateRay2 overwrite them.
    /// </summary>
    private GameObject NowShot;
    private GameObject NowShot2;

    public Transform gandalfRayPoint;
    public Transform junkmanShootPoint;

    public GameObject[] gandalfAccessories;
    public GameObject gandalfToCat;

    public GameObject junkman;
    /// <summary>
    /// Counted in RandomSwitcher ticks. From 0, the first tick moves it to -1 and the next tick
    /// shoots and reloads it with 100 to 299, so later shots come about 1.01 to 3.0 s apart.
    /// </summary>
    private int junkmanShootTimer = 0;

    public GameObject zooStuff;
    public GameObject monkey;
    public GameObject booPrefab;
    public GameObject[] booTargets;
    public GameObject zooPlayer;
    public GameObject booTarget1;

    public GameObject playerBubble;
    public GameObject manBubble;
    public GameObject gandalfBubble;
    public GameObject gandalf2;
    public GameObject gandalfLight;
    public GameObject gandalfFire;
    public Transform gandalfRayPoint2;
    public GameObject manHitPoint;

    public GameObject gBubble1;
    public GameObject gBubble2;
    public GameObject pBubble1;

    public Image turnsTimeImage;

    public Sprite turnsSprite;
    public Sprite timeSprite;

    public GameObject[] junkmanSteps;
    /// <summary>
    /// Stage of the junkman's final flight in BlowUpJunkman: 0 while flying to the first step, 1
    /// afterwards.
    /// </summary>
    private int junkmanStep = 0;
    public ParticleSystem junkmanBlowParticles;
    public AudioSource explodeSound;

    public GameObject player;
    public GameObject[] zooSteps;
    /// <summary>
    /// Stage of the zoo ending in ZooMovement: 0 while the player walks, 1 while the monkey flies.
    /// </summary>
    private int zooStep = 0;
    public ParticleSystem zoohitParticles;

    public Button backButton;
    public Button boosterButton;

    public Camera cam;

    /// <summary>
    /// Time of the last low-turns blink toggle. FixedUpdate toggles again once 0.5 s have passed.
    /// </summary>
    private float lastUpdate;
    /// <summary>
    /// True once FixedUpdate has decided to flash a booster button together with the turns counter.
    /// </summary>
    private bool blink;

    /// <summary>
    /// True while the one-time free booster, obtained by watching an ad, is offered on
    /// inactiveBoosterButton.
    /// </summary>
    private bool offerBooster = false;
    public Sprite getBoosterImage;
    public Sprite inactiveBoosterImage;
    public GameObject inactiveBoosterButton;
    public GameSceneADs gameSceneAds;

    public Sprite boosterButtonUpImage;
    public Sprite boosterButtonDownImage;
    public Sprite boosterButtonErrorImage;

    public GameObject junkmanIntroGO;
    public GameObject gameGO;

    /// <summary>
    /// Called only on the first round, before any row has been swapped. It records every row's
    /// position for ReadRowPos.
    /// </summary>
    private void SaveRowPos()
    {
        rowPos = new Vector3[rows.Length];
        for (int i=0; i<rows.Length; i++)
        {
            rowPos[i] = rows[i].transform.position;
        }
    }

    /// <summary>
    /// Depends on SaveRowPos having run first, since rowPos is created only there. It puts every
    /// row back where it started.
    /// </summary>
    private void ReadRowPos()
    {
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i].transform.position = rowPos[i];
        }
    }

    /// <summary>
    /// Active only in turns mode. When fewer than 3 turns remain, the turns text turns red and
    /// blinks every 0.5 s, and a booster button may flash with it. Once turns rise back to 3 or
    /// more, for example after a booster, the second branch restores the normal look.
    /// </summary>
    private void FixedUpdate()
    {
        if ( (mode == "turns") && (turnsLeft < 3) && (!gameEnded)) 
        {
            turnsLeftText.color = Color.red;
            // For example, with turnsLeft at 2 the counter hides at one step and reappears at the
            // first step 0.5 s later, and the timeout sound plays on each toggle.
            if (Time.time - lastUpdate >= 0.5f)
            {
                if (turnsLeftText.gameObject.activeSelf)
                {
                    turnsLeftText.gameObject.SetActive(false);
                    if (blink)
                    {
                        // The flashing button follows the counter: the get-booster sprite or the
                        // pressed sprite while the text is hidden.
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
                gameManager.timeOutSOund.Play();
                lastUpdate = Time.time;
            }

            // The offer is decided only while blink is false. The free offer needs no boosters, an
            // unused bonus, a ready ad and a verified connection. Owned boosters also need a ready
            // ad and a connection. Offline, the error sprite is shown and blink stays false, so
            // the check repeats on the next step.
            if (!blink)
            {
                if ((gameManager.playerBoosters == 0) && (PlayerPrefs.GetInt("boosterBonusUsed") == 0) && gameSceneAds.IsAdReady() && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
                {
                    inactiveBoosterButton.GetComponent<Button>().enabled = true;
                    offerBooster = true;
                    blink = true;
                }
                else if ( gameManager.playerBoosters > 0  && gameSceneAds.IsAdReady() && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
                {
                    blink = true;
                }
                else if (InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
                {
                    inactiveBoosterButton.GetComponent<Image>().sprite = boosterButtonErrorImage;
                }
            }
        }
        else if ( (mode == "turns") &&  (!gameEnded) && (blink || turnsLeftText.color == Color.red) )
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
    /// With a verified connection, pauses the game, marks the free bonus as used in PlayerPrefs so
    /// FixedUpdate never offers it again, and opens the ad through gameSceneAds. Offline, it only
    /// shows the error sprite.
    /// </summary>
    public void GetBoosterButtonPushed()
    {
        if (!gameEnded)
        {
            if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
            {
                gameManager.PauseGame();
                inactiveBoosterButton.GetComponent<Image>().sprite = inactiveBoosterImage;
                inactiveBoosterButton.GetComponent<Button>().enabled = false;
                PlayerPrefs.SetInt("boosterBonusUsed", 1);
                if (special == 1)
                {
                    // In timed mode CountdownTimer keeps its own offer flag, so that flag is
                    // cleared as well.
                    gameObject.GetComponent<CountdownTimer>().offerBooster = false;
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
    /// Copies the positions of the column spots into allCardPositions in column order: column 1
    /// rows 0 to 3, then column 2, and so on. It needs numberOfCards to be at least 20 and each
    /// column array to hold at least four spots.
    /// </summary>
    private void SaveSpotPos()
    {
        allCardPositions = new Vector3[numberOfCards];
        int counter = 0;
        for (int i=0; i<4; i++)
        {
            Debug.Log(i.ToString());
            allCardPositions[counter] = cardSpotsCol1[i].gameObject.transform.position;
            counter++;
        }

        for (int i = 0; i < 4; i++)
        {
            Debug.Log(i.ToString());
            allCardPositions[counter] = cardSpotsCol2[i].gameObject.transform.position;
            counter++;
        }

        for (int i = 0; i < 4; i++)
        {
            Debug.Log(i.ToString());
            allCardPositions[counter] = cardSpotsCol3[i].gameObject.transform.position;
            counter++;
        }

        for (int i = 0; i < 4; i++)
        {
            Debug.Log(i.ToString());
            allCardPositions[counter] = cardSpotsCol4[i].gameObject.transform.position;
            counter++;
        }

        for (int i = 0; i < 4; i++)
        {
            Debug.Log(i.ToString());
            allCardPositions[counter] = cardSpotsCol5[i].gameObject.transform.position;
            counter++;
        }
    }

    /// <summary>
    /// Puts each column spot back at the position SaveSpotPos recorded, walking the same
    /// column-major order so each index lines up.
    /// </summary>
    private void ReadSpotPos()
    {
        int counter = 0;
        for (int i = 0; i < 4; i++)
        {
            cardSpotsCol1[i].gameObject.transform.position = allCardPositions[counter];
            counter++;
        }

        for (int i = 0; i < 4; i++)
        {
            cardSpotsCol2[i].gameObject.transform.position = allCardPositions[counter];
            counter++;
        }

        for (int i = 0; i < 4; i++)
        {
            cardSpotsCol3[i].gameObject.transform.position = allCardPositions[counter];
            counter++;
        }

        for (int i = 0; i < 4; i++)
        {
            cardSpotsCol4[i].gameObject.transform.position = allCardPositions[counter];
            counter++;
        }

        for (int i = 0; i < 4; i++)
        {
            cardSpotsCol5[i].gameObject.transform.position = allCardPositions[counter];
            counter++;
        }
    }

    /// <summary>
    /// Ends the round as a loss. Input is blocked at once, and 1 s later EndGame(false) tears down
    /// the cards and reports the failure.
    /// </summary>
    public void TimeIsUp()
    {
        gameEnded = true;
        gameManager.canTurn = false;
        StartCoroutine(EndGame(false, 1.0f));
    }

    /// <summary>
    /// Second step of the speciality 7 intro. Four seconds after the man's bubble, the player's
    /// bubble replaces it, and 4 s later ClosePlayerBubble reopens input, so input stays closed
    /// about 8 s.
    /// </summary>
    private void Junkyard_speech()
    {
    
        manBubble.SetActive(false);
        playerBubble.SetActive(true);

        Invoke("ClosePlayerBubble", 4.0f);
    }

    private void ClosePlayerBubble()
    {
        playerBubble.SetActive(false);
        gameManager.canTurn = true;
    }
    /// <summary>
    /// First step of the speciality 9 intro. GandalfSpeak follows 4 s later, then
    /// CloseGandalfBubble 2 s after that, which reopens input.
    /// </summary>
    private void GandalfAppear()
    {
        gameManager.magicSound.Play();
        gandalf2.SetActive(true);

        Invoke("GandalfSpeak", 4.0f);
    }

    /// <summary>
    /// Sets up one round. Called once to start the game and again by EndGame after each won round.
    /// Settings come from PlayerPrefs keys with the round number appended. Scene sets and row
    /// positions are handled differently on the first round, the mode's limits are added, and then
    /// cards are built and dealt.
    /// </summary>
    public void Initialize()
    {
        // A stored value of zero is read again on every round.
        if (iterations == 0)
        {
            iterations = PlayerPrefs.GetInt("iterations");
        }
        // Only the very first call moves the round from -1 to 0. EndGame advances it after that.
        if (currentIteration==-1)
        {
            currentIteration = 0;
        }
        // For example, round 1 reads numberOfCards1, numberOfAnimals1, specialities1 and
        // restrictions1.
        numberOfCards = PlayerPrefs.GetInt("numberOfCards"+currentIteration);
        numberOfAnimals = PlayerPrefs.GetInt("numberOfAnimals"+currentIteration);
        speciality = PlayerPrefs.GetInt("specialities"+currentIteration);
        restrictions = PlayerPrefs.GetInt("restrictions" + currentIteration);
        
        gameManager.numberOfCards = numberOfCards;
        special = PlayerPrefs.GetInt("special");
        theme = PlayerPrefs.GetInt("theme");

        // The card look follows theme, which indexes GameManager's card prefabs.
        cardPrefab = gameManager.cardPrefabs[theme].gameObject;            
        


        // First round only: resets the stored level name, picks the timer or turns icon, turns on
        // one scene set and records row positions.
        if (currentIteration == 0)
        {
            PlayerPrefs.SetString("levelName", string.Empty);
            if (special == 1)
            {
                turnsTimeImage.sprite = timeSprite;
            }
            else if (special == 2)
            {
                turnsTimeImage.sprite = turnsSprite;
            }

            // Specialities 1-3 use the wizard scene, 4-6 brains, 7 the junkyard and 10-12 the zoo.
            // Only the first round switches these, so the set stays up across rounds.
            if ((speciality == 1 )|| (speciality == 2) || (speciality == 3))
            {
                brainsStuff.SetActive(false);
                junkYardStuff.SetActive(false);
                zooStuff.SetActive(false);
                gandalfStuff.SetActive(true);
            }
            else if ((speciality == 4) || (speciality == 5) || (speciality == 6))
            {
                gandalfStuff.SetActive(false);
                junkYardStuff.SetActive(false);
                zooStuff.SetActive(false);
                brainsStuff.SetActive(true);
                LightBrains(); //Lightbrain!!
            }
            else if (speciality == 7)
            {
                gandalfStuff.SetActive(false);
                brainsStuff.SetActive(false);
                zooStuff.SetActive(false);
                junkYardStuff.SetActive(true);
                manBubble.SetActive(true);
                gameManager.canTurn = false;
                Invoke("Junkyard_speech", 4.0f);
              
                InvokeRepeating("RandomSwitcher", 0.01f, 0.01f);
            }
            else if ((speciality == 10) || (speciality == 11) || (speciality == 12))
            {
                gandalfStuff.SetActive(false);
                brainsStuff.SetActive(false);
                junkYardStuff.SetActive(false);
                zooStuff.SetActive(true);
                if (theme == 8)
                {
                    cam.backgroundColor = Color.grey;
                }
            }
            // Taken before any swap can move a row, so later rounds can restore the starting
            // layout.
            SaveRowPos();
            p1Score = 0;

        }
        else if (currentIteration>0)
        {
            // Later rounds snap the rows back to their first-round positions before new cards are
            // parented to them.
            ReadRowPos();

            if (speciality == 9) //junkyard
            {
                junkman.GetComponent<Animator>().SetBool("Laugh", false);
            }
        }

        // Speciality 9 replays the wizard's appearance every round, and input waits for
        // CloseGandalfBubble.
        if (speciality == 9)
        {
            gandalfFire.SetActive(true);
            Invoke("GandalfAppear", 2.0f);
        }

        // Free mode: the countdown is disabled and the limit icon hidden, so nothing can end the
        // round except clearing it.
        if (special == 0)
        {
            gameObject.GetComponent<CountdownTimer>().enabled = false;
            mode = "free";
            turnsTimeImage.gameObject.SetActive(false);
        }
        else if (special == 1)
        {
            // The first round starts the timer with restrictions seconds. Later rounds add to the
            // time left, so 12 s left plus a restriction of 30 gives 42 s.
            if (currentIteration == 0)
            {
                gameObject.GetComponent<CountdownTimer>().startTimer(restrictions);

              

                mode = "time";
                turnsTimeImage.sprite = timeSprite;
            }
            else
            {
                float timeToAdd = restrictions;
                Debug.Log(timeToAdd.ToString());
                gameObject.GetComponent<CountdownTimer>().AddTime(timeToAdd);
                
            }
        }            
        else if (special == 2)
        {
            gameObject.GetComponent<CountdownTimer>().enabled = false;
            // Turns carry over: 2 unused turns plus a restriction of 15 starts the round with 17.
            turnsLeft = turnsLeft + restrictions;
            turnsLeftText.text = turnsLeft.ToString();
            mode = "turns";
        }

        Debug.Log("Special:" + special.ToString());

        // Any count other than 14 or 20 leaves shape as it was.
        if (numberOfCards == 14)
        {
            shape = 1;
        }
        else if (numberOfCards == 20)
        {
            shape = 2;
        }


        cardsInColumn1 = 0;
        cardsInColumn2 = 0;
        cardsInColumn3 = 0;
        cardsInColumn4 = 0;
        cardsInColumn5 = 0;

        // Cards must exist before Play, because dealing attaches an animal to each card in
        // instantiatedCards.
        animAnimals = gameObject.GetComponent<GameManager>().animAnimals;
        InstantiateCardsOneStack();
        Play();

        // Specialities 7 and 9 free input later from their intro callbacks, so it is not enabled
        // here.
        if ((speciality != 7 ) && (speciality!=9 )) //Junkman
        {
           
            gameManager.canTurn = true;
        }
        // Clears the flag set when the previous round ended, so the end checks in CardTurned work
        // again.
        gameEnded = false;
    }

    /// <summary>
    /// Third step of the speciality 9 intro: the cat sound plays and Gandalf's bubble shows for 2
    /// s.
    /// </summary>
    private void GandalfSpeak()
    {
        gameManager.catSound.Play();

        gandalfBubble.SetActive(true);

        Invoke("CloseGandalfBubble", 2.0f);
    }

    /// <summary>
    /// Hides the game root and shows the junkman intro root.
    /// </summary>
    public void JunkmanIntro()
    {
        gameGO.SetActive(false);
        junkmanIntroGO.SetActive(true);
    }

    /// <summary>
    /// Reverses JunkmanIntro and then has GameManager show its start notes.
    /// </summary>
    public void EndJunkmanIntro()
    {
        junkmanIntroGO.SetActive(false);
        gameGO.SetActive(true);
        gameManager.ShowStartNotes();
    }
    /// <summary>
    /// Last step of the speciality 9 intro. The bubble closes, the light comes on, a beam fires
    /// from gandalfRayPoint2 to manHitPoint, and input reopens.
    /// </summary>
    private void CloseGandalfBubble()
    {
        gandalfBubble.SetActive(false);
        gandalfLight.SetActive(true);
        InstantiateRay2();
        gameManager.canTurn = true;
    }

    /// <summary>
    /// Creates one card per spot and records it in instantiatedCards, cardsLeftIndexes and the
    /// column counts. Shape 1 walks cardSpots. Shape 2 walks the five column arrays in turn, so
    /// numbers run column by column: with four spots per column, column 3 row 2 is card 9. Each
    /// card is told which scene manager to report clicks to.
    /// </summary>
    private void InstantiateCardsOneStack()
    {
        instantiatedCards = new GameObject[numberOfCards];
        int counter = 0;
        if (shape == 1)
        {   
            foreach( GameObject card in cardSpots)
            {
                GameObject newCard = Instantiate(cardPrefab, card.gameObject.transform.position, card.gameObject.transform.rotation);
                // In the one-stack layout every card sits under its own spot, whatever the
                // speciality.
                newCard.transform.SetParent(card.transform);
                newCard.transform.localScale = card.transform.localScale;
                newCard.GetComponentInChildren<Card>().sceneManager = gameObject;
                newCard.GetComponent<CardPosition>().number = counter;
                newCard.transform.position = card.gameObject.transform.position;
                instantiatedCards[counter] = newCard;
                cardsLeftIndexes.Add(counter);
                cardsInColumn1 = cardsInColumn1 + 1;
                counter=counter+1;
            }            
        }
        else if (shape==2)
        {
            // rows must have at least as many entries as a column has spots, because each card is
            // parented to rows[row - 1].
            int row = 1;
            allCardSpots = new GameObject[numberOfCards];
            foreach (GameObject card in cardSpotsCol1)
            {
                GameObject newCard = Instantiate(cardPrefab, card.transform.position, card.transform.rotation);


                // The parent decides what moves with the card. Specialities 1, 4, 7 and 12 parent to
                // the row so a row swap carries it, 2, 5, 8 and 11 parent to the column, and the
                // rest parent to the spot so a single-spot swap moves it.
                if ((speciality == 1) || (speciality == 4) || (speciality == 7) || (speciality == 12))
                {
                    newCard.transform.SetParent(rows[row - 1].transform);
                }
                else if ((speciality == 2) || (speciality == 5) || (speciality == 8) || (speciality == 11))
                {
                    newCard.transform.SetParent(cols[0].transform);
                }
                else
                {
                    newCard.transform.SetParent(card.transform);
                }
                // allCardSpots is filled in the same order as card numbers, so SwitchTwoCards can
                // pick any spot by index.
                allCardSpots[counter] = card;

                newCard.transform.localScale = card.transform.localScale;
                newCard.GetComponentInChildren<Card>().sceneManager = gameObject;
                newCard.GetComponent<CardPosition>().column = 1;
                // Rows and columns here start at 1, unlike the 0-based rows and cols arrays, hence
                // the row - 1 above.
                newCard.GetComponent<CardPosition>().row = row;
                newCard.GetComponent<CardPosition>().number = counter;
                instantiatedCards[counter] = newCard;
                cardsLeftIndexes.Add(counter);
                cardsInColumn1 = cardsInColumn1 + 1;
                counter = counter + 1;
                row = row + 1;
            }

            row = 1;
            foreach (GameObject card in cardSpotsCol2)
            {
                GameObject newCard = Instantiate(cardPrefab, card.transform.position, card.transform.rotation);
               

        
                

                if ((speciality == 1) || (speciality == 4) || (speciality == 7) || (speciality == 12))
                {
                    newCard.transform.SetParent(rows[row - 1].transform);
                }
                else if ((speciality == 2) || (speciality == 5) || (speciality == 8) || (speciality == 11))
                {
                    newCard.transform.SetParent(cols[1].transform);
                }
                else
                {
                    newCard.transform.SetParent(card.transform);
                }


                allCardSpots[counter] = card;

                newCard.transform.localScale = card.transform.localScale;
                newCard.GetComponentInChildren<Card>().sceneManager = gameObject;
                newCard.GetComponent<CardPosition>().column = 2;
                newCard.GetComponent<CardPosition>().row = row;
                newCard.GetComponent<CardPosition>().number = counter;
                instantiatedCards[counter] = newCard;
                cardsLeftIndexes.Add(counter);
                cardsInColumn2 = cardsInColumn2 + 1;
                counter = counter + 1;
                row = row + 1;
            }

            row = 1;
            foreach (GameObject card in cardSpotsCol3)
            {
                GameObject newCard = Instantiate(cardPrefab, card.transform.position, card.transform.rotation);
               


                if ((speciality == 1) || (speciality == 4) || (speciality == 7) || (speciality == 12))
                {
                    newCard.transform.SetParent(rows[row - 1].transform);
                }
                else if ((speciality == 2) || (speciality == 5) || (speciality == 8) || (speciality == 11))
                {
                    newCard.transform.SetParent(cols[2].transform);
                }
                else
                {
                    newCard.transform.SetParent(card.transform);
                }

                allCardSpots[counter] = card;

                newCard.transform.localScale = card.transform.localScale;
                newCard.GetComponentInChildren<Card>().sceneManager = gameObject;
                newCard.GetComponent<CardPosition>().column = 3;
                newCard.GetComponent<CardPosition>().row = row;
                newCard.GetComponent<CardPosition>().number = counter;
                instantiatedCards[counter] = newCard;
                cardsLeftIndexes.Add(counter);
                cardsInColumn3 = cardsInColumn3 + 1;
                counter = counter + 1;
                row = row + 1;
            }

            row = 1;
            foreach (GameObject card in cardSpotsCol4)
            {
                GameObject newCard = Instantiate(cardPrefab, card.transform.position, card.transform.rotation);
          
     


                if ((speciality == 1) || (speciality == 4) || (speciality == 7) || (speciality == 12))
                {
                    newCard.transform.SetParent(rows[row - 1].transform);
                }
                else if ((speciality == 2) || (speciality == 5) || (speciality == 8) || (speciality == 11))
                {
                    newCard.transform.SetParent(cols[3].transform);
                }
                else
                {
                    newCard.transform.SetParent(card.transform);
                }

                allCardSpots[counter] = card;

                newCard.transform.localScale = card.transform.localScale;
                newCard.GetComponentInChildren<Card>().sceneManager = gameObject;
                newCard.GetComponent<CardPosition>().column = 4;
                newCard.GetComponent<CardPosition>().row = row;
                newCard.GetComponent<CardPosition>().number = counter;
                instantiatedCards[counter] = newCard;
                cardsLeftIndexes.Add(counter);
                cardsInColumn4 = cardsInColumn4 + 1;
                counter = counter + 1;
                row = row + 1;
            }

            row = 1;

            foreach (GameObject card in cardSpotsCol5)
            {
                GameObject newCard = Instantiate(cardPrefab, card.transform.position, card.transform.rotation);
                


                if ((speciality == 1) || (speciality == 4) || (speciality == 7) || (speciality == 12))
                {
                    newCard.transform.SetParent(rows[row - 1].transform);
                }
                else if ((speciality == 2) || (speciality == 5) || (speciality == 8) || (speciality == 11))
                {
                    newCard.transform.SetParent(cols[4].transform);
                }
                else
                {
                    newCard.transform.SetParent(card.transform);
                }

                allCardSpots[counter] = card;

                newCard.transform.localScale = card.transform.localScale;
                newCard.GetComponentInChildren<Card>().sceneManager = gameObject;
                newCard.GetComponent<CardPosition>().column = 5;
                newCard.GetComponent<CardPosition>().row = row;
                newCard.GetComponent<CardPosition>().number = counter;
                instantiatedCards[counter] = newCard;
                cardsLeftIndexes.Add(counter);
                cardsInColumn5 = cardsInColumn5 + 1;
                counter = counter + 1;
                row = row + 1;
            }
        }

        // Every card is now in play. Each match takes 2 off this count.
        cardLeftInGame = numberOfCards;
    }

    /// <summary>
    /// Deals this round's animals. It shuffles the pool, draws numberOfAnimals distinct animals,
    /// lays them out in pairs, shuffles the pairs across the card slots and instantiates one animal
    /// under each card.
    /// </summary>
    public void ShuffleAndAddAnimalsWithNumber()
    {
        // Fisher-Yates shuffle: each slot t swaps with a random slot from t to the end.
        for (int t = 0; t < animAnimals.Length; t++)
        {
            GameObject tmp = animAnimals[t];
            int r = Random.Range(t, animAnimals.Length);
            animAnimals[t] = animAnimals[r];
            animAnimals[r] = tmp;
        }

        GameObject[] finalSelection = new GameObject[numberOfAnimals];
        List<int> indexes = new List<int>();

        int k = 0;
        Debug.Log("Number of animals:" + numberOfAnimals.ToString());
        // Each draw must be an index not yet used, so the loop can only finish when
        // numberOfAnimals is at most animAnimals.Length.
        while(k<numberOfAnimals)
        {
            int random = Random.Range(0, animAnimals.Length);
            if (!indexes.Contains(random))
            {
                finalSelection[k] = animAnimals[random];
                indexes.Add(random);
                Debug.Log("Index:" + random.ToString());
                k++;
            }
        }


         // Adjacent slots get the same animal, and counter2 wraps around the selection. For
         // example, 20 cards and 6 animals give pairs using animals 0,1,2,3,4,5,0,1,2,3, so the
         // first four animals end up on four cards each. With an odd count the last slot is left
         // without a partner.
         GameObject[] finalSelection2 = new GameObject[numberOfCards];
        int counter2 = 0;
        for (int j = 0; j < numberOfCards; j = j + 2)
        {
            finalSelection2[j] = finalSelection[counter2];
            if ((j + 1) < numberOfCards)
            {
                finalSelection2[j + 1] = finalSelection[counter2];
            }
            counter2 = counter2 + 1;
            if (counter2 == finalSelection.Length)
            {
                counter2 = 0;
            }
        }

        // A second Fisher-Yates shuffle spreads the pairs over the card slots.
        for (int t = 0; t < finalSelection2.Length; t++)
        {
            GameObject tmp = finalSelection2[t];
            int r = Random.Range(t, finalSelection2.Length);
            finalSelection2[t] = finalSelection2[r];
            finalSelection2[r] = tmp;
        }


        int counter3 = 0;
        addedAnimals = new GameObject[numberOfCards];
        // The animal sits under the card's Card child and takes the card's scale. The prefab's
        // name becomes itemName, which Match compares, so two cards match exactly when their
        // prefabs share a name.
        foreach (GameObject card in instantiatedCards)
        {
            GameObject tempCard = card.gameObject.GetComponentInChildren<Card>().gameObject;
            GameObject add = Instantiate(finalSelection2[counter3], tempCard.transform.position, tempCard.transform.rotation);
            add.transform.SetParent(tempCard.transform);
            add.transform.localScale = card.transform.localScale;
           card.GetComponentInChildren<Card>().itemName = finalSelection2[counter3].name;
            addedAnimals[counter3] = add;


            counter3++;
        }
    }

    /// <summary>
    /// Timed mode adds 10 s and stops the timer blinking. Turns mode adds 6 turns, so 2 becomes 8,
    /// and FixedUpdate's recovery branch then resets the warning look. Free mode only logs an
    /// error.
    /// </summary>
    public void ActivateBooster()
    {
        gameManager.boosterSound.Play();
        if (special == 1)
        {
            gameObject.GetComponent<CountdownTimer>().AddTime(10.0f);
            gameObject.GetComponent<CountdownTimer>().blink = false;
        }
        else if (special ==2)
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
        /// Another way to deal. Every pair draws its own random animal, so one animal can fill
        /// several pairs. The placed animals are shrunk by 0.6 on x and y from the prefab's own
        /// scale rather than taking the card's scale.
        /// </summary>
        public void ShuffleAndAddAnimals(int numberOfAnim)
    {
        //randomize anims array
        for (int t = 0; t < animAnimals.Length; t++)
        {
            GameObject tmp = animAnimals[t];
            int r = Random.Range(t, animAnimals.Length);
            animAnimals[t] = animAnimals[r];
            animAnimals[r] = tmp;
        }

        //get first random variation of animals
        GameObject[] finalSelection = new GameObject[numberOfCards];
        int random = 0;
        // Both cards of a pair get the same animal. With an odd count, the last card gets one that
        // may have no partner.
        for (int t = 0; t < numberOfCards; t = t + 2)
        {
            random = Random.Range(0, animAnimals.Length);
            finalSelection[t] = animAnimals[random];
            if ( (t+1) < numberOfCards)
            {
                finalSelection[t + 1] = animAnimals[random];
            }

        }


        for (int t = 0; t < finalSelection.Length; t++)
        {
            GameObject tmp = finalSelection[t];
            int r = Random.Range(t, finalSelection.Length);
            finalSelection[t] = finalSelection[r];
            finalSelection[r] = tmp;
        }


        int counter3 = 0;
        addedAnimals = new GameObject[numberOfCards];
        foreach (GameObject card in instantiatedCards)
        {
            GameObject tempCard = card.gameObject.GetComponentInChildren<Card>().gameObject;
            GameObject add = Instantiate(finalSelection[counter3], tempCard.transform.position, tempCard.transform.rotation);
            add.transform.SetParent(tempCard.transform);
            add.transform.localScale = add.transform.localScale - new Vector3(0.6f, 0.6f, 0.0f);
            card.GetComponentInChildren<Card>().itemName = finalSelection[counter3].name;
            addedAnimals[counter3] = add;


            counter3++;
        }
    }

    /// <summary>
    /// Only the 20-card layout has the five cols, and the ray is drawn only for speciality 2.
    /// </summary>
    private void SwitchTwoCols()
    {
        if (numberOfCards == 20)
        {
            // Random.Range with ints excludes the upper bound, so each pick is 0 to 4. Equal
            // picks, a 1 in 5 chance, swap nothing.
            int index1 = Random.Range(0, 5);
            int index2 = Random.Range(0, 5);

            Debug.Log(index1.ToString() + ":" + index2.ToString());

            if (index1 != index2)
            {
                
                if ( (speciality==2 ) )
                {
                    InstantiateRay(cols, index1, index2);
                }
                StartCoroutine(SwitchCols(index1, index2, 0.0f));
            }
        }
    }

    /// <summary>
    /// Raises the shotgun. ShootSound fires it 1 s later, which matches the 1 s delay the swap
    /// coroutines get from RandomSwitcher.
    /// </summary>
    private void ShootShotGun()
    {
        junkman.GetComponent<Animator>().SetBool("ShootUp", true);
        Invoke("ShootSound", 1.0f);
    }

    /// <summary>
    /// Plays the shot sound, lowers the gun and plays the first particle system found under the
    /// junkman.
    /// </summary>
    private void ShootSound()
    {
        gameManager.shotgunShootSound.Play();
        junkman.GetComponent<Animator>().SetBool("ShootUp", false);
        junkman.GetComponentInChildren<ParticleSystem>().Play();
    }

    /// <summary>
    /// Plays a wave at gandalfRayPoint tinted with Gandalf's beam colour and draws two beams from
    /// there to the HitPoint child of each target. Every target must have a HitPoint child. StopRay
    /// ends the beams 0.5 s later.
    /// </summary>
    private void InstantiateRay(GameObject[] gos, int index1, int index2 )
    {
        gameManager.rayShootSound.Play();
        GameObject wave = Instantiate(Wave, gandalfRayPoint.transform.position, gandalfRayPoint.transform.rotation);
        wave.transform.Rotate(Vector3.left, 90.0f);
        wave.GetComponent<BeamWave>().col=gandalf.GetComponent<BeamParam>().BeamColor ;

        NowShot = Instantiate(Shot2, gos[index1].GetComponentInChildren<HitPoint>().gameObject.transform.position, gos[index1].GetComponentInChildren<HitPoint>().gameObject.transform.rotation);
        LineRenderer line = NowShot.GetComponent<LineRenderer>();
        line.SetPositions(new Vector3[] { gandalfRayPoint.position, gos[index1].GetComponentInChildren<HitPoint>().gameObject.transform.position });

        NowShot2 = Instantiate(Shot2, gos[index2].GetComponentInChildren<HitPoint>().gameObject.transform.position, gos[index2].gameObject.transform.rotation);
        LineRenderer line2 = NowShot2.GetComponent<LineRenderer>();
        line2.SetPositions(new Vector3[] { gandalfRayPoint.position, gos[index2].GetComponentInChildren<HitPoint>().gameObject.transform.position });
        Invoke("StopRay", 0.5f);
    }

    /// <summary>
    /// Draws one beam from gandalfRayPoint2 to manHitPoint. Nothing here schedules its end. It
    /// lasts until StopRay runs or NowShot is replaced.
    /// </summary>
    private void InstantiateRay2()
    {
        gameManager.rayShootSound.Play();
        GameObject wave = Instantiate(Wave, gandalfRayPoint2.transform.position, gandalfRayPoint2.transform.rotation);
        wave.transform.Rotate(Vector3.left, 90.0f);
        wave.GetComponent<BeamWave>().col = gandalf2.GetComponent<BeamParam>().BeamColor;

        NowShot = Instantiate(Shot2, manHitPoint.gameObject.transform.position, manHitPoint.gameObject.transform.rotation);
        LineRenderer line = NowShot.GetComponent<LineRenderer>();
        line.SetPositions(new Vector3[] { gandalfRayPoint2.position, manHitPoint.transform.position });
    }

    /// <summary>
    /// Asks each stored beam to finish by setting bEnd, skipping a slot that was never filled or
    /// whose object is gone.
    /// </summary>
    private void StopRay()
    {
        if (NowShot != null)
        {
            NowShot.GetComponent<BeamParam>().bEnd = true;
        }

        if (NowShot2 != null)
        {
            NowShot2.GetComponent<BeamParam>().bEnd = true;
        }
    }

    /// <summary>
    /// Runs every 0.01 s after InvokeRepeating starts it. Each tick counts junkmanShootTimer down,
    /// and when the timer drops below zero it reloads and the junkman acts according to the
    /// speciality.
    /// </summary>
    private void RandomSwitcher()
    {
        if (!paused)
        {
            if ((junkmanShootTimer < 0) && (!gameEnded))
            {
                junkmanShootTimer = Random.Range(100, 300);

                if (speciality == 7)
                {
                    // Row picks are 0 to 3. Equal picks, a 1 in 4 chance, make the junkman laugh
                    // instead of shooting.
                    int index1 = Random.Range(0, 4);
                    int index2 = Random.Range(0, 4);
                    if (index1 != index2)
                    {
                        junkman.GetComponent<Animator>().SetBool("Laugh", false);
                        ShootShotGun();
                        StartCoroutine(SwitchRows(index1, index2, 1.0f));
                    }
                    else
                    {
                        gameManager.laughSound.Play();
                        junkman.GetComponent<Animator>().SetBool("Laugh", true);
                    }
                }
                else if (speciality == 8)
                {
                    // Column picks are 0 to 4, so the laugh comes with a 1 in 5 chance.
                    int index1 = Random.Range(0, 5);
                    int index2 = Random.Range(0, 5);

                    Debug.Log(index1.ToString() + ":" + index2.ToString());

                    if (index1 != index2)
                    {
                        junkman.GetComponent<Animator>().SetBool("Laugh", false);
                        ShootShotGun();
                        StartCoroutine(SwitchCols(index1, index2, 1.0f));
                    }
                    else
                    {
                        gameManager.laughSound.Play();
                        junkman.GetComponent<Animator>().SetBool("Laugh", true);
                    }
                }
                else if (speciality == 9)
                {

                    // Speciality 9 always shoots. SwitchTwoCards still skips the swap itself when
                    // both picks land on the same spot.
                    ShootShotGun();
                    StartCoroutine(SwitchTwoCards(1.0f));
                 
                }
            }
            else
            {

                junkmanShootTimer--;
            }
        }
    }


    /// <summary>
    /// Swaps two of the four rows at once, only in the 20-card grid. Speciality 1 draws Gandalf's
    /// rays and 7 fires the shotgun. Other callers, such as specialities 4 and 12, get the swap
    /// with no effect.
    /// </summary>
    private void SwitchTwoRows()
    {
        if (numberOfCards == 20)
        {
            int index1 = Random.Range(0, 4);
            int index2 = Random.Range(0, 4);

            Debug.Log(index1.ToString() + ":" + index2.ToString());

    
                if (index1 != index2)
                {
                if (speciality == 1)
                {
                    InstantiateRay(rows, index1, index2);
                }
                else if (speciality == 7)
                {
                    ShootShotGun();
                }
                    StartCoroutine(SwitchRows(index1, index2, 0.0f));
                }

        }


    }

    /// <summary>
    /// Returns the first card in colCards whose CardPosition.row equals row, or logs an error and
    /// returns null when there is none.
    /// </summary>
    private GameObject GetGO(GameObject[] colCards, int row)
    {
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
    /// Same search as GetGO, but it matches CardPosition.column.
    /// </summary>
    private GameObject GetGOColumn(GameObject[] rowCards, int col)
    {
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
    /// Waits delayTime, then slides each row toward the other's current position. If either row is
    /// still sliding the swap is skipped, so overlapping swaps do not pull one row two ways.
    /// </summary>
    private IEnumerator SwitchRows(int index1, int index2, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
       
        if ( (!rows[index1].gameObject.GetComponent<RowMover>().slide) && (!rows[index2].gameObject.GetComponent<RowMover>().slide) )
        {
            rows[index1].gameObject.GetComponent<RowMover>().Slide(rows[index2].gameObject.transform.position, 3.0f);
            rows[index2].gameObject.GetComponent<RowMover>().Slide(rows[index1].gameObject.transform.position, 3.0f);

        }
    }

    /// <summary>
    /// Column version of SwitchRows, with the same delay and the same skip while a column is still
    /// sliding.
    /// </summary>
    private IEnumerator SwitchCols(int index1, int index2, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        if ((!cols[index1].gameObject.GetComponent<RowMover>().slide) && (!cols[index2].gameObject.GetComponent<RowMover>().slide))
        {
            cols[index1].gameObject.GetComponent<RowMover>().Slide(cols[index2].gameObject.transform.position, 3.0f);
            cols[index2].gameObject.GetComponent<RowMover>().Slide(cols[index1].gameObject.transform.position, 3.0f);

        }
    }

    /// <summary>
    /// Swaps two single card spots. Specialities 3 and 6 fire the ray at once, and the others wait
    /// for delayTime first so the shot lands before the move.
    /// </summary>
    private IEnumerator SwitchTwoCards(float delayTime )
    {
        // Picks two spots from the whole grid. Equal picks skip both the ray and the swap.
        int randomIndex1 = Random.Range(0, allCardSpots.Length);
        int randomIndex2 = Random.Range(0, allCardSpots.Length);

        if (randomIndex1!=randomIndex2)
        {
            if ((speciality == 3) || (speciality == 6))
            {
                InstantiateRay(allCardSpots, randomIndex1, randomIndex2);
            }
            else
            {
                yield return new WaitForSeconds(delayTime);
            }

             // Each spot carries its child card, because non-row and non-column specialities
             // parent cards to their spots.
             if (  (!allCardSpots[randomIndex1].gameObject.GetComponent<RowMover>().slide)  && (!allCardSpots[randomIndex2].gameObject.GetComponent<RowMover>().slide)    )
            {
                allCardSpots[randomIndex1].gameObject.GetComponent<RowMover>().Slide(allCardSpots[randomIndex2].gameObject.transform.position, 5.0f);
                allCardSpots[randomIndex2].gameObject.GetComponent<RowMover>().Slide(allCardSpots[randomIndex1].gameObject.transform.position, 5.0f);

            }
        }
    }

    /// <summary>
    /// Destroys every animal instance recorded in addedAnimals.
    /// </summary>
    private void RemovePreviousAnimals()
    {
        foreach (GameObject add in addedAnimals)
        {
            Destroy(add);
        }
    }

    /// <summary>
    /// Plays the click sound, then quits the application.
    /// </summary>
    public void Exit()
    {
        gameManager.buttonClickSound.Play();
        Application.Quit();
    }

    /// <summary>
    /// Reopens input by setting gameManager.canTurn.
    /// </summary>
    private void CanTurn()
    {
        gameManager.canTurn = true;
    }

    public void Play()
    {//one stack, all the same cards
        // Re-enables the back and booster buttons, which EndGame and CardTurned disable when a
        // round ends.
        backButton.interactable = true;
        boosterButton.interactable = true;
        Invoke("StartGameMusic", 1.0f);
        ShuffleAndAddAnimalsWithNumber();
    }

    /// <summary>
    /// Duel music plays for the Gandalf and junkyard specialities 1 to 3 and 7 to 9. Other
    /// specialities get slow music, but only while mapMusic is 0 in PlayerPrefs. The isPlaying
    /// checks keep a new round from restarting the track.
    /// </summary>
    public void StartGameMusic()
    {
        if ( (speciality == 1 )|| (speciality == 2 ) || (speciality == 3) || (speciality == 7) || (speciality == 8) || (speciality == 9))
        {          
            if (!gameManager.gameMusicDuel.isPlaying)
            {
                gameManager.gameMusicDuel.Play();
            }
        }
        else
        {

            if (PlayerPrefs.GetInt("mapMusic")==0)
            {
                if (!gameManager.gameMusicSlow.isPlaying)
                {
                    gameManager.gameMusicSlow.Play();
                }
            }
        }
    }

    /// <summary>
    /// Stops whichever track StartGameMusic would have chosen for the current speciality.
    /// </summary>
    public void StopGameMusic()
    {
        if ((speciality == 1) || (speciality == 2) || (speciality == 3) || (speciality == 7) || (speciality == 8) || (speciality == 9))
        {
            if (gameManager.gameMusicDuel.isPlaying)
            {
                gameManager.gameMusicDuel.Stop();
            }
        }
        else
        {

            if (gameManager.gameMusicSlow.isPlaying)
            {
                gameManager.gameMusicSlow.Stop();
            }
        }
    }

    /// <summary>
    /// Plays every particle system under brains[currentIteration]. It runs at round 0 and again
    /// after each win with the advanced index, so brains needs iterations + 1 entries.
    /// </summary>
    private void LightBrains()
    {
        gameManager.electicitySound.Play();
        Debug.Log("Lighting brain...iteration " + currentIteration.ToString());
        ParticleSystem[] particleSystems = brains[currentIteration].GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particleSystem in particleSystems)
        {
            particleSystem.Play();
        }
    }

    /// <summary>
    /// Ending for specialities 1 to 3. Gandalf becomes the cat and the accessories start throwing.
    /// The cat animates at 1 s, talks at 2 s, the player answers 5 s later, the cat replies 5 s
    /// after that, and EndThisGame follows 5 s later.
    /// </summary>
    private void RevealGandalf()
    {
        gandalf.SetActive(false);
        gandalfToCat.SetActive(true);
        gameManager.magicSound.Play();
        foreach (GameObject go in gandalfAccessories)
        {
            go.SetActive(true);
            go.GetComponent<StuffThrower>().enabled = true;
        }

        Invoke("AnimateCat", 1.0f);
        Invoke("GandalfTalk", 2.0f);

    }

    private void AnimateCat()
    {
        // Fires the cat animator's act trigger.
        gandalfToCat.GetComponent<Animator>().SetTrigger("act");
    }

    /// <summary>
    /// Shows the cat's first bubble and plays its sound. PTalk follows in 5 s.
    /// </summary>
    private void GandalfTalk()
    {
        gBubble1.SetActive(true);
        gameManager.catSound.Play();
        Invoke("PTalk", 5.0f);
    }

    /// <summary>
    /// Swaps the cat's bubble for the player's and plays the bark. PTalk2 follows in 5 s.
    /// </summary>
    private void PTalk()
    {
        gameManager.dogBarkSound.Play();
        gBubble1.SetActive(false);
        pBubble1.SetActive(true);
        Invoke("PTalk2", 5.0f);
    }

    /// <summary>
    /// Swaps in the cat's second bubble and plays its sound. EndThisGame follows in 5 s.
    /// </summary>
    private void PTalk2()
    {
        pBubble1.SetActive(false);
        gBubble2.SetActive(true);
        gameManager.catSound.Play();
        Invoke("EndThisGame", 5.0f);
    }

    /// <summary>
    /// Reports a win to GameManager with the stored difficulty as rating, the score and the turns
    /// left.
    /// </summary>
    private void EndThisGame()
    {

        gameManager.GameEnded(true, CalculateRating(), p1Score, turnsLeft, false);
    }

    /// <summary>
    /// The rating is just the stored difficulty value. Score and turns play no part in it.
    /// </summary>
    private int CalculateRating()
    {
        int rating = PlayerPrefs.GetInt("difficulty");
        return rating;
    }

    /// <summary>
    /// Waits delayTime, then destroys the round's cards. A win advances the round and either starts
    /// the next one through Initialize or, after the last round, stops input, music and buttons and
    /// runs the ending for the speciality. A loss reports zero rating, score and turns.
    /// </summary>
    public IEnumerator EndGame(bool success, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        Debug.Log("Ending game... ");
        DestroyInstantiatedCards();

        if (success)
        {
            currentIteration = currentIteration + 1;
            // After each won round the next brain lights up.
            if ((speciality == 4) || (speciality == 5) || (speciality == 6))
            {
                LightBrains();
            }
            if (iterations == currentIteration)
            {
                if (special == 1)
                {
                    // The countdown is told the game is over, so it does not time out after the
                    // win.
                    gameObject.GetComponent<CountdownTimer>().gameEnded = true;
                }
                

                gameManager.canTurn = false;
               
                Debug.Log("Whole game won");
                backButton.interactable = false;
                boosterButton.interactable = false;
                gameManager.LaunchFireworks();
                PlayerPrefs.SetInt("intro", 0);
                StopGameMusic();
                // Each speciality has its own ending, and some reach GameEnded later through Invoke
                // chains: wizard after about 17 s, junkyard after 3.5 s, zoo after 4 s.
                if ((speciality == 1) || (speciality == 2) || (speciality == 3))
                {
                    RevealGandalf();
                }
                else if ((speciality == 4) || (speciality == 5) || (speciality == 6))
                {
                    // Only the brains specialities report at once and pass true as the last
                    // argument. The other branches pass false.
                    gameManager.GameEnded(success, CalculateRating(), p1Score, turnsLeft, true);
                }
                else if (speciality == 9)
                {
                    // The junkman explodes now. JunkYardFinalAnimation starts 0.5 s later and
                    // reports 3 s after that.
                    Invoke("JunkYardFinalAnimation", 0.5f);
                    junkmanBlowParticles.Play();
                    explodeSound.Play();
                }
                else if (speciality == 12)
                {
                    Invoke("ZooFinalAnimation", 1.0f);

                }
                else
                {
                    gameManager.GameEnded(success, CalculateRating(), p1Score, turnsLeft, false);
                }
            }
            else
            {
                // Rebuilds the board for the next round with the new round number.
                Initialize();
            }
        }
        else
        {
            StopGameMusic();
            backButton.interactable = false;
            boosterButton.interactable = false;
            // A loss reports rating, score and turns as zero, whatever was earned.
            gameManager.GameEnded(success, 0, 0, 0, false);
        }
    }

    /// <summary>
    /// Starts the player walking, moves the scene every 0.01 s through ZooMovement, and reports the
    /// win 3 s later.
    /// </summary>
    private void ZooFinalAnimation()
    {
        player.GetComponent<Animator>().SetBool("walk", true);

        InvokeRepeating("ZooMovement", 0.01f, 0.01f);
        Invoke("EndZoo", 3.0f);
    }

    /// <summary>
    /// Ends any beams, moves the junkman every 0.01 s through BlowUpJunkman, and reports the win 3
    /// s later.
    /// </summary>
    private void JunkYardFinalAnimation()
    {
        StopRay();
        
        InvokeRepeating("BlowUpJunkman", 0.01f, 0.01f);


        Invoke("EndJunkYard", 3.0f);
    }

    /// <summary>
    /// Moves at most 0.1 units per tick, measuring distance only in x and y. Within 0.1 of the
    /// first step the player stops, the hit plays and the monkey then spins 2 degrees per tick
    /// toward the second step. Near that step it stops moving.
    /// </summary>
    private void ZooMovement()
    {
        if (zooStep==0)
        {
            

            if (Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.y), new Vector2(zooSteps[0].transform.position.x, zooSteps[0].transform.position.y))>0.1f)
            {
               
                player.gameObject.transform.position = Vector3.MoveTowards(player.transform.position, zooSteps[0].transform.position, 0.1f);
            }
            else
            {
                zooStep++;
                player.GetComponent<Animator>().SetBool("walk", false);
                zoohitParticles.Play();
                explodeSound.Play();
            }
        }
        else if (zooStep==1)
        {
            if (Vector2.Distance(new Vector2(monkey.transform.position.x, monkey.transform.position.y), new Vector2(zooSteps[1].transform.position.x, zooSteps[1].transform.position.y)) > 0.1f)
            {
               
                monkey.gameObject.transform.position = Vector3.MoveTowards(monkey.transform.position, zooSteps[1].transform.position, 0.1f);
                monkey.transform.Rotate(new Vector3(0.0f, 0.0f, 2.0f));
            }
        }
    }

    /// <summary>
    /// Flies the junkman to junkmanSteps[0], then toward junkmanSteps[1], at 0.1 units and 2
    /// degrees of spin per tick. Nearness is measured in x and y only.
    /// </summary>
    private void BlowUpJunkman()
    {
        if (junkmanStep == 0)
        {
            if (Vector2.Distance(new Vector2(junkman.transform.position.x, junkman.transform.position.y), new Vector2(junkmanSteps[0].transform.position.x, junkmanSteps[0].transform.position.y)) > 0.1f)
            {
                junkman.gameObject.transform.position = Vector3.MoveTowards(junkman.transform.position, junkmanSteps[0].transform.position, 0.1f);
                junkman.transform.Rotate(new Vector3(0.0f, 0.0f, 2.0f));
            }
            else
            {
                junkmanStep++;
            }
        }
        else if (junkmanStep == 1)
        {
            if (Vector2.Distance(new Vector2(junkman.transform.position.x, junkman.transform.position.y), new Vector2(junkmanSteps[1].transform.position.x, junkmanSteps[1].transform.position.y)) > 0.1f)
            {
                junkman.gameObject.transform.position = Vector3.MoveTowards(junkman.transform.position, junkmanSteps[1].transform.position, 0.1f);
                junkman.transform.Rotate(new Vector3(0.0f, 0.0f, 2.0f));
            }
        }
    }


    /// <summary>
    /// Reports the junkyard win with the stored difficulty, the score and the turns left.
    /// </summary>
    private void EndJunkYard()
    {
        gameManager.GameEnded(true, CalculateRating(), p1Score, turnsLeft, false);
    }

    /// <summary>
    /// Reports the zoo win the same way as EndJunkYard.
    /// </summary>
    private void EndZoo()
    {
        gameManager.GameEnded(true, CalculateRating(), p1Score, turnsLeft, false);
    }

    /// <summary>
    /// Destroys every card object of the round. Their animals go with them as children.
    /// </summary>
    private void DestroyInstantiatedCards()
    {
        foreach (GameObject card in instantiatedCards)
        {
            card.gameObject.SetActive(true);
            Destroy(card.gameObject);
        }
    }



    /// <summary>
    /// Called with the clicked card. The first pick is stored. The second is judged: a match scores
    /// and may end the round as won, while a miss costs a turn in turns mode and may trigger a
    /// board swap. Pair state is then cleared for the next turn.
    /// </summary>
    public void CardTurned(GameObject card)
    {
        if ((cardsTurned == 1) && (firstCard==card))
        {
            // a second click on the first card before it turns back is ignored
        }
        else
        {
            cardsTurned = cardsTurned + 1;

            if (cardsTurned == 1)
            {
                firstCard = card;
            }
            else if (cardsTurned == 2)
            {
                // Input stays closed while the pair is judged. FreeToTurn or the end of the round
                // decides when it reopens.
                gameManager.canTurn = false;

                p1Turns = p1Turns + 1;
                secondCard = card;
                if (Match())
                {
                    firstCard.GetComponent<Card>().PlayParticles();
                    secondCard.GetComponent<Card>().PlayParticles();
                    Invoke("MatchSound", 0.5f);
                    StartCoroutine(DisableCards(firstCard, secondCard, 1.0f));
                    // AddScore lowers cardLeftInGame, so it must run before OutOfCards is checked.
                    AddScore();

                
                    if (OutOfCards())
                    {
                        if (!gameEnded)
                        {
                        
                            if (mode == "time")
                            {
                                // In timed mode the countdown stops, so it cannot end a round that
                                // is already won.
                                gameObject.GetComponent<CountdownTimer>().stop = true;
                            }
                            gameEnded = true;
                            backButton.interactable = false;
                            boosterButton.interactable = false;

                            gameManager.canTurn = false;
                            // The 2 s delay lets DisableCards, which waits 1 s, remove the last
                            // pair before the cards are destroyed.
                            StartCoroutine(EndGame(true, 2.0f));
                        }

                    }
                    else
                    {
                        

                        // A match spends no turn, but if no turns remain the round still ends as
                        // lost.
                        if ((mode == "turns") && (turnsLeft == 0) && (!gameEnded))
                        {
                            gameEnded = true;
                            gameManager.canTurn = false;
                            backButton.interactable = false;
                            boosterButton.interactable = false;
                            
                            StartCoroutine(EndGame(false, 2.0f));
                        }

                        if (!gameEnded)
                        {
                            Invoke("FreeToTurn", 0.0f);
                        }
                      
                    }
                }
                else
                {

                    // Each miss makes the next match worth one point less, down to a floor of 1.
                    hutiCounter++;
                 
                   
                    if (mode=="turns")
                    {
                        // Only misses use up turns. At 0 the round is lost 2 s later.
                        turnsLeft--;
                        turnsLeftText.text = turnsLeft.ToString();
                    }

                    if ((mode == "turns") && (turnsLeft==0) && (!gameEnded))
                    {
                        gameEnded = true;
                        gameManager.canTurn = false;
                        backButton.interactable = false;
                        boosterButton.interactable = false;
                        StartCoroutine(EndGame(false, 2.0f));
                    }

                    if (!gameEnded)
                    {
                        // The pair is turned face down 1 s later unless the round has ended.
                        StartCoroutine(TurnBack(firstCard, secondCard, 1.0f));
                    }

                    // The speciality decides what moves after a miss. 1, 4 and 12 swap two rows, 2,
                    // 5 and 11 swap two columns, and 3 and 6 swap two single cards. 10, 11 and 12
                    // may also make the monkey throw, with a 1 in 2 chance each time.
                    if ((speciality == 1) || (speciality == 4) || ((speciality == 12)))
                    {
                        Invoke("SwitchTwoRows", 0.0f);
                     
                        if  ( (speciality == 12) && (Random.Range(0,2)>0))
                        {
                            ThrowAnim();
                            Invoke("Throw", 0.5f);
                        }
                  
                    }
                    else if ((speciality == 2) || (speciality == 5) || (speciality == 11))
                    {
                        Invoke("SwitchTwoCols", 0.0f);

                        if ((speciality == 11) && (Random.Range(0, 2) > 0))
                        {
                            ThrowAnim();
                            Invoke("Throw", 0.5f);
                        }
                    }
                    else if ((speciality == 3) || (speciality == 6))
                    {

                        // Run directly, because this coroutine fires its own ray for specialities
                        // 3 and 6.
                        StartCoroutine(SwitchTwoCards(0.0f));

                    }
                    else if ((speciality == 10) && (Random.Range(0, 2) > 0))
                    {
                        ThrowAnim();
                        Invoke("Throw", 0.5f);

                    }

                    Invoke("NoMatchSound", 0.5f);
                    if (!gameEnded)
                    {
                        Invoke("FreeToTurn", 0.5f);
                    }
                }

                
                // Clears the pair for the next turn. The coroutines started above keep their own
                // references to both cards.
                firstCard = null;
                secondCard = null;

                cardsTurned = 0;

            }
            else
            {
                // Reached only if cardsTurned passes 2 without the reset above.
                Debug.LogError("ERROR: More than 2 cards turned!");
            }
        }
    }

    /// <summary>
    /// Fires the monkey's throw trigger and plays its sound. Throw follows 0.5 s later.
    /// </summary>
    void ThrowAnim()
    {
        monkey.GetComponent<Animator>().SetTrigger("throw");
        gameManager.monkeySound.Play();
    }
    /// <summary>
    /// Spawns the projectile at the monkey and sends it through StuffThrower from booTarget1 to a
    /// random entry of booTargets. The prefab's targets array needs at least two slots.
    /// </summary>
    void Throw()
    {
        Debug.Log("Throw");
        monkey.GetComponent<Animator>().SetBool("throw", true);
        GameObject boo = Instantiate(booPrefab, monkey.transform.position, booPrefab.transform.rotation);
        boo.GetComponent<StuffThrower>().targets[0] = booTarget1;
        boo.GetComponent<StuffThrower>().targets[1] = booTargets[Random.Range(0, booTargets.Length)];
        boo.GetComponent<StuffThrower>().enabled = true;

        monkey.GetComponent<Animator>().SetBool("throw", false);

    }

    /// <summary>
    /// Plays the match sound. Delayed by 0.5 s through Invoke.
    /// </summary>
    void MatchSound()
    {
        gameManager.matchSound.Play();
    }

    /// <summary>
    /// Plays the miss sound. Delayed by 0.5 s through Invoke.
    /// </summary>
    void NoMatchSound()
    {
        gameManager.noMatchSound.Play();
    }
    /// <summary>
    /// Reopens input. Invoked after a pair is judged, unless the round has ended.
    /// </summary>
    void FreeToTurn()
    {

        gameManager.canTurn = true;
    }

    /// <summary>
    /// After delayTime, disables both Card scripts and deactivates the nearest object at or above
    /// each card that holds an Animator, then one that holds a Button, so the matched cards vanish
    /// and cannot be clicked.
    /// </summary>
    public IEnumerator DisableCards(GameObject firstCardGO, GameObject secondCardGO, float delayTime)
    {
        if ((firstCardGO.gameObject != null) && (secondCardGO.gameObject != null))
        {
            yield return new WaitForSeconds(delayTime);
        

            firstCardGO.GetComponent<Card>().enabled = false;
            secondCardGO.GetComponent<Card>().enabled = false;

            firstCardGO.GetComponentInParent<Animator>().gameObject.SetActive(false);
            secondCardGO.GetComponentInParent<Animator>().gameObject.SetActive(false);

            firstCardGO.GetComponentInParent<Button>().gameObject.SetActive(false);
            secondCardGO.GetComponentInParent<Button>().gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// After delayTime, turns both cards face down. Each card is skipped if it is null or already
    /// destroyed, which Unity's null comparison reports as null.
    /// </summary>
    private IEnumerator TurnBack(GameObject firstCardGO, GameObject secondCardGO , float delayTime)
    {
        yield return new WaitForSeconds(delayTime);


        if (firstCardGO!=null)
        {
            firstCardGO.GetComponent<Card>().Back();
        }
        if (secondCardGO!=null)
        {
            secondCardGO.GetComponent<Card>().Back();
        }
        
    }
    

    /// <summary>
    /// Two cards match when their itemName strings are equal. Dealing sets these names from the
    /// animal prefab names.
    /// </summary>
    private bool Match()
    {
        if (firstCard.GetComponent<Card>().itemName == secondCard.GetComponent<Card>().itemName)
        {
          
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// True once every pair is matched, that is, when cardLeftInGame reaches zero.
    /// </summary>
    private bool OutOfCards()
    {
        if (cardLeftInGame == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows every card again face down with its Card script and button enabled, reopens input and
    /// clears the pair state.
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
            card.GetComponentInChildren<Card>().anim.gameObject.transform.rotation = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
         
        }

        firstCard = null;
        secondCard = null;
        cardsTurned = 0;
    }

    /// <summary>
    /// A match earns 10 minus the misses since the last match, with a floor of 1. For example, 3
    /// misses give 7 points, and 10 or more give 1. The miss count then resets and two cards leave
    /// play.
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
        cardLeftInGame = cardLeftInGame-2;
    }


}

/*
 * Runs a pairs-matching card game as a series of rounds whose settings are read from PlayerPrefs
 * under keys suffixed with the round index. Start caches the GameManager, and it must run before
 * Initialize. Initialize configures the mode, then creates the cards and calls Play, which puts a
 * shuffled pair of items under each card. CardTurned gathers two flips, compares their itemName,
 * scores, and starts EndGame when the cards run out or the turns reach zero. EndGame either
 * re-enters Initialize for the next round or reports the result to the GameManager, while
 * gameManager.canTurn and gameEnded gate input and stop a second ending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BasicScene : MonoBehaviour
{
    /// <summary>
    /// Pool of item prefabs used instead of animAnimals when theme is 9; it is shuffled in place on
    /// every deal.
    /// </summary>
    public GameObject[] gems;

    GameObject cardPrefab;
    Vector3 firstPosition;
    /// <summary>
    /// numberOfCards selects the spot layout and only 20, 12, 6 and 4 create cards; numberOfAnimals
    /// is how many distinct items are dealt and must not exceed the item pool.
    /// </summary>
    public int numberOfCards, numberOfAnimals;
    /// <summary>
    /// Per-round amount whose meaning depends on special: it is passed to the countdown timer in
    /// mode 1 and added to turnsLeft in mode 2.
    /// </summary>
    int restrictions;
    /// <summary>
    /// The first and second card of the pair now being resolved; both are cleared once the pair is
    /// judged.
    /// </summary>
    public GameObject firstCard, secondCard;
    /// <summary>
    /// animAnimals is the same array held by GameManager, so shuffling it reorders the
    /// GameManager's copy; addedAnimals holds the spawned item instances so EndGame can destroy
    /// them.
    /// </summary>
    GameObject[] animAnimals;
    GameObject[] addedAnimals;

    /// <summary>
    /// Stays 0 or 1 between calls, because it is reset to 0 as soon as a second card has been
    /// handled.
    /// </summary>
    int cardsTurned;

    /// <summary>
    /// Reset only on the first round, so the score adds up across every round of the level.
    /// </summary>
    int p1Score;
    int p1Turns;
    public Text p1ScoreText;

    bool match;
    GameManager gameManager;
    public GameObject[] cardSpots20, cardSpots12, cardSpots6, cardSpots4;
    public GameObject cardsParent;
    public GameObject[] instantiatedCards;
    public ParticleSystem C1, C2, C3, C4, C5;

    /// <summary>
    /// -1 means not started; the first Initialize sets it to 0 and each won round raises it by one.
    /// </summary>
    int currentIteration = -1;
    /// <summary>
    /// Set to the card count when cards are created and lowered by 2 on each match; 0 means the
    /// round is cleared.
    /// </summary>
    int cardLeftInGame;
    /// <summary>
    /// Card indexes that SwitchTwoCards picks from at random.
    /// </summary>
    List<int> cardsLeftIndexes = new List<int>();
    int speciality;
    int theme;
    /// <summary>
    /// Number of rounds in the level, read once while it is still 0.
    /// </summary>
    int iterations;
    /// <summary>
    /// Mode selector read from PlayerPrefs: 0 free play, 1 countdown, 2 limited turns, 4 the
    /// TimerControlThingie timer with time-based scoring.
    /// </summary>
    int special;

    /// <summary>
    /// In turns mode each round adds its restriction on top of what is left, so unused turns carry
    /// into the next round.
    /// </summary>
    public int turnsLeft;
    public Text turnsLeftText;
    /// <summary>
    /// One of "free", "time" or "turns"; mode 4 only sets it on the first round, so it keeps that
    /// value on later rounds.
    /// </summary>
    string mode;

    public bool gameEnded;
    public Image turnsTimeImage;
    public Sprite turnsSprite;
    public Sprite timeSprite;
    public GameObject introBubble;
    public GameObject introBubble2;
    public GameObject introBubble3;
    public GameObject introBubble4;
    public GameObject gameCanvas;
    public Button backButton;
    public GameObject treasure;
    public Button boosterButton;

    /// <summary>
    /// Misses since the last match; AddScore turns it into a bonus and then resets it.
    /// </summary>
    int hutiCounter = 0;
    /// <summary>
    /// Time.time of the last blink toggle, used to keep a half-second cadence in FixedUpdate.
    /// </summary>
    float lastUpdate = 0.0f;
    /// <summary>
    /// Set once the booster button has started flashing along with the low turns counter;
    /// FixedUpdate clears it when turns climb back to 3 or more.
    /// </summary>
    bool blink = false;
    /// <summary>
    /// True while the inactive booster button offers an ad in exchange for a booster.
    /// </summary>
    bool offerBooster = false;
    public Sprite getBoosterImage;
    public Sprite inactiveBoosterImage;

    public GameObject inactiveBoosterButton;
    public GameSceneADs gameSceneAds;
    public Sprite boosterButtonUpImage;
    public Sprite boosterButtonDownImage;
    public Sprite boosterButtonErrorImage;

    public bool paused = false;

    public GameObject snow;
    public GameObject mineStuff;

    public GameObject resultBubble;
    public SpriteRenderer resultBubbleImage;
    public Sprite newHighScoreSprite;
    public Sprite nohighScoreSprite;

    public GameObject bonusBubble;
    public AudioSource explodeSound;
    public Text bonusScoreText;

    /// <summary>
    /// Invoked by name one second after a four-card first round starts.
    /// </summary>
    void ShowIntroBubble()
    {
        introBubble.SetActive(true);
    }

    /// <summary>
    /// Ends the game as a loss: it blocks input and buttons, then starts EndGame with a one-second
    /// delay.
    /// </summary>
    public void TimeOutEndGame()
    {
        gameEnded = true;
        gameManager.canTurn = false;
        backButton.interactable = false;
        boosterButton.interactable = false;
        StartCoroutine(EndGame(false, 1f));

    }

    /// <summary>
    /// Shows the bonus bubble with a click sound, then after 5 seconds HideBonusBubble hides it and
    /// asks the GameManager for its start notes.
    /// </summary>
    public void MineIntro()
    {
        bonusBubble.SetActive(true);
        gameManager.buttonClickSound.Play();
        Invoke("HideBonusBubble", 5f);
    }

    void HideBonusBubble()
    {
        bonusBubble.SetActive(false);
        gameManager.ShowStartNotes();
    }
    /// <summary>
    /// Loads the settings of round currentIteration and starts it; EndGame calls it again after
    /// each won round. With currentIteration 1 it reads keys such as "numberOfCards1" and
    /// "restrictions1".
    /// </summary>
    public void Initialize()
    {
        UnityEngine.Debug.Log("Basic scene initialization");

        // If the stored value is 0, iterations stays 0 and is read again on every call.
        if (iterations == 0)
        {
          
            iterations = PlayerPrefs.GetInt("iterations");
        }

        if (currentIteration == -1)
        {

            currentIteration = 0;
        }

        numberOfCards = PlayerPrefs.GetInt("numberOfCards" + currentIteration);
        numberOfAnimals = PlayerPrefs.GetInt("numberOfAnimals" + currentIteration);
        restrictions = PlayerPrefs.GetInt("restrictions" + currentIteration);
        speciality = PlayerPrefs.GetInt("specialities" + currentIteration);
        theme = PlayerPrefs.GetInt("theme");

        // theme indexes the GameManager's card prefabs and also turns on scenery: theme 1 shows
        // snow and theme 9 the mine objects.
        cardPrefab = gameManager.cardPrefabs[theme].gameObject;
        if (theme == 1)
            snow.SetActive(true);
        else if (theme == 9)
            mineStuff.SetActive(true);
        animAnimals = gameObject.GetComponent<GameManager>().animAnimals;


        
        // First-round setup only: the score is reset and levelName cleared. A four-card round
        // shows the intro bubble after one second and hides the back button unless "flyby" is 1.
        if (currentIteration == 0)
        {

            p1Score = 0;
            PlayerPrefs.SetString("levelName", string.Empty);
            if (numberOfCards == 4)
            {
                if(PlayerPrefs.GetInt("flyby") == 1)
                    backButton.interactable = true;
                else
                {
                    backButton.interactable = false;
                    backButton.gameObject.SetActive(false);
                }
                Invoke("ShowIntroBubble", 1f);
            }
            
           
        }


        // Lets the player flip cards; CardTurned clears this while a pair is judged.
        gameManager.canTurn = true;
        special = PlayerPrefs.GetInt("special");

        if (special == 0)
        {
            gameObject.GetComponent<CountdownTimer>().enabled = false;
            turnsTimeImage.gameObject.SetActive(false);
            mode = "free";
        }
        else if (special == 1)
        {
            // The first round starts the countdown with restrictions; later rounds hand
            // restrictions to AddTime instead of restarting the timer.
            if (currentIteration == 0)
            {
                
                gameObject.GetComponent<CountdownTimer>().startTimer(restrictions);
                mode = "time";
                turnsTimeImage.sprite = timeSprite;
            }
            else
            {
                float tempRestrictions = restrictions;
                UnityEngine.Debug.Log(tempRestrictions.ToString());
                gameObject.GetComponent<CountdownTimer>().AddTime(tempRestrictions);
            }
            
        }
        else if (special == 2)
        {
            gameObject.GetComponent<CountdownTimer>().enabled = false;
            // Adds to the carried-over count: 2 turns left plus a restriction of 10 gives 12.
            turnsLeft = turnsLeft + restrictions;
            turnsLeftText.text = turnsLeft.ToString();
            turnsTimeImage.sprite = turnsSprite;
            mode = "turns";
        }
        else if (special == 4)
        {
            // Mode 4 has no booster button and uses TimerControlThingie instead of CountdownTimer,
            // started only on the first round.
            boosterButton.gameObject.SetActive(false);
            if (currentIteration == 0)
            {
                gameObject.GetComponent<TimerControlThingie>().enabled = true;
                gameObject.GetComponent<CountdownTimer>().enabled = false;
                gameObject.GetComponent<TimerControlThingie>().startTimer();
                mode = "time";
                turnsTimeImage.sprite = timeSprite;
            }

        }


        // Cards must exist before Play, because dealing the items walks instantiatedCards.
        gameEnded = false;
        InstantiateCardsOneStack();
        Play();
    }

    // Use this for initialization
    void Start()
    {
        

        gameManager = gameObject.GetComponent<GameManager>();

    }

    /// <summary>
    /// Clones the theme's card prefab at each spot of the layout that matches numberOfCards,
    /// copying the spot's pose and scale. The array is sized by numberOfCards, so the chosen spot
    /// array must have exactly that many entries. For any other count no card is created, while the
    /// array still has numberOfCards empty slots.
    /// </summary>
    void InstantiateCardsOneStack()
    {
        instantiatedCards = new GameObject[numberOfCards];
        int counter = 0;

        if (numberOfCards == 20)
            foreach (var spot in cardSpots20)
            {
                GameObject currentCard = Instantiate(cardPrefab, spot.transform.position, spot.transform.rotation);
                currentCard.transform.SetParent(cardsParent.transform);
                currentCard.transform.localScale = spot.transform.localScale;

                // Links each card to this scene object and gives it its index in
                // instantiatedCards.
                currentCard.GetComponentInChildren<Card>().sceneManager = gameObject;
                currentCard.GetComponentInChildren<Card>().number = counter;
                instantiatedCards[counter] = currentCard;
                cardsLeftIndexes.Add(counter);
                counter++;
            }
        else if (numberOfCards == 6)
            foreach (var spot in cardSpots6)
            {
                GameObject currentCard = Instantiate(cardPrefab, spot.transform.position, spot.transform.rotation);
                currentCard.transform.SetParent(cardsParent.transform);
                currentCard.transform.localScale = spot.transform.localScale;
                
                currentCard.GetComponentInChildren<Card>().sceneManager = gameObject;
                currentCard.GetComponentInChildren<Card>().number = counter;
                instantiatedCards[counter] = currentCard;
                cardsLeftIndexes.Add(counter);
                counter++;
            }
        else if (numberOfCards == 12)
            foreach (var spot in cardSpots12)
            {
                GameObject currentCard = Instantiate(cardPrefab, spot.transform.position, spot.transform.rotation);
                currentCard.transform.SetParent(cardsParent.transform);
                currentCard.transform.localScale = spot.transform.localScale;
               
                currentCard.GetComponentInChildren<Card>().sceneManager = gameObject;
                currentCard.GetComponentInChildren<Card>().number = counter;
                instantiatedCards[counter] = currentCard;
                cardsLeftIndexes.Add(counter);
                counter++;
            }
        else if (numberOfCards == 4)
            foreach (var spot in cardSpots4)
            {
                GameObject currentCard = Instantiate(cardPrefab, spot.transform.position, spot.transform.rotation);
                currentCard.transform.SetParent(cardsParent.transform);
                currentCard.transform.localScale = spot.transform.localScale;

                currentCard.GetComponentInChildren<Card>().sceneManager = gameObject;
                currentCard.GetComponentInChildren<Card>().number = counter;
                instantiatedCards[counter] = currentCard;
                cardsLeftIndexes.Add(counter);
                counter++;
            }
        // Counts array slots, not created cards.
        cardLeftInGame = instantiatedCards.Length;
    }


    /// <summary>
    /// Same as ShuffleAndAddAnimalsWithNumber, but draws from the gems array for theme 9.
    /// </summary>
    public void ShuffleAndAddAnimalsWithNumberGems()
    {
        UnityEngine.Debug.Log("Basic, adding gems");
        // Skips dealing when there are no cards or items or no gem pool.
        if (numberOfCards > 0 && numberOfAnimals > 0 && gems != null && instantiatedCards.Length > 0)
        {
            // Shuffeling
            for (int i = 0; i < gems.Length; i++)
            {
                // Fisher–Yates shuffle: each slot swaps with a random slot at or after it, and the
                // int form of Random.Range never returns its upper bound.
                GameObject tmp = gems[i];
                int r = Random.Range(i, gems.Length);
                gems[i] = gems[r];
                gems[r] = tmp;
            }

            GameObject[] animalsInGame = new GameObject[numberOfAnimals];
            List<int> indices = new List<int>();
            int z = 0;
            UnityEngine.Debug.Log("Number of animals:" + numberOfAnimals.ToString());
            // Draws distinct random indexes by retrying duplicates; if numberOfAnimals is larger
            // than gems.Length this loop never finishes.
            while (z < numberOfAnimals)
            {
                int r = Random.Range(0, gems.Length);
                if (!indices.Contains(r))
                {
                    animalsInGame[z] = gems[r];
                    indices.Add(r);
                    UnityEngine.Debug.Log("Index:" + r.ToString());
                    z++;
                }


            }

            GameObject[] animalsToAdd = new GameObject[numberOfCards];

            int counter = 0;
            // Writes each chosen item into two neighbouring slots and cycles through the items
            // when they run out: 6 cards with items A and B give A,A,B,B,A,A. With an odd count
            // the last slot gets a single copy.
            for (int i = 0; i < numberOfCards; i += 2)
            {
                animalsToAdd[i] = animalsInGame[counter];

                if (i + 1 < numberOfCards)
                    animalsToAdd[i + 1] = animalsInGame[counter];
                counter++;
                if (counter == animalsInGame.Length)
                    counter = 0;


            }

            // Shuffles the pairs so that matching items do not sit next to each other.
            for (int i = 0; i < animalsToAdd.Length; i++)
            {
                GameObject tmp = animalsToAdd[i];
                int r = Random.Range(i, animalsToAdd.Length);
                animalsToAdd[i] = animalsToAdd[r];
                animalsToAdd[r] = tmp;
            }

            // assigning animals to cards
            int counter2 = 0;
            addedAnimals = new GameObject[numberOfCards];
            // Spawns each item as a child of the card's Card object, so it moves and hides with
            // that card.
            foreach (var card in instantiatedCards)
            {

                GameObject cardHolder = card.gameObject.GetComponentInChildren<Card>().gameObject;
                GameObject newAnimal = Instantiate(animalsToAdd[counter2], cardHolder.transform.position, cardHolder.transform.rotation);
                newAnimal.transform.SetParent(cardHolder.transform);
                newAnimal.transform.localScale = card.transform.localScale;
                // Matching compares this prefab name, so copies of one prefab always match, and
                // separate prefabs with the same name match too.
                card.GetComponentInChildren<Card>().itemName = animalsToAdd[counter2].name;
                addedAnimals[counter2] = newAnimal;
                counter2++;
            }

        }

    }

    public void ShuffleAndAddAnimalsWithNumber()
    {
        UnityEngine.Debug.Log("Basic, adding animals");
        // Same deal as the gem version, drawing from the GameManager's animal pool.
        if (numberOfCards > 0 && numberOfAnimals > 0 && animAnimals != null && instantiatedCards.Length > 0)
        {
            // Shuffeling
            for (int i = 0; i < animAnimals.Length; i++)
            {
                GameObject tmp = animAnimals[i];
                int r = Random.Range(i, animAnimals.Length);
                animAnimals[i] = animAnimals[r];
                animAnimals[r] = tmp;
            }

            GameObject[] animalsInGame = new GameObject[numberOfAnimals];
            List<int> indices = new List<int>();
            int z = 0;
            UnityEngine.Debug.Log("Number of animals:" + numberOfAnimals.ToString());
            // Picks numberOfAnimals distinct animals by retrying duplicate indexes; the loop needs
            // numberOfAnimals to be no larger than animAnimals.Length.
            while (z < numberOfAnimals)
            {
                int r = Random.Range(0, animAnimals.Length);
                if(!indices.Contains(r))
                {
                    animalsInGame[z] = animAnimals[r];
                    indices.Add(r);
                    UnityEngine.Debug.Log("Index:" + r.ToString());
                    z++;
                }
                

            }

            GameObject[] animalsToAdd = new GameObject[numberOfCards];

            int counter = 0;
            // Puts each chosen animal into two neighbouring slots and cycles through the animals:
            // 4 cards with one animal give A,A,A,A.
            for (int i = 0; i < numberOfCards; i += 2)
            {
                animalsToAdd[i] = animalsInGame[counter];

                if (i + 1 < numberOfCards)
                    animalsToAdd[i + 1] = animalsInGame[counter];
                counter++;
                if (counter == animalsInGame.Length)
                    counter = 0;
               

            }

            // Mixes the pairs across the card positions.
            for (int i = 0; i < animalsToAdd.Length; i++)
            {
                GameObject tmp = animalsToAdd[i];
                int r = Random.Range(i, animalsToAdd.Length);
                animalsToAdd[i] = animalsToAdd[r];
                animalsToAdd[r] = tmp;
            }

            // assigning animals to cards
            int counter2 = 0;
            addedAnimals = new GameObject[numberOfCards];
            // Card order in instantiatedCards decides which shuffled animal each card gets.
            foreach (var card in instantiatedCards)
            {

                GameObject cardHolder = card.gameObject.GetComponentInChildren<Card>().gameObject;
                GameObject newAnimal = Instantiate(animalsToAdd[counter2], cardHolder.transform.position, cardHolder.transform.rotation);
                newAnimal.transform.SetParent(cardHolder.transform);
                newAnimal.transform.localScale = card.transform.localScale;
                card.GetComponentInChildren<Card>().itemName = animalsToAdd[counter2].name;
                addedAnimals[counter2] = newAnimal;
                counter2++;
            }

        }

    }

    /// <summary>
    /// Booster effect: 10 more seconds and no timer blinking in mode 1, 6 more turns in mode 2; any
    /// other mode only logs an error.
    /// </summary>
    public void ActivateBooster()
    {
        gameManager.boosterSound.Play();
            if (special == 1)
            {
                gameObject.GetComponent<CountdownTimer>().AddTime(10f);
                gameObject.GetComponent<CountdownTimer>().blink = false;
            }
            else if (special == 2)
            {
                turnsLeft = turnsLeft + 6;
                turnsLeftText.text = turnsLeft.ToString();

            }
            else
            {
                UnityEngine.Debug.LogError("ERROR");
            }
        
    }
    /// <summary>
    /// Picks two random card indexes and makes each card slide to the other's position, passing 2f
    /// to Slide. With fewer than 4 cards left nothing moves. If both picks match, the second moves
    /// up by one, and if that passes the end it moves back two: with 20 cards, 19 and 19 become 19
    /// and 18.
    /// </summary>
    void SwitchTwoCards()
    {
        bool cardsOut = false;
        int card1 = 99;
        int card2 = 99;
        if (cardLeftInGame < 4)
            cardsOut = true;
        else
        {
            card1 = cardsLeftIndexes[Random.Range(0, cardsLeftIndexes.Count)];
            card2 = cardsLeftIndexes[Random.Range(0, cardsLeftIndexes.Count)];
            UnityEngine.Debug.Log(card1.ToString() + "," + card2.ToString());
            if (card1 == card2)
                card2++;
            if (card2 > instantiatedCards.Length - 1)
                card2 = card2 - 2;
            if(card2 < 0)
            {
                cardsOut = true;
            }
        }
        if (!cardsOut)
        {
            instantiatedCards[card1].gameObject.GetComponent<CardPosition>().Slide(instantiatedCards[card2].gameObject.transform.position, 2f);
            instantiatedCards[card2].gameObject.GetComponent<CardPosition>().Slide(instantiatedCards[card1].gameObject.transform.position, 2f);
        }
    }

    


    /// <summary>
    /// Destroys the spawned items of the round that just ended.
    /// </summary>
    void RemovePreviousAnimals()
    {
        foreach (var animal in addedAnimals)
        {
            Destroy(animal.gameObject);
        }
    }
    public void Exit()
    {
        gameManager.buttonClickSound.Play();
        Application.Quit();
    }
    /// <summary>
    /// Turns the buttons back on, starts the music after a second and deals the items; the theme 9
    /// path also calls Continue on TimerControlThingie.
    /// </summary>
    public void Play()
    {
        backButton.interactable = true;
        boosterButton.interactable = true;

        Invoke("StartGameMusic", 1f);
        if (theme == 9)
        {
            ShuffleAndAddAnimalsWithNumberGems();
            gameObject.GetComponent<TimerControlThingie>().Continue();
        }
        else
            ShuffleAndAddAnimalsWithNumber();
    }


    /// <summary>
    /// Plays the fast track in mode 4 and the slow one otherwise, only if that track is not already
    /// playing and "mapMusic" is 0, so calling it on every round does not restart the music.
    /// </summary>
    public void StartGameMusic()
    {

        if (special == 4)
        {
            if (!gameManager.gameMusicFast.isPlaying && PlayerPrefs.GetInt("mapMusic") == 0)
                gameManager.gameMusicFast.Play();
        }
        else
        {
            if (!gameManager.gameMusicSlow.isPlaying && PlayerPrefs.GetInt("mapMusic") == 0)
                gameManager.gameMusicSlow.Play();
        }

    }

    public void StopGameMusic()
    {
        if (gameManager.gameMusicSlow.isPlaying)
            gameManager.gameMusicSlow.Stop();
        if (gameManager.gameMusicFast.isPlaying)
            gameManager.gameMusicFast.Stop();

    }

    /// <summary>
    /// Destroys every card of the finished round; each one is set active first.
    /// </summary>
    void DestroyInstantiatedCards()
    {
        UnityEngine.Debug.Log("Destroying instantiated cards...");
        foreach (var card in instantiatedCards)
        {
            card.gameObject.SetActive(true);
            Destroy(card.gameObject);
        }
    }
    /// <summary>
    /// Judges flipped cards. A repeat of the current first card is ignored, the first card is
    /// stored, and the second card triggers matching, scoring and the end checks, after which the
    /// pair state is reset.
    /// </summary>
    public void CardTurned(GameObject card)
    {
        if (cardsTurned == 1 && firstCard == card)
        {
            // skip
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
                // Blocks further flips while the pair is judged; it is turned back on below only
                // if the game has not ended.
                gameManager.canTurn = false;
                p1Turns++;
                secondCard = card;
                if (Match())
                {

                    firstCard.GetComponent<Card>().PlayParticles();
                    secondCard.GetComponent<Card>().PlayParticles();

                    // Mode 4 plays the explode sound at once; the other modes play the match sound
                    // half a second later.
                    if (special == 4)
                    {
                        explodeSound.Play();

                    }
                    else
                    {
                        Invoke("MatchSound", 0.5f);
                        
                    }

                    // Hides the matched cards after one second.
                    StartCoroutine(DisableCards(firstCard, secondCard, 1f));

                    // AddScore must run before OutOfCards, because it is what lowers
                    // cardLeftInGame by 2 for this pair.
                    AddScore();

                    if (OutOfCards())
                    {
                        // In a four-card round, clearing the table swaps the first intro bubble
                        // for the second.
                        if (numberOfCards == 4)
                        {
                            introBubble.SetActive(false);
                            introBubble2.SetActive(true);
                        }
                        UnityEngine.Debug.Log("OUT OF CARDS");
                        if (special == 4)
                        {
                            gameObject.GetComponent<TimerControlThingie>().stop = true;
                            gameObject.GetComponent<TimerControlThingie>().ZeroTime();
                        }


                        // The gameEnded check stops a second EndGame if a timer has already ended
                        // the game.
                        if (!gameEnded)
                        {

                            if (mode == "time")
                                gameObject.GetComponent<CountdownTimer>().stop = true;



                            gameEnded = true;
                            gameManager.canTurn = false;
                            backButton.interactable = false;
                            boosterButton.interactable = false;
                            // The two-second delay lets DisableCards finish at one second, before
                            // EndGame destroys the cards.
                            StartCoroutine(EndGame(true, 2f));
                        }
                    }
                    else
                    {
                        // A match costs no turn, so this only ends the game if the turns were
                        // already at zero.
                        if (mode == "turns" && turnsLeft == 0 && !gameEnded)
                        {
                            gameEnded = true;
                            gameManager.canTurn = false;
                            backButton.interactable = false;
                            boosterButton.interactable = false;
                            StartCoroutine(EndGame(false, 2f));
                        }

                        if (!gameEnded)
                            gameManager.canTurn = true;
                    }

                }
                else
                {
                    // A miss raises the miss count, lowering the next match bonus, and in turns
                    // mode costs one turn; reaching zero ends the game as a loss.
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
                        StartCoroutine(EndGame(false, 2f));
                    }

                    if (!gameEnded)
                    {
                        // Flips both cards face down after one second, with the miss sound at half
                        // a second.
                        StartCoroutine(TurnBack(firstCard, secondCard, 1f));
                        Invoke("NoMatchSound", 0.5f);
                        
                        if (!gameEnded)
                            gameManager.canTurn = true;
                    }
                }
                // Clears the pair so the next flip starts a new pair.
                firstCard = null;
                secondCard = null;
                cardsTurned = 0;
            }
            else
            {
                // Reached only if cardsTurned went past 2 without being reset.
                UnityEngine.Debug.LogError("ERROR: More than 2 cards turned!");
            }
        }
    }

    void MatchSound()
    {
        gameManager.matchSound.Play();
    }

    void NoMatchSound()
    {
        gameManager.noMatchSound.Play();
    }
    /// <summary>
    /// Same loss ending as TimeOutEndGame, with a one-second delay.
    /// </summary>
    public void TimeIsUp()
    {
        gameEnded = true;
        gameManager.canTurn = false;
        backButton.interactable = false;
        boosterButton.interactable = false;
        StartCoroutine(EndGame(false, 1f));

    }

    /// <summary>
    /// The rating sent to GameManager.GameEnded is the stored difficulty value.
    /// </summary>
    int CalculateRating()
    {
        return PlayerPrefs.GetInt("difficulty");
    }

    /// <summary>
    /// In turns mode with fewer than 3 turns left, the counter turns red and flips between shown
    /// and hidden every half second with a tick sound. While blinking, the booster sprites toggle
    /// in step. Until blinking starts, it checks each step whether to offer an ad for a booster,
    /// flash the owned booster button, or show the error sprite when the network is not verified.
    /// </summary>
    void FixedUpdate()
    {
        if (mode == "turns" && turnsLeft < 3 && !gameEnded)
        {
            turnsLeftText.color = Color.red;
            // Time.time keeps the toggle at half-second steps whatever the fixed step rate is.
            if (Time.time - lastUpdate >= 0.5f)
            {

                if (turnsLeftText.gameObject.activeSelf)
                {
                    turnsLeftText.gameObject.SetActive(false);
                    if (blink)
                    {
                        if (offerBooster)
                        {
                            inactiveBoosterButton.GetComponent<Image>().sprite = getBoosterImage;

                        }
                        else
                        {
                            if (gameManager.playerBoosters > 0)
                            {
                                boosterButton.GetComponent<Image>().sprite = boosterButtonDownImage;
                            }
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
                        else
                        {
                            if (gameManager.playerBoosters > 0)
                            {
                                boosterButton.GetComponent<Image>().sprite = boosterButtonUpImage;
                            }
                        }

                    }
                }
                // The sound plays on each toggle, so twice a second.
                gameManager.timeOutSOund.Play();
                lastUpdate = Time.time;
            }
            if (!blink)
            {

                // The ad offer needs no boosters, the one-time "boosterBonusUsed" flag still at 0,
                // a loaded ad and a verified connection.
                if (gameManager.playerBoosters == 0 && PlayerPrefs.GetInt("boosterBonusUsed") == 0 && gameSceneAds.IsAdReady() && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
                {
                    //show offer for watching ad foro 10 or 6 turns / seconds
                    inactiveBoosterButton.GetComponent<Button>().enabled = true;
                    offerBooster = true;
                    blink = true;
                }
                else if (gameManager.playerBoosters > 0 && gameSceneAds.IsAdReady() && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
                {
                    blink = true;
                }
                else if (InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
                {
                    inactiveBoosterButton.GetComponent<Image>().sprite = boosterButtonErrorImage;
                }


            }
        }
        else if (mode == "turns" && !gameEnded && (blink || turnsLeftText.color == Color.red))
        {
            // Undoes the warning once turns climb back to 3 or more, for example after a booster
            // adds 6; the condition lets it run only while there is something to undo.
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
    /// Pauses the game, stores "boosterBonusUsed" so the offer is not shown again, and opens the
    /// ad. Without a verified connection it only shows the error sprite.
    /// </summary>
    public void GetBoosterButtonPushed()
    {
        if(!gameEnded)
        {
            if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
            {
                gameManager.PauseGame();
                inactiveBoosterButton.GetComponent<Image>().sprite = inactiveBoosterImage;
                inactiveBoosterButton.GetComponent<Button>().enabled = false;
                PlayerPrefs.SetInt("boosterBonusUsed", 1);
                if (special == 1)
                {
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

    void HideResultBubble()
    {
        resultBubble.SetActive(false);
    }

    /// <summary>
    /// After the delay, removes this round's cards and items. A win either starts the next round
    /// through Initialize or, on the last round, finishes the level. A four-card level plays the
    /// intro bubbles at 5, 10 and 15 seconds and reports through ContIntroEnd; other levels stop
    /// their timer, launch fireworks and report the score at once. A loss reports zeros.
    /// </summary>
    public IEnumerator EndGame(bool success, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        DestroyInstantiatedCards();
        RemovePreviousAnimals();

        if (success)
        {
            currentIteration++;
            // With 3 rounds, the third win raises currentIteration to 3 and ends the level.
            if (iterations == currentIteration)
            {
                if (numberOfCards == 4)
                {
                    Invoke("ContIntro", 5f);
                    Invoke("ContIntro2", 10f);
                    Invoke("ContIntroEnd", 15f);

                }
                else
                {
                    if (special == 1)
                    {
                        gameObject.GetComponent<CountdownTimer>().gameEnded = true;
                    }
                    if (special == 4)
                    {
                        gameObject.GetComponent<TimerControlThingie>().gameEnded = true;

                        //Store Score & Show Score
                        int highScore = PlayerPrefs.GetInt("step18HighScore");
                        // The stored high score changes only when the new score is strictly
                        // higher.
                        if (highScore < p1Score)
                        {
                            PlayerPrefs.SetInt("step18HighScore", p1Score);
                            resultBubbleImage.sprite = newHighScoreSprite;
                        }
                        else
                        {
                            resultBubbleImage.sprite = nohighScoreSprite;
                        }
                        bonusScoreText.text = p1Score.ToString();
                        resultBubble.SetActive(true);
                        Invoke("HideResultBubble", 3f);
                    }
                    UnityEngine.Debug.Log("Whole game won");
                    gameManager.canTurn = false;
                    gameManager.LaunchFireworks();
                    backButton.interactable = false;
                    boosterButton.interactable = false;
                    StopGameMusic();
                    gameManager.GameEnded(true, CalculateRating(), p1Score, turnsLeft, false);
                }

            }
            else
            {
                UnityEngine.Debug.Log("Iteration won");
                Initialize();
            }
        }
        else
        {
            UnityEngine.Debug.Log("Game lost");
            StopGameMusic();
            backButton.interactable = false;
            boosterButton.interactable = false;
            gameManager.GameEnded(success, 0, 0, 0, false);
        }
    }

    /// <summary>
    /// Second intro step, 5 seconds after the win: next bubble, booster sound and the booster
    /// button.
    /// </summary>
    void ContIntro()
    {
        introBubble2.SetActive(false);
        introBubble3.SetActive(true);
        gameManager.boosterSound.Play();
        gameManager.boosterButton.SetActive(true);
    }
    /// <summary>
    /// Third intro step at 10 seconds: last bubble and the treasure.
    /// </summary>
    void ContIntro2()
    {
        introBubble3.SetActive(false);
        introBubble4.SetActive(true);
        treasure.SetActive(true);
    }
    /// <summary>
    /// Closes the intro at 15 seconds by reporting the win.
    /// </summary>
    void ContIntroEnd()
    {
        StopGameMusic();
        gameManager.GameEnded(true, CalculateRating(), p1Score, turnsLeft, false);
    }
    /// <summary>
    /// After the delay, disables both Card components and deactivates the nearest Animator and
    /// Button objects at or above each card, taking the matched pair off the table.
    /// </summary>
    public IEnumerator DisableCards(GameObject firstCardGO, GameObject secondCardGO, float delayTime)
    {
        if (firstCardGO.gameObject != null && secondCardGO.gameObject != null)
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
    /// The null checks after the wait skip cards destroyed in the meantime, since destroyed Unity
    /// objects compare equal to null.
    /// </summary>
    IEnumerator TurnBack(GameObject firstCardGO, GameObject secondCardGO, float delayTime)
    {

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
    /// A pair matches when both cards carry the same itemName, which is the name of the prefab
    /// dealt onto them.
    /// </summary>
    bool Match()
    {
        if (firstCard.GetComponent<Card>().itemName == secondCard.GetComponent<Card>().itemName)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    bool OutOfCards()
    {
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
    /// In mode 4 a match scores 100 divided by the timer value, cut to a whole number, and the
    /// timer is zeroed: 2.5 gives 40. Every mode then adds 10 minus the misses since the last
    /// match, with at least 1: 3 misses add 7, 12 misses add 1.
    /// </summary>
    void AddScore()
    {
        if (special == 4)
        {
            float time = gameObject.GetComponent<TimerControlThingie>().TimeIs();
            int score = (int)(100 / time);
            if (hutiCounter < 10)
            {
                score += (10 - hutiCounter);
            }
            else
            {
                score++;
            }

            UnityEngine.Debug.Log("SCORE:" + score.ToString());
            p1Score = p1Score + score;
            gameObject.GetComponent<TimerControlThingie>().ZeroTime();
            hutiCounter = 0;

        }
        else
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
        }
        
        p1ScoreText.text = p1Score.ToString();
        // The card count drops here, so OutOfCards sees the pair that was just matched.
        cardLeftInGame = cardLeftInGame - 2;
    }

    /// <summary>
    /// Only stops the game music.
    /// </summary>
    public void ShowResultsWindow()
    {
        StopGameMusic();
    }
}

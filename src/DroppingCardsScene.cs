/*
 * Runs a memory pair-matching game on a grid of five card columns, played over one or more rounds.
 * Initialize reads each round's settings from PlayerPrefs, builds the cards from spot objects and
 * deals shuffled animal pairs onto them. Each tapped card reports through CardTurned, which pairs
 * the first and second taps. It scores a match, slides the cards above each matched card down a
 * row, and in turns mode spends a turn on a miss. EndGame runs as a delayed coroutine: it clears
 * the board and then either calls Initialize for the next round or reports the result to
 * GameManager. FixedUpdate drives the low-turns blinking and the booster offer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DroppingCardsScene : MonoBehaviour
{
    GameObject cardPrefab;

    Vector3 firstPosition;

    public int numberOfCards;
    public int numberOfAnimals;

    public GameObject game;

    public GameObject firstCard;
    public GameObject secondCard;

    GameObject[] animAnimals;
    GameObject[] addedAnimals;

    public GameObject[] cardItemSpots;

    /// <summary>
    /// Counts taps in the current pair attempt: 1 after the first card, 2 while the pair is judged,
    /// then back to 0.
    /// </summary>
    int cardsTurned;

    int p1Score;
    int p1Turns;

    public Text p1ScoreText;

    bool match;

    public GameManager gameManager;

    bool playing;

    public GameObject[] cardSpots1, cardSpots2, cardSpots3, cardSpots4, cardSpots5;
    public GameObject[] card20Spots1, card20Spots2, card20Spots3, card20Spots4, card20Spots5;

    GameObject[] column1Cards;
    GameObject[] column2Cards;
    GameObject[] column3Cards;
    GameObject[] column4Cards;
    GameObject[] column5Cards;

    GameObject[] column1Spots;
    GameObject[] column2Spots;
    GameObject[] column3Spots;
    GameObject[] column4Spots;
    GameObject[] column5Spots;

    public GameObject cardsParent;

    public GameObject[] instantiatedCards;

    int theme;

    int cardsInColumn1;
    int cardsInColumn2;
    int cardsInColumn3;
    int cardsInColumn4;
    int cardsInColumn5;

    public ParticleSystem C1, C2, C3, C4, C5;

    bool C1done, C2done, C3done, C4done, C5done;

    /// <summary>
    /// Set to numberOfCards when cards are built; AddScore removes 2 per match, so 20 cards reach 0
    /// after 10 matches and 50 after 25.
    /// </summary>
    int cardLeftInGame;

    /// <summary>
    /// Counts mismatched pairs since the last match; AddScore turns it into points and resets it.
    /// </summary>
    int hutiCounter;
    /// <summary>
    /// Stays -1 until the first Initialize sets it to 0; EndGame adds 1 after each won round, and
    /// it is the suffix of the per-round PlayerPrefs keys.
    /// </summary>
    int currentIteration = -1;
    /// <summary>
    /// Total number of rounds, loaded once from PlayerPrefs; the whole game is won when
    /// currentIteration reaches it.
    /// </summary>
    int iterations;

    public bool gameEnded;

    /// <summary>
    /// Selects the mode in Initialize: 0 is free play, 1 is timed and 2 is limited turns; the mode
    /// string mirrors it.
    /// </summary>
    int special;

    string mode;

    /// <summary>
    /// Carries over between rounds, because Initialize adds each round's allowance instead of
    /// assigning it.
    /// </summary>
    public int turnsLeft;

    public Text turnsLeftText;

    int restrictions;

    int speciality;

    public Image turnsTimeImage;

    public Sprite turnsSprite;
    public Sprite timeSprite;

    public Button backButton;
    public Button boosterButton;

    /// <summary>
    /// Time.time of the last blink toggle in FixedUpdate.
    /// </summary>
    float lastUpdate;

    /// <summary>
    /// Becomes true once the low-turns check has decided the booster button should flash along with
    /// the counter.
    /// </summary>
    bool blink;

    /// <summary>
    /// True while the ad-based booster bonus is offered through inactiveBoosterButton.
    /// </summary>
    bool offerBooster;

    public Sprite getBoosterImage;
    public Sprite inactiveBoosterImage;
    public GameObject inactiveBoosterButton;

    public GameSceneADs gameSceneAds;

    public Sprite boosterButtonUpImage;
    public Sprite boosterButtonDownImage;
    public Sprite boosterButtonErrorImage;

    public bool paused;

    public GameObject snow;

	/// <summary>
	/// Prepares one round; EndGame calls it again after each won round that is not the last, so it
	/// must keep the score, turns and timer running across rounds.
	/// </summary>
	public void Initialize()
    {
        // Read only while still 0, so later rounds keep the count loaded on the first call.
        if (iterations == 0)
        {
            iterations = PlayerPrefs.GetInt("iterations");
        }

        // Only the first call meets the -1 sentinel; later calls arrive with the value EndGame
        // advanced.
        if (currentIteration == -1)
        {
            currentIteration = 0;
        }

        // Per-round keys append the iteration index, so the second round reads "numberOfCards1";
        // "special" and "theme" have no suffix and hold for every round.
        numberOfCards = PlayerPrefs.GetInt("numberOfCards" + currentIteration);
        numberOfAnimals = PlayerPrefs.GetInt("numberOfAnimals" + currentIteration);
        restrictions = PlayerPrefs.GetInt("restrictions" + currentIteration);
        special = PlayerPrefs.GetInt("special");
        speciality = PlayerPrefs.GetInt("specialities" + currentIteration);
        theme = PlayerPrefs.GetInt("theme");

        // theme indexes gameManager.cardPrefabs, so it must fall within that array.
        cardPrefab = gameManager.cardPrefabs[theme].gameObject;

        if (theme == 1)
        {
            snow.SetActive(true);
        }

        if (special == 0)
        {
            GetComponent<CountdownTimer>().enabled = false;
            mode = "free";
            turnsTimeImage.gameObject.SetActive(false);
        }
        else if (special == 1) //TIME
        {
            // Only the first round starts the timer; later rounds pass this round's restrictions
            // to AddTime instead of restarting it.
            if (currentIteration == 0)
            {
                GetComponent<CountdownTimer>().startTimer(restrictions);
                mode = "time";
                turnsTimeImage.sprite = timeSprite;
            }
            else
            {
                float temp = restrictions;
                Debug.Log(temp.ToString());
                GetComponent<CountdownTimer>().AddTime(temp);
            }
        }
        else if (special == 2) //TURNS
        {
            GetComponent<CountdownTimer>().enabled = false;
            // Adding instead of assigning keeps unspent turns: 4 left plus a restriction of 15
            // gives 19.
            turnsLeft += restrictions;
            turnsLeftText.text = turnsLeft.ToString();
            turnsTimeImage.sprite = turnsSprite;
            mode = "turns";
        }

        // Each count is five columns: 5 x 10 = 50 and 5 x 4 = 20. These arrays must match the spot
        // arrays that InstantiateColumn fills from; any other card count allocates nothing here.
        if (numberOfCards == 50)
        {
            column1Cards = new GameObject[10];
            column2Cards = new GameObject[10];
            column3Cards = new GameObject[10];
            column4Cards = new GameObject[10];
            column5Cards = new GameObject[10];
        }
        else if (numberOfCards == 20)
        {
            column1Cards = new GameObject[4];
            column2Cards = new GameObject[4];
            column3Cards = new GameObject[4];
            column4Cards = new GameObject[4];
            column5Cards = new GameObject[4];
        }

        cardsInColumn1 = 0;
        cardsInColumn3 = 0;
        cardsInColumn3 = 0;
        cardsInColumn4 = 0;
        cardsInColumn5 = 0;

        C1done = false;
        C2done = false;
        C3done = false;
        C4done = false;
        C5done = false;

        // The score resets only on the first round, so p1Score adds up over all rounds.
        if (currentIteration == 0)
        {
            p1Score = 0;
            PlayerPrefs.SetString("levelName", "");
        }

        // Taken from the GameManager on this same GameObject, not from the gameManager field.
        animAnimals = GetComponent<GameManager>().animAnimals;

        // Cards must exist before Play deals animals onto instantiatedCards. Turning is opened
        // last, once the board is dealt.
        InstantiateCards();
        Play();
        gameManager.canTurn = true;
        gameEnded = false;
    }

    /// <summary>
    /// In turns mode, once fewer than 3 turns remain, the counter turns red and blinks. The booster
    /// controls may flash with it. When turns climb back, the normal look returns.
    /// </summary>
    private void FixedUpdate()
    {
        if (mode == "turns" && turnsLeft < 3 && !gameEnded)
        {
            turnsLeftText.color = Color.red;

            // Toggles every 0.5 seconds, so the counter is hidden and shown once per second, and
            // timeOutSOund plays on each toggle.
            if (Time.time - lastUpdate >= 0.5f)
            {
                if (turnsLeftText.gameObject.activeSelf)
                {
                    turnsLeftText.gameObject.SetActive(false);
                    // The booster sprites flip in step with the counter only after blink has been
                    // set by the check below.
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

                gameManager.timeOutSOund.Play();

                lastUpdate = Time.time;
            }

            // While blink is false this runs every FixedUpdate. Three outcomes are possible. With
            // no boosters, the "boosterBonusUsed" flag at 0, an ad ready and a verified
            // connection, the ad bonus is offered. With boosters owned and the same ad and
            // connection checks passing, only the flashing starts. With no verified connection,
            // the error sprite shows.
            if (!blink)
            {
                if (gameManager.playerBoosters == 0 && PlayerPrefs.GetInt("boosterBonusUsed") == 0 && gameSceneAds.IsAdReady() && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
                {
                    inactiveBoosterButton.GetComponent<Button>().enabled = true; //offer booster bonus time
                    offerBooster = true;
                    blink = true;
                }
                else if(gameManager.playerBoosters > 0 && gameSceneAds.IsAdReady() && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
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
    /// Handles the offered ad bonus. It pauses the game, withdraws the offer and records
    /// "boosterBonusUsed" as 1 so FixedUpdate stops offering it. In time mode it also clears
    /// CountdownTimer's own offer, then opens the ad.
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
                        GetComponent<CountdownTimer>().offerBooster = false;
                    }
                    offerBooster = false;

                    gameSceneAds.OpenAD();
                }

                else
                {
                    // Without a verified connection only the error sprite is shown; the offer
                    // stays open.
                    inactiveBoosterButton.GetComponent<Image>().sprite = boosterButtonErrorImage;
                }
        }
    }

    /// <summary>
    /// Clones one card per spot, copying the spot's position, rotation, scale, column and row.
    /// columnCards fills from 0 and instantiatedCards from counter. The returned next free index
    /// lets the columns be laid end to end: with 20 cards, column 1 takes 0-3, column 2 takes 4-7
    /// and so on. columnCards must be at least as long as columnSpots.
    /// </summary>
    int InstantiateColumn(GameObject[] columnSpots, int counter, GameObject[] columnCards)
    {
        int x = 0;
        foreach (GameObject cardSpot in columnSpots)
        {
            GameObject cardClone = Instantiate(cardPrefab, cardSpot.transform.position, cardSpot.transform.rotation);
            cardClone.transform.SetParent(cardsParent.transform);
            cardClone.transform.localScale = cardSpot.transform.localScale;
            // Gives each card a reference to this object so a tapped card can report back here.
            cardClone.GetComponentInChildren<Card>().sceneManager = gameObject;
            cardClone.GetComponent<CardPosition>().column = cardSpot.GetComponent<CardSpot>().column;
            cardClone.GetComponent<CardPosition>().row = cardSpot.GetComponent<CardSpot>().row;
            columnCards[x] = cardClone;
            instantiatedCards[counter] = cardClone;
            cardsInColumn1++;
            counter++;
            x++;
        }

        return counter;
    }

    /// <summary>
    /// Builds every card for the round, column 1 through 5, so instantiatedCards is ordered by
    /// column. Each column's spot array is then kept so DropCards can find the slot one row lower.
    /// </summary>
    void InstantiateCards()
    {
        instantiatedCards = new GameObject[numberOfCards];
        int counter = 0;

        cardLeftInGame = numberOfCards;

        if (numberOfCards == 50)
        {
            counter = InstantiateColumn(cardSpots1, counter, column1Cards);

            counter = InstantiateColumn(cardSpots2, counter, column2Cards);

            counter = InstantiateColumn(cardSpots3, counter, column3Cards);

            counter = InstantiateColumn(cardSpots4, counter, column4Cards);

            counter = InstantiateColumn(cardSpots5, counter, column5Cards);

            column1Spots = new GameObject[cardSpots1.Length];
            column1Spots = cardSpots1;

            column2Spots = new GameObject[cardSpots2.Length];
            column2Spots = cardSpots2;

            column3Spots = new GameObject[cardSpots3.Length];
            column3Spots = cardSpots3;

            column4Spots = new GameObject[cardSpots4.Length];
            column4Spots = cardSpots4;

            column5Spots = new GameObject[cardSpots5.Length];
            column5Spots = cardSpots5;
        }
        else if (numberOfCards == 20)
        {
            counter = InstantiateColumn(card20Spots1, counter, column1Cards);

            counter = InstantiateColumn(card20Spots2, counter, column2Cards);

            counter = InstantiateColumn(card20Spots3, counter, column3Cards);

            counter = InstantiateColumn(card20Spots4, counter, column4Cards);

            counter = InstantiateColumn(card20Spots5, counter, column5Cards);

            column1Spots = new GameObject[card20Spots1.Length];
            column1Spots = card20Spots1;

            column2Spots = new GameObject[card20Spots2.Length];
            column2Spots = card20Spots2;

            column3Spots = new GameObject[card20Spots3.Length];
            column3Spots = card20Spots3;

            column4Spots = new GameObject[card20Spots4.Length];
            column4Spots = card20Spots4;

            column5Spots = new GameObject[card20Spots5.Length];
            column5Spots = card20Spots5;
        }
    }


    /// <summary>
    /// Deals the round: it shuffles animAnimals in place (Fisher-Yates), then draws numberOfAnimals
    /// distinct indices by retrying random picks until an unused one comes up. numberOfAnimals must
    /// not exceed animAnimals.Length, or the loop never finds enough distinct picks.
    /// </summary>
    public void ShuffleAndAddAnimalsWithNumber()
    {
        for (int i = 0; i < animAnimals.Length; i++)
        {
            GameObject temp = animAnimals[i];
            int random = Random.Range(i, animAnimals.Length);
            animAnimals[i] = animAnimals[random];
            animAnimals[random] = temp;
        }

        GameObject[] chosenAnimals = new GameObject[numberOfAnimals];

        List<int> alreadyChoosenAnimalsList = new List<int>();

        
            int y = 0;

        Debug.Log("Number of animals:" + numberOfAnimals.ToString());
        while (y< numberOfAnimals)
        {
            int randint = Random.Range(0, animAnimals.Length);

            
               if(!alreadyChoosenAnimalsList.Contains(randint))
                {
                    chosenAnimals[y] = animAnimals[randint];
                    alreadyChoosenAnimalsList.Add(randint);
                    Debug.Log("Index:" + randint.ToString());
                    y++;
                }
           
        }

        GameObject[] randomAnimalsArray = new GameObject[numberOfCards];


         int j = 0;

        // Pairs go to the chosen animals in turn. With 20 cards and 4 animals the 10 pairs fall to
        // animals 0,1,2,3,0,1,2,3,0,1, so the first two animals appear on 6 cards and the others
        // on 4.
        for (int k = 0; k < numberOfCards; k+=2)
        {
           
            randomAnimalsArray[k] = chosenAnimals[j];

            // Guards an odd card count, where the last slot receives a single card.
            if (k + 1 < numberOfCards)
            {
                randomAnimalsArray[k + 1] = chosenAnimals[j];
            }

            j++;

            if(j == chosenAnimals.Length)
            {
                j = 0;
            }
        }

        // A second Fisher-Yates shuffle scatters the pairs across the grid.
        for (int i = 0; i < randomAnimalsArray.Length; i++)
        {
            GameObject temp = randomAnimalsArray[i];
            int random = Random.Range(i, randomAnimalsArray.Length);
            randomAnimalsArray[i] = randomAnimalsArray[random];
            randomAnimalsArray[random] = temp;
        }

        int index = 0;

        addedAnimals = new GameObject[numberOfCards];

        // Position i of randomAnimalsArray goes onto instantiatedCards[i]. itemName takes the
        // prefab's name, which Match compares, so two cards match exactly when they were dealt the
        // same prefab.
        foreach (GameObject card in instantiatedCards)
        {
            GameObject imageSpot = card.gameObject.GetComponentInChildren<Card>().gameObject;

            GameObject animalClone = Instantiate(randomAnimalsArray[index], imageSpot.transform.position, imageSpot.transform.rotation);
            animalClone.transform.SetParent(imageSpot.transform);
            animalClone.transform.localScale = card.transform.localScale;

            card.GetComponentInChildren<Card>().itemName = randomAnimalsArray[index].name;
            addedAnimals[index] = animalClone;

            index++;
        }
    }

    /// <summary>
    /// Timed mode gets 10 more seconds and the timer's blinking stops. Turns mode gets 6 more
    /// turns, which lifts turnsLeft past 2 so FixedUpdate restores the normal look. Free play only
    /// logs an error.
    /// </summary>
    public void ActivateBooster()
    {
        gameManager.boosterSound.Play();
        if (special == 1)
        {
            GetComponent<CountdownTimer>().AddTime(10);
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
    /// Another dealing routine. Here every pair picks its animal independently at random, so an
    /// animal can cover several pairs and others none. Each clone is shrunk by 0.6 on x and y from
    /// the prefab's scale instead of taking the card's scale.
    /// </summary>
    public void ShuffleAndAddAnimals(int numberOfAnim)
    {
        for (int i = 0; i < animAnimals.Length; i++)
        {
            GameObject temp = animAnimals[i];
            int random = Random.Range(i, animAnimals.Length);
            animAnimals[i] = animAnimals[random];
            animAnimals[random] = temp;
        }

        GameObject[] chosenAnimalsArray = new GameObject[numberOfCards];

        int animalIndex = 0;

        for (int i = 0; i < numberOfCards; i += 2)
        {
            animalIndex = Random.Range(0, animAnimals.Length);
            chosenAnimalsArray[i] = animAnimals[animalIndex];

            if (i + 1 < numberOfCards)
            {
                chosenAnimalsArray[i + 1] = animAnimals[animalIndex];
            }
        }

        for (int j = 0; j < chosenAnimalsArray.Length; j++)
        {
            GameObject temp = chosenAnimalsArray[j];
            int random = Random.Range(j, chosenAnimalsArray.Length);
            chosenAnimalsArray[j] = chosenAnimalsArray[random];
            chosenAnimalsArray[random] = temp;
        }

        int index = 0;

        addedAnimals = new GameObject[numberOfCards];

        foreach (GameObject card in instantiatedCards)
        {
            GameObject imageSpot = card.gameObject.GetComponentInChildren<Card>().gameObject;

            GameObject animalClone = Instantiate(chosenAnimalsArray[index], imageSpot.transform.position, imageSpot.transform.rotation);
            animalClone.transform.SetParent(imageSpot.transform);
            animalClone.transform.localScale -= new Vector3(0.6f, 0.6f, 0f);
            card.GetComponentInChildren<Card>().itemName = chosenAnimalsArray[index].name;
            addedAnimals[index] = animalClone;

            index++;
        }
    }



    /// <summary>
    /// Destroys the animal clones from the last deal; EndGame calls it right after destroying the
    /// cards.
    /// </summary>
    void RemovePreviousAnimals()
    {
        foreach (GameObject animal in addedAnimals)
        {
            Destroy(animal);
        }
    }


    /// <summary>
    /// For each card above the removed one, it finds the column spot one row lower and slides the
    /// card there, with 2 as Slide's second argument. It also lowers the card's stored row, so
    /// later DropCards calls see the new position.
    /// </summary>
    void Drop(GameObject[] spotsOfColumn, GameObject[] cardsAboveOfColumn)
    {
        foreach (GameObject card in cardsAboveOfColumn)
        {
            foreach (GameObject spot in spotsOfColumn)
            {
                if (spot.GetComponent<CardSpot>().row == card.GetComponent<CardPosition>().row - 1)
                {
                    card.GetComponent<CardPosition>().Slide(spot.gameObject.transform.position, 2);
                    card.GetComponent<CardPosition>().row = card.GetComponent<CardPosition>().row - 1;
                }
            }
        }
    }



    /// <summary>
    /// Counts the active cards in the column, then collects those whose row is above cardRow into
    /// an exactly sized array and lets Drop move them down one row. For example, cards at rows 5
    /// and 6 above a match at row 4 end at rows 4 and 5. Only columns 1 to 5 have spots; any other
    /// column moves nothing.
    /// </summary>
    void DropCards(int cardColumn, int cardRow)
    {
        int numberOfCardsInColumn = 0;
        int numberOfCardsAbove = 0;

        foreach (GameObject card in instantiatedCards)
        {
            if (card.activeSelf && card.GetComponent<CardPosition>().column == cardColumn)
            {
                numberOfCardsInColumn++;

                if (card.GetComponent<CardPosition>().row > cardRow)
                {
                    numberOfCardsAbove++;

                }
            }
        }

        if (numberOfCardsInColumn > 0)
        {
            GameObject[] cardsInColumn = new GameObject[numberOfCardsInColumn];

            GameObject[] cardsAboveOfColumn = new GameObject[numberOfCardsAbove];

            int cardListCounter = 0;
            int slideListCounter = 0;

            foreach (GameObject card in instantiatedCards)
            {
                if (card.activeSelf && card.GetComponent<CardPosition>().column == cardColumn)
                {
                    cardsInColumn[cardListCounter] = card;
                    cardListCounter++;

                    if (card.GetComponent<CardPosition>().row > cardRow)
                    {
                        cardsAboveOfColumn[slideListCounter] = card;
                        slideListCounter++;
                    }
                }
            }

            if (cardColumn == 1)
            {
                Drop(column1Spots, cardsAboveOfColumn);
            }
            else if (cardColumn == 2)
            {
                Drop(column2Spots, cardsAboveOfColumn);
            }
            else if (cardColumn == 3)
            {
                Drop(column3Spots, cardsAboveOfColumn);
            }
            else if (cardColumn == 4)
            {
                Drop(column4Spots, cardsAboveOfColumn);
            }
            else if (cardColumn == 5)
            {
                Drop(column5Spots, cardsAboveOfColumn);
            }
        }
    }

    /// <summary>
    /// Plays the click sound, then closes the application.
    /// </summary>
    public void Exit()
    {
        gameManager.buttonClickSound.Play();
 
            Application.Quit();
      
    }

    /// <summary>
    /// Opens the buttons, deals the animals and schedules the music one second later.
    /// StartGameMusic is invoked by name, so renaming it breaks this call.
    /// </summary>
    public void Play()
    {
        backButton.interactable = true;
        boosterButton.interactable = true;

        Invoke("StartGameMusic", 1f);
        ShuffleAndAddAnimalsWithNumber();
        playing = true;
    }

    public void StartGameMusic()
    {
        // Music starts only if it is not already playing and the "mapMusic" preference is 0.
        if (!gameManager.gameMusicFast.isPlaying && PlayerPrefs.GetInt("mapMusic") == 0)
        {
            gameManager.gameMusicFast.Play();
        }
    }

    public void StopGameMusic()
    {
        if (gameManager.gameMusicFast.isPlaying)
        {
            gameManager.gameMusicFast.Stop();
        }
    }

    void DestroyInstantiatedCards()
    {
        foreach (GameObject card in instantiatedCards)
        {
            Destroy(card);
        }
    }

    /// <summary>
    /// The rating handed to GameManager is the stored "difficulty" value.
    /// </summary>
    int CalculateRating()
    {
        return PlayerPrefs.GetInt("difficulty");
    }


    /// <summary>
    /// Waits delayTime first; CardTurned passes 2 seconds, which outlasts the 1-second DisableCards
    /// and TurnBack delays. Then it destroys the cards and animals before deciding between the next
    /// round, the final win or a loss.
    /// </summary>
    public IEnumerator EndGame(bool success, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        playing = false;

        DestroyInstantiatedCards();

        RemovePreviousAnimals();

        if (success)
        {
            // Advance first, then compare: with 3 iterations the game is won when the third
            // round's success brings currentIteration to 3.
            currentIteration++;

            if (iterations == currentIteration)
            {
                 if(special == 1)
                {
                    this.gameObject.GetComponent<CountdownTimer>().gameEnded = true;
                }

                gameManager.canTurn = false;
                Debug.Log("Whole game won");
                gameManager.LaunchFireworks();
                backButton.interactable = false;
                boosterButton.interactable = false;
                StopGameMusic();
                gameManager.GameEnded(success, CalculateRating(), p1Score, turnsLeft,false);
            }
            else
            {
                Debug.Log("Iteration won");
                // Builds the next round; score, unspent turns and the timer carry over.
                Initialize();
            }

        }
        else
        {
            Debug.Log("Game lost");
            backButton.interactable = false;
            boosterButton.interactable = false;
            StopGameMusic();
            // A loss reports zero for rating, score and turns.
            gameManager.GameEnded(success, 0, 0,0,false);
        }

    }

    /// <summary>
    /// Ends the game as lost when time runs out. gameEnded is set first so that CardTurned cannot
    /// start a second EndGame.
    /// </summary>
    public void TimeIsUp()
    {
        gameEnded = true;
        gameManager.canTurn = false;
        StartCoroutine(EndGame(false, 1f));
    }

    public void CardTurned(GameObject card)
    {
        // A repeated report from the already turned first card is ignored, so a double tap on one
        // card never counts as a pair.
        if (cardsTurned == 1 && firstCard == card)
        {
            return;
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
                // Blocks further taps while the pair is judged; turning is reopened below only if
                // the game has not ended.
                gameManager.canTurn = false;
                p1Turns++;
                secondCard = card;

                if (Match())
                {
                    firstCard.GetComponent<Card>().PlayParticles();
                    secondCard.GetComponent<Card>().PlayParticles();

                    Invoke("MatchSound", 0.5f);

                    // The matched cards are hidden after 1 second, but scoring and dropping happen
                    // at once.
                    StartCoroutine(DisableCards(firstCard, secondCard, 1f));

                    AddScore();
                    // Each matched card drops the cards above it in its own column. The second
                    // call reads its card's row after the first drop, so it sees any row change
                    // the first drop made.
                    DropCards(firstCard.GetComponentInParent<CardPosition>().column, firstCard.GetComponentInParent<CardPosition>().row);
                    DropCards(secondCard.GetComponentInParent<CardPosition>().column, secondCard.GetComponentInParent<CardPosition>().row);

                    // AddScore has already taken 2 from cardLeftInGame, so it must run before this
                    // check.
                    if (OutOfCards())
                    {
                        if(!gameEnded)
                        {
                            if(mode == "time")
                            {
                                GetComponent<CountdownTimer>().stop = true;
                            }

                            gameEnded = true;
                            gameManager.canTurn = false;
                            backButton.interactable = false;
                            boosterButton.interactable = false;
                            StartCoroutine(EndGame(true, 2f));
                        }
                    }
                    else
                    {
                        // A match never spends a turn, but the round still ends here if turnsLeft
                        // has already reached 0.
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
                            gameManager.canTurn = true;
                        }
                    }
                }
                else
                {
                    // Each miss lowers the points the next match will earn.
                    hutiCounter++;

                    if(mode == "turns")
                    {
                        turnsLeft -= 1;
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
                        // The mismatched pair flips back after 1 second, while turning reopens
                        // straight away.
                        StartCoroutine(TurnBack(firstCard, secondCard, 1f));
                        Invoke("NoMatchSound", 0.5f);

                        if (!gameEnded)
                        {
                            gameManager.canTurn = true;
                        }
                    }
                }

                // Clears the pair state so the next tap starts a new attempt.
                firstCard = null;
                secondCard = null;
                cardsTurned = 0;
            }
            else
            {
                // Reached only if cardsTurned climbs past 2 without being reset.
                Debug.LogError("ERROR: More than 2 cards turned!");
            }
        }
    }

    void MatchSound()
    {
        gameManager.matchSound.Play();
    }

    /// <summary>
    /// After the delay, turns off both cards' Card components and hides the Animator and Button
    /// objects above them, removing the pair from view and from input.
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
    /// The null checks cover cards destroyed before the delay ends, such as by EndGame.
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
    /// Compares the itemName strings set when the animals were dealt.
    /// </summary>
    bool Match()
    {
        if (firstCard.GetComponent<Card>().itemName == secondCard.GetComponent<Card>().itemName)
        {
            return true;
        }

        return false;
    }

    bool OutOfCards()
    {
        if (cardLeftInGame == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Puts every card face down and makes it tappable again, then clears the pair state so no
    /// half-finished attempt remains.
    /// </summary>
    void ReActivateCards()
    {
        gameManager.canTurn = true;

        foreach (GameObject card in instantiatedCards)
        {
            card.GetComponentInChildren<Card>().enabled = true;
            card.GetComponentInChildren<Card>().Back();
            card.GetComponentInChildren<Card>().button.enabled = true;
            card.GetComponentInChildren<Card>().anim.gameObject.transform.rotation = new Quaternion(0, 0, 0, 0);
        }

        firstCard = null;
        secondCard = null;
        cardsTurned = 0;
    }

     

    /// <summary>
    /// Each match earns 10 minus the misses since the last match, at least 1: 0 misses gives 10, 3
    /// gives 7 and 12 gives 1. It also counts the pair off cardLeftInGame for OutOfCards.
    /// </summary>
    void AddScore()
    {
        if (hutiCounter < 10)
        {
            p1Score += 10 - hutiCounter;
        }
        else
        {
            p1Score += 1;
        }

        hutiCounter = 0;

        p1ScoreText.text = p1Score.ToString();

        cardLeftInGame -= 2;
    }
    


    void AddResults()
    {
    }


    void NoMatchSound()
    {
        gameManager.noMatchSound.Play();
    }
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sliding level. The cards are laid out in five columns as in DroppingCardsScene. Special 0,
/// 1 and 2 are the free, time and turns modes; in special 3 the cards creep toward the end line
/// on a repeating tick, and a card that reaches the line loses the level.
/// </summary>
public class SlidingCardScene : MonoBehaviour
{
    GameObject cardPrefab;

    int numberOfCards;
    int numberOfAnimals;

    GameObject firstCard;
    GameObject secondCard;

    GameObject[] animAnimals;
    GameObject[] addedAnimals;

    int cardsTurned;

    int p1Score;

    public Text p1ScoreText;

    public GameManager gameManager;

    public GameObject[] cardSpots1, cardSpots2, cardSpots3, cardSpots4, cardSpots5;
    public GameObject[] card20Spots1, card20Spots2, card20Spots3, card20Spots4, card20Spots5;

    public GameObject cardsParent;

    GameObject[] instantiatedCards;

    /// <summary>
    /// The spot each card was laid on, at the same index as instantiatedCards. The booster slides
    /// the cards back to them.
    /// </summary>
    GameObject[] cardSpots;

    /// <summary>
    /// The cards slide down toward this object's height.
    /// </summary>
    public GameObject endLine;

    int cardLeftInGame;

    int hutiCounter;
    int currentIteration = -1;
    int iterations;

    public bool gameEnded;

    int special;

    string mode;

    int turnsLeft;

    public Text turnsLeftText;

    int restrictions;

    int theme;

    public Image turnsTimeImage;

    public Sprite turnsSprite;
    public Sprite timeSprite;

    public Button backButton;
    public Button boosterButton;

    bool offerBooster;

    public Sprite inactiveBoosterImage;
    public GameObject inactiveBoosterButton;

    public GameSceneADs gameSceneAds;

    public bool paused;

    /// <summary>
    /// Set while the game is paused for an ad; the slide then waits.
    /// </summary>
    public bool stopSlide;

    /// <summary>
    /// Distance a card slides per 0.01 s tick, so 0.02 units a second.
    /// </summary>
    float slideStep = 0.0002f;

    /// <summary>
    /// The ad booster is offered once a card comes this close to the end line.
    /// </summary>
    float warningDistance = 0.25f;

    /// <summary>
    /// Sets up one round. EndGame calls it again for each later round, so the score, the time and
    /// the turns left carry over and are only reset or started in round 0.
    /// </summary>
    public void Initialize()
    {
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
        special = PlayerPrefs.GetInt("special");
        theme = PlayerPrefs.GetInt("theme");

        cardPrefab = gameManager.cardPrefabs[theme].gameObject;

        if (special == 1) //TIME
        {
            if (currentIteration == 0)
            {
                GetComponent<CountdownTimer>().startTimer(restrictions);
                mode = "time";
                turnsTimeImage.sprite = timeSprite;
            }
            else
            {
                GetComponent<CountdownTimer>().AddTime(restrictions);
            }
        }
        else if (special == 2) //TURNS
        {
            GetComponent<CountdownTimer>().enabled = false;
            turnsLeft += restrictions;
            turnsLeftText.text = turnsLeft.ToString();
            turnsTimeImage.sprite = turnsSprite;
            mode = "turns";
        }
        else
        {
            // Free mode and the slide show no counter.
            GetComponent<CountdownTimer>().enabled = false;
            turnsTimeImage.gameObject.SetActive(false);
            mode = special == 3 ? "slide" : "free";
        }

        if (currentIteration == 0)
        {
            p1Score = 0;
            PlayerPrefs.SetString("levelName", "");

            // The slide tick is started once; later rounds lay new cards on the spots.
            if (special == 3)
            {
                InvokeRepeating("SlideCards", 0.01f, 0.01f);
            }
        }

        animAnimals = GetComponent<GameManager>().animAnimals;

        InstantiateCards();
        ShuffleAndAddAnimalsWithNumber();
        backButton.interactable = true;
        boosterButton.interactable = true;
        gameManager.canTurn = true;
        gameEnded = false;
    }

    int InstantiateColumn(GameObject[] columnSpots, int counter)
    {
        foreach (GameObject cardSpot in columnSpots)
        {
            GameObject cardClone = Instantiate(cardPrefab, cardSpot.transform.position, cardSpot.transform.rotation);
            cardClone.transform.SetParent(cardsParent.transform);
            cardClone.transform.localScale = cardSpot.transform.localScale;
            cardClone.GetComponentInChildren<Card>().sceneManager = gameObject;
            cardClone.GetComponent<CardPosition>().column = cardSpot.GetComponent<CardSpot>().column;
            cardClone.GetComponent<CardPosition>().row = cardSpot.GetComponent<CardSpot>().row;
            instantiatedCards[counter] = cardClone;
            cardSpots[counter] = cardSpot;
            counter++;
        }

        return counter;
    }

    /// <summary>
    /// 50 cards use the ten-row columns and 20 the four-row ones; any other count builds no board.
    /// </summary>
    void InstantiateCards()
    {
        instantiatedCards = new GameObject[numberOfCards];
        cardSpots = new GameObject[numberOfCards];
        cardLeftInGame = numberOfCards;

        if (numberOfCards == 50)
        {
            InstantiateColumn(cardSpots5, InstantiateColumn(cardSpots4, InstantiateColumn(cardSpots3, InstantiateColumn(cardSpots2, InstantiateColumn(cardSpots1, 0)))));
        }
        else if (numberOfCards == 20)
        {
            InstantiateColumn(card20Spots5, InstantiateColumn(card20Spots4, InstantiateColumn(card20Spots3, InstantiateColumn(card20Spots2, InstantiateColumn(card20Spots1, 0)))));
        }
    }

    /// <summary>
    /// Picks numberOfAnimals distinct pictures, lays them out in pairs and shuffles the pairs over
    /// the cards.
    /// </summary>
    void ShuffleAndAddAnimalsWithNumber()
    {
        List<GameObject> chosenAnimals = new List<GameObject>();

        while (chosenAnimals.Count < numberOfAnimals)
        {
            GameObject animal = animAnimals[Random.Range(0, animAnimals.Length)];

            if (!chosenAnimals.Contains(animal))
            {
                chosenAnimals.Add(animal);
            }
        }

        GameObject[] randomAnimalsArray = new GameObject[numberOfCards];

        for (int k = 0; k < numberOfCards; k++)
        {
            randomAnimalsArray[k] = chosenAnimals[(k / 2) % chosenAnimals.Count];
        }

        for (int i = 0; i < randomAnimalsArray.Length; i++)
        {
            GameObject temp = randomAnimalsArray[i];
            int random = Random.Range(i, randomAnimalsArray.Length);
            randomAnimalsArray[i] = randomAnimalsArray[random];
            randomAnimalsArray[random] = temp;
        }

        addedAnimals = new GameObject[numberOfCards];

        for (int index = 0; index < numberOfCards; index++)
        {
            GameObject imageSpot = instantiatedCards[index].GetComponentInChildren<Card>().gameObject;
            GameObject animalClone = Instantiate(randomAnimalsArray[index], imageSpot.transform.position, imageSpot.transform.rotation);
            animalClone.transform.SetParent(imageSpot.transform);
            animalClone.transform.localScale = instantiatedCards[index].transform.localScale;
            // Matching compares these prefab names.
            instantiatedCards[index].GetComponentInChildren<Card>().itemName = randomAnimalsArray[index].name;
            addedAnimals[index] = animalClone;
        }
    }

    /// <summary>
    /// Runs every 0.01 s in special 3. Each card still on the board moves slideStep toward the end
    /// line, except while the booster slides it back to its spot.
    /// </summary>
    void SlideCards()
    {
        if (stopSlide || paused || gameEnded)
        {
            return;
        }

        foreach (GameObject card in instantiatedCards)
        {
            if (card.activeSelf && !card.GetComponent<CardPosition>().slideToGO)
            {
                Vector3 onLine = new Vector3(card.transform.position.x, endLine.transform.position.y, card.transform.position.z);
                card.transform.position = Vector3.MoveTowards(card.transform.position, onLine, slideStep);

                if (card.transform.position == onLine)
                {
                    Debug.Log("A card reached the line");
                    TimeIsUp();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Offers the ad booster once, in turns mode with fewer than 3 turns left or in special 3 with
    /// a card near the end line, when the player has no boosters, the bonus is unused, an ad is
    /// ready and the network is verified.
    /// </summary>
    void FixedUpdate()
    {
        if (gameEnded || offerBooster || !(mode == "turns" && turnsLeft < 3 || mode == "slide" && CardNearLine()))
        {
            return;
        }

        if (gameManager.playerBoosters == 0 && PlayerPrefs.GetInt("boosterBonusUsed") == 0 && gameSceneAds.IsAdReady() && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
        {
            inactiveBoosterButton.GetComponent<Button>().enabled = true;
            offerBooster = true;
        }
    }

    bool CardNearLine()
    {
        foreach (GameObject card in instantiatedCards)
        {
            if (card.activeSelf && card.transform.position.y - endLine.transform.position.y < warningDistance)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Handler for the ad booster button. The game is paused before the ad opens, and the bonus is
    /// spent even if the ad is not finished.
    /// </summary>
    public void GetBoosterButtonPushed()
    {
        if (!gameEnded && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
        {
            gameManager.PauseGame();
            inactiveBoosterButton.GetComponent<Image>().sprite = inactiveBoosterImage;
            inactiveBoosterButton.GetComponent<Button>().enabled = false;
            PlayerPrefs.SetInt("boosterBonusUsed", 1);
            gameSceneAds.OpenAD();
        }
    }

    /// <summary>
    /// +10 s in time mode, +6 turns in turns mode, and in special 3 every card slides back to its
    /// spot.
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
        else if (special == 3)
        {
            for (int i = 0; i < instantiatedCards.Length; i++)
            {
                instantiatedCards[i].GetComponent<CardPosition>().SlideToGO(cardSpots[i], 2);
            }
        }
        else
        {
            Debug.LogError("ERROR");
        }
    }

    public void Exit()
    {
        gameManager.buttonClickSound.Play();
        Application.Quit();
    }

    /// <summary>
    /// Time running out, or a card reaching the line, ends the level as lost after 1 s.
    /// </summary>
    public void TimeIsUp()
    {
        gameEnded = true;
        gameManager.canTurn = false;
        StartCoroutine(EndGame(false, 1f));
    }

    /// <summary>
    /// Clears the board, then starts the next round, reports the won level after the last one, or
    /// reports the loss.
    /// </summary>
    public IEnumerator EndGame(bool success, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        foreach (GameObject card in instantiatedCards)
        {
            Destroy(card);
        }

        foreach (GameObject animal in addedAnimals)
        {
            Destroy(animal);
        }

        backButton.interactable = false;
        boosterButton.interactable = false;

        if (!success)
        {
            Debug.Log("Game lost");
            gameManager.GameEnded(false, 0, 0, 0, false);
        }
        else if (iterations == ++currentIteration)
        {
            if (special == 1)
            {
                GetComponent<CountdownTimer>().gameEnded = true;
            }

            Debug.Log("Whole game won");
            gameManager.canTurn = false;
            gameManager.LaunchFireworks();
            gameManager.GameEnded(true, PlayerPrefs.GetInt("difficulty"), p1Score, turnsLeft, false);
        }
        else
        {
            Debug.Log("Iteration won");
            Initialize();
        }
    }

    /// <summary>
    /// The first card is stored; the second is judged against it by item name. A match scores and
    /// hides the pair, a miss costs a turn in turns mode and turns the pair back.
    /// </summary>
    public void CardTurned(GameObject card)
    {
        if (cardsTurned == 1 && firstCard == card)
        {
            return;
        }

        cardsTurned++;

        if (cardsTurned == 1)
        {
            firstCard = card;
            return;
        }

        gameManager.canTurn = false;
        secondCard = card;

        if (firstCard.GetComponent<Card>().itemName == secondCard.GetComponent<Card>().itemName)
        {
            firstCard.GetComponent<Card>().PlayParticles();
            secondCard.GetComponent<Card>().PlayParticles();
            gameManager.matchSound.Play();
            StartCoroutine(DisableCards(firstCard, secondCard, 1f));
            AddScore();

            if (cardLeftInGame == 0)
            {
                if (mode == "time")
                {
                    GetComponent<CountdownTimer>().stop = true;
                }

                gameEnded = true;
                StartCoroutine(EndGame(true, 2f));
            }
        }
        else
        {
            hutiCounter++;

            if (mode == "turns")
            {
                turnsLeft--;
                turnsLeftText.text = turnsLeft.ToString();
            }

            if (mode == "turns" && turnsLeft == 0)
            {
                gameEnded = true;
                StartCoroutine(EndGame(false, 2f));
            }
            else
            {
                StartCoroutine(TurnBack(firstCard, secondCard, 1f));
                gameManager.noMatchSound.Play();
            }
        }

        if (!gameEnded)
        {
            gameManager.canTurn = true;
        }

        firstCard = null;
        secondCard = null;
        cardsTurned = 0;
    }

    public IEnumerator DisableCards(GameObject firstCardGO, GameObject secondCardGO, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        firstCardGO.GetComponent<Card>().enabled = false;
        secondCardGO.GetComponent<Card>().enabled = false;

        firstCardGO.GetComponentInParent<Button>().gameObject.SetActive(false);
        secondCardGO.GetComponentInParent<Button>().gameObject.SetActive(false);
    }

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
    /// A match scores 10 minus the misses since the previous match, with a floor of 1.
    /// </summary>
    void AddScore()
    {
        p1Score += hutiCounter < 10 ? 10 - hutiCounter : 1;
        hutiCounter = 0;
        p1ScoreText.text = p1Score.ToString();
        cardLeftInGame -= 2;
    }
}

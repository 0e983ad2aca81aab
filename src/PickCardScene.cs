/*
 * Runs a find-the-animal card game in rounds. Init reads the round's card and animal counts from
 * PlayerPrefs and builds cards on preset spots. Play then deals animal pairs onto them, shows them
 * briefly, hides them and names one target animal. The first card turned after that decides the
 * round through CardTurned, which starts EndGame. A win advances currentIteration and calls Init
 * again until the stored round count is reached, while a wrong card or TimeIsUp ends the game as
 * lost; GameManager supplies prefabs, sounds, the animal set and final result handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PickCardScene : MonoBehaviour {

    GameObject cardPrefab;

    public int numberOfCards;
    public int numberOfAnimals;
    /// <summary>
    /// Stays -1 until the first Init sets it to 0; its value is appended to the PlayerPrefs keys,
    /// so round 0 reads numberOfCards0 and numberOfAnimals0.
    /// </summary>
    int currentIteration = -1;

    /// <summary>
    /// Compared with each moving card in DropCards and set to null by ReActivateCards.
    /// </summary>
    public GameObject firstCard;
    public GameObject secondCard;


    Vector3 firstPosition;

    /// <summary>
    /// Animal prefabs taken from GameManager in Init; both shuffle methods reorder this array by
    /// swapping its elements.
    /// </summary>
    GameObject[] animAnimals;
    /// <summary>
    /// Animal instances parented under the cards, kept so RemovePreviousAnimals can destroy them
    /// when a round ends.
    /// </summary>
    GameObject[] addedAnimals;

    int p1Score;
    int p1Turns;

    public Text p1ScoreText;

    bool match;
    public GameManager gameManager;
	
    /// <summary>
    /// One spot array per column of the 20-card layout; DropCards indexes them with a card's new
    /// row minus one, so index 0 is row 1.
    /// </summary>
    public GameObject[] cardSpots1;
    public GameObject[] cardSpots2;
    public GameObject[] cardSpots3;
    public GameObject[] cardSpots4;
    public GameObject[] cardSpots5;

    int theme;
    public GameObject[] cardSpots6;
    public GameObject[] cardSpots12; 

    public GameObject cardsParent;
    public GameObject[] instantiatedCards;
    /// <summary>
    /// Live card count per column; the 12- and 6-card layouts count every card in column 1.
    /// </summary>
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
    /// Gate for guessing: false from Init until FlipAllCardsBack, so CardTurned ignores turns while
    /// the cards are being shown.
    /// </summary>
    bool quessCard;
    string cardToBeFound;

    public Text animalNameToBeFound;
    public string animalName;
    /// <summary>
    /// Overwritten by the shuffle with the animal name on each card, in card order.
    /// </summary>
    public string[] animalNames;
    GameObject[] animalsByNumber;
    public Image animalImage;

    /// <summary>
    /// Total number of rounds, read from PlayerPrefs only while still zero, so it is loaded once
    /// and kept across rounds.
    /// </summary>
    int iterations;

    public Image turnsTimeImage;
    public Sprite turnsSprite;
    public Sprite timeSprite;

    public bool gameEnded;

    public Button backButton;
    public Button boosterButton;

    /// <summary>
    /// Resets per-round state and starts a round; EndGame calls it again after each won round, so
    /// the counts are re-read for the new currentIteration.
    /// </summary>
    public void Init()
    {
        quessCard = false;
        if(iterations == 0)
        {
            iterations = PlayerPrefs.GetInt("iterations");
        }
        if(currentIteration == -1)
        {
            currentIteration = 0;
        }

        // With currentIteration 2 this reads numberOfCards2 and numberOfAnimals2, letting each
        // round have its own size.
        numberOfCards = PlayerPrefs.GetInt("numberOfCards"+currentIteration);
        numberOfAnimals = PlayerPrefs.GetInt("numberOfAnimals"+currentIteration);
        theme = PlayerPrefs.GetInt("theme");

        // theme must be a valid index into gameManager.cardPrefabs.
        cardPrefab = gameManager.cardPrefabs[theme].gameObject;

        turnsTimeImage.gameObject.SetActive(false);

        cardsInColumn1 = 0;
        cardsInColumn2 = 0;
        cardsInColumn3 = 0;
        cardsInColumn4 = 0;
        cardsInColumn5 = 0;

        C1done = false;
        C2done = false;
        C3done = false;
        C4done = false;
        C5done = false;

        // Read from a GameManager component on this same object, not through the gameManager
        // field.
        animAnimals = gameObject.GetComponent<GameManager>().animAnimals;

        animalNameToBeFound.text = string.Empty;
        animalImage.sprite = null;

        // Cards must exist before Play, because the shuffle walks instantiatedCards to place the
        // animals.
        InstantiateCards();
        Play();
        gameManager.canTurn = true;
        // Only the first round clears levelName; with it empty, SceneLoader sends the player to
        // the story or map scene instead of reloading a level.
        if(currentIteration == 0)
        PlayerPrefs.SetString("levelName", string.Empty);
    }

    /// <summary>
    /// Clones the theme's card prefab onto every preset spot, copying the spot's position,
    /// rotation, scale, column and row, and setting each Card's sceneManager to this object. Only
    /// counts of 20, 12 and 6 have spot layouts.
    /// </summary>
    private void InstantiateCards()
    {
        instantiatedCards = new GameObject[numberOfCards];
        int i = 0;
        // Twenty cards fill cardSpots1 to cardSpots5 in order, so instantiatedCards lists all of
        // column 1 first.
        if (numberOfCards == 20)
        {
            foreach (GameObject c in cardSpots1)
            {
                GameObject temp = Instantiate(cardPrefab, c.transform.position, c.transform.rotation);
                temp.transform.SetParent(cardsParent.transform);
                temp.transform.localScale = c.transform.localScale;
                temp.GetComponentInChildren<Card>().sceneManager = this.gameObject;
                temp.GetComponent<CardPosition>().column = c.GetComponent<CardSpot>().column;
                temp.GetComponent<CardPosition>().row = c.GetComponent<CardSpot>().row;

                instantiatedCards[i] = temp;
                cardsInColumn1++;
                i++;
            }

            foreach (GameObject c in cardSpots2)
            {
                GameObject temp = Instantiate(cardPrefab, c.transform.position, c.transform.rotation);
                temp.transform.SetParent(cardsParent.transform);
                temp.transform.localScale = c.transform.localScale;
                temp.GetComponentInChildren<Card>().sceneManager = this.gameObject;
                temp.GetComponent<CardPosition>().column = c.GetComponent<CardSpot>().column;
                temp.GetComponent<CardPosition>().row = c.GetComponent<CardSpot>().row;
                instantiatedCards[i] = temp;
                cardsInColumn2++;
                i++;
            }

            foreach (GameObject c in cardSpots3)
            {
                GameObject temp = Instantiate(cardPrefab, c.transform.position, c.transform.rotation);
                temp.transform.SetParent(cardsParent.transform);
                temp.transform.localScale = c.transform.localScale;
                temp.GetComponentInChildren<Card>().sceneManager = this.gameObject;
                temp.GetComponent<CardPosition>().column = c.GetComponent<CardSpot>().column;
                temp.GetComponent<CardPosition>().row = c.GetComponent<CardSpot>().row;
                instantiatedCards[i] = temp;
                cardsInColumn3++;
                i++;
            }

            foreach (GameObject c in cardSpots4)
            {
                GameObject temp = Instantiate(cardPrefab, c.transform.position, c.transform.rotation);
                temp.transform.SetParent(cardsParent.transform);
                temp.transform.localScale = c.transform.localScale;
                temp.GetComponentInChildren<Card>().sceneManager = this.gameObject;
                temp.GetComponent<CardPosition>().column = c.GetComponent<CardSpot>().column;
                temp.GetComponent<CardPosition>().row = c.GetComponent<CardSpot>().row;
                instantiatedCards[i] = temp;
                cardsInColumn4++;
                i++;
            }

            foreach (GameObject c in cardSpots5)
            {
                GameObject temp = Instantiate(cardPrefab, c.transform.position, c.transform.rotation);
                temp.transform.SetParent(cardsParent.transform);
                temp.transform.localScale = c.transform.localScale;
                temp.GetComponentInChildren<Card>().sceneManager = this.gameObject;
                temp.GetComponent<CardPosition>().column = c.GetComponent<CardSpot>().column;
                temp.GetComponent<CardPosition>().row = c.GetComponent<CardSpot>().row;
                instantiatedCards[i] = temp;
                cardsInColumn5++;
                i++;
            }
        }
        else if (numberOfCards == 12)
        {
            foreach (GameObject c in cardSpots12)
            {
                GameObject temp = Instantiate(cardPrefab, c.transform.position, c.transform.rotation);
                temp.transform.SetParent(cardsParent.transform);
                temp.transform.localScale = c.transform.localScale;
                temp.GetComponentInChildren<Card>().sceneManager = this.gameObject;
                temp.GetComponent<CardPosition>().column = c.GetComponent<CardSpot>().column;
                temp.GetComponent<CardPosition>().row = c.GetComponent<CardSpot>().row;
                instantiatedCards[i] = temp;
                cardsInColumn1++;
                i++;
            }

        }
        else if (numberOfCards == 6)
        {
            foreach (GameObject c in cardSpots6)
            {
                GameObject temp = Instantiate(cardPrefab, c.transform.position, c.transform.rotation);
                temp.transform.SetParent(cardsParent.transform);
                temp.transform.localScale = c.transform.localScale;
                temp.GetComponentInChildren<Card>().sceneManager = this.gameObject;
                temp.GetComponent<CardPosition>().column = c.GetComponent<CardSpot>().column;
                temp.GetComponent<CardPosition>().row = c.GetComponent<CardSpot>().row;
                instantiatedCards[i] = temp;
                cardsInColumn1++;
                i++;
            }

        }
    }

    /// <summary>
    /// Ends the game as lost after one second.
    /// </summary>
    public void TimeIsUp()
    {
        StartCoroutine(EndGame(false, 1f));
    }

    /// <summary>
    /// Picks the target from the names on the board, weighted by card count: with 6 cards dealt A A
    /// B B A A, A is chosen with probability 4/6.
    /// </summary>
    void RandomAnimalToBeFound()
    {
        int i = UnityEngine.Random.Range(0, animalNames.Length);
        animalNameToBeFound.text = animalNames[i];
        animalName = animalNames[i];

        // Finds the sprite by prefab name; with several matches the last one wins, with none the
        // sprite stays null as Init left it.
        foreach (GameObject go in gameManager.animAnimals)
        {
            if (go.name == animalName)
            {
                animalImage.sprite = go.gameObject.GetComponent<SpriteRenderer>().sprite;
            }
        }
    }
    
    /// <summary>
    /// Picks numberOfAnimals distinct animals, deals each onto two cards in turn, shuffles the
    /// dealt list and instantiates the animals on the cards.
    /// </summary>
    public void ShuffleAndAddAnimalsWithNumber ()
    {
        // Fisher–Yates shuffle: integer Random.Range excludes its upper bound, so each slot swaps
        // with itself or a later slot.
        for (int i = 0; i < animAnimals.Length; i++)
        {
            GameObject temp = animAnimals[i];
            int randomIndex = UnityEngine.Random.Range(i, animAnimals.Length);
            animAnimals[i] = animAnimals[randomIndex];
            animAnimals[randomIndex] = temp;
        }

        animalsByNumber = new GameObject[numberOfAnimals];

        List<int> addedIndexes = new List<int>();
        int k = 0;
        Debug.Log("Number of animals:"+ numberOfAnimals);
        // Draws random indexes until numberOfAnimals distinct ones are found, so numberOfAnimals
        // must not exceed animAnimals.Length for this loop to finish.
        while (k < numberOfAnimals)
        {
            int animalIndex = UnityEngine.Random.Range(0, animAnimals.Length);
            
            if (!addedIndexes.Contains(animalIndex))
            {
                animalsByNumber[k] = animAnimals[animalIndex];
                addedIndexes.Add(animalIndex);
                Debug.Log("Index:" + animalIndex);
                k++;
            }
        }
        GameObject[] animals = new GameObject[numberOfCards];

        int j = 0;
        int m = 0;
  
        // Deals in pairs and wraps m back to 0 when there are more pairs than animals: 6 cards
        // with animals A and B give A A B B A A.
        for (int i = 0; i < numberOfCards; i += 2)
        {
            animals[i] = animalsByNumber[m];

            // An odd card count gives the last card an animal with no partner.
            if (i + 1 < numberOfCards)
            {
                animals[i + 1] = animalsByNumber[m];
            }
            m++;
            if(m== animalsByNumber.Length)
            {
                m = 0;
            }
        }
        
        // Same shuffle as above, so the pairs land on random cards.
        for (int i=0;i< animals.Length;i++)
        {
            GameObject temp = animals[i];
            int randomIndex = UnityEngine.Random.Range(i, animals.Length);
            animals[i] = animals[randomIndex];
            animals[randomIndex] = temp;
        }

        j = 0;
        animalNames = new string[numberOfCards];
        addedAnimals = new GameObject[numberOfCards];
        // j follows instantiatedCards order, so card j gets animals[j]; itemName takes the
        // prefab's name because a Unity clone's name gains a "(Clone)" suffix.
        foreach (GameObject go in instantiatedCards)
        {
            GameObject c = go.gameObject.GetComponentInChildren<Card>().gameObject;
            GameObject temp = Instantiate(animals[j], c.transform.position, c.transform.rotation);
            temp.transform.SetParent(c.transform);
            // Scale is copied from the card root, not from the child the animal is parented to.
            temp.transform.localScale = go.transform.localScale;
            go.GetComponentInChildren<Card>().itemName = animals[j].name;
            animalNames[j] = animals[j].name;
            addedAnimals[j] = temp;
            j++;
        }
    }

    public void ActivateBooster()
    {
    }

    /// <summary>
    /// Variant dealing: each pair draws any animal at random, so one animal may fill several pairs
    /// and others none.
    /// </summary>
    public void ShuffleAndAddAnimals(int numberOfAnim)
    {
        for (int i = 0; i < animAnimals.Length; i++)
        {
            GameObject temp = animAnimals[i];
            int randomIndex = UnityEngine.Random.Range(i, animAnimals.Length);
            animAnimals[i] = animAnimals[randomIndex];
            animAnimals[randomIndex] = temp;
        }
        GameObject[] animals = new GameObject[numberOfCards];

        int j = 0;
        int rand = 0;
        for (int i = 0; i < numberOfCards; i += 2)
        {
            rand = UnityEngine.Random.Range(0, animAnimals.Length);
            animals[i] = animAnimals[rand];

            if (i + 1 < numberOfCards)
            {
                animals[i + 1] = animAnimals[rand];
            }
        }

        for (int i = 0; i < animals.Length; i++)
        {
            GameObject temp = animals[i];
            int randomIndex = UnityEngine.Random.Range(i, animals.Length);
            animals[i] = animals[randomIndex];
            animals[randomIndex] = temp;
        }


        addedAnimals = new GameObject[numberOfCards];
        animalNames = new string[numberOfCards];
        j = 0;
        foreach (GameObject go in instantiatedCards)
        {
            GameObject c = go.gameObject.GetComponentInChildren<Card>().gameObject;
            GameObject temp = Instantiate(animals[j], c.transform.position, c.transform.rotation);
            temp.transform.SetParent(c.transform);
            // Subtracts 0.85 from the x and y scale and leaves z, so a scale of 1 becomes 0.15.
            temp.transform.localScale -= new Vector3(0.85f, 0.85f, 0.0f);
            go.GetComponentInChildren<Card>().itemName = animals[j].name;
            animalNames[j] = animals[j].name;
            addedAnimals[j] = temp;
            j++;
        }
    }

    /// <summary>
    /// EndGame calls this after destroying the cards, so the next round's shuffle starts with an
    /// empty board.
    /// </summary>
    private void RemovePreviousAnimals()
    {
        foreach (GameObject go in addedAnimals)
        {
            Destroy(go);
        }
    }

    /// <summary>
    /// After two cards leave the board, lowers their columns' counters and slides each card above a
    /// removed card down into the freed spots.
    /// </summary>
    private void DropCards(int firstCardColumn, int firstCardRow, int secondCardColumn, int secondCardRow)
    {
        if(firstCardColumn == 1)
        {
            cardsInColumn1--;
        }
        if (firstCardColumn == 2)
        {
            cardsInColumn2--;
        }
        if (firstCardColumn == 3)
        {
            cardsInColumn3--;
        }
        if (firstCardColumn == 4)
        {
            cardsInColumn4--;
        }
        if (firstCardColumn == 5)
        {
            cardsInColumn5--;
        }

        if (secondCardColumn == 1)
        {
            cardsInColumn1--;
        }
        if (secondCardColumn == 2)
        {
            cardsInColumn2--;
        }
        if (secondCardColumn == 3)
        {
            cardsInColumn3--;
        }
        if (secondCardColumn == 4)
        {
            cardsInColumn4--;
        }
        if (secondCardColumn == 5)
        {
            cardsInColumn5--;
        }

        // When both removed cards share a column, marks which one has the higher row: 1 for the
        // first, 2 for the second, 0 otherwise.
        int whichCard = 0;
        
        if(firstCardColumn == secondCardColumn && firstCardRow > secondCardRow)
        {
            whichCard = 1;
        }
        else if (firstCardColumn == secondCardColumn && secondCardRow > firstCardRow)
        {
            whichCard = 2;
        }


        foreach (GameObject go in instantiatedCards)
        {
            // Same-column case: a card above both gaps drops two rows, and a card between them
            // drops one.
            if (go.GetComponent<CardPosition>().column == firstCardColumn && firstCardColumn == secondCardColumn)
            {
                if (go.GetComponent<CardPosition>().row > firstCardRow || go.GetComponent<CardPosition>().row > secondCardRow)
                {
                    Vector3 spot = new Vector3(0.0f, 0.0f, 0.0f);

                    int plus = 0;
                    int minus = 0;
                    if (go == secondCard && whichCard == 2)
                    {
                        plus = 3;
                        minus = 2;
                    }
                    else if (go == firstCard && whichCard == 1)
                    {
                        plus = 3;
                        minus = 2;
                    }
                    else if (go.GetComponent<CardPosition>().row > secondCardRow && whichCard == 2)
                    {
                        plus = 3;
                        minus = 2;
                    }
                    else if (go.GetComponent<CardPosition>().row > firstCardRow && whichCard == 1)
                    {
                        plus = 3;
                        minus = 2;
                    }
                    else if (go.GetComponent<CardPosition>().row > firstCardRow && whichCard == 2)
                    {
                        plus = 2;
                        minus = 1;
                    }
                    else if (go.GetComponent<CardPosition>().row > secondCardRow && whichCard == 1)
                    {
                        plus = 2;
                        minus = 1;
                    }

                    // Each assigned pair has plus equal to minus plus one, so the spot index is
                    // the new row minus one: a card at row 5 above both gaps moves to row 3 and
                    // spot index 2.
                    if (firstCardColumn == 1)
                    {
                        spot = cardSpots1[go.GetComponent<CardPosition>().row - plus].gameObject.transform.position;
                    }
                    else if (firstCardColumn == 2)
                    {
                        spot = cardSpots2[go.GetComponent<CardPosition>().row - plus].gameObject.transform.position;
                    }
                    else if (firstCardColumn == 3)
                    {
                        spot = cardSpots3[go.GetComponent<CardPosition>().row - plus].gameObject.transform.position;
                    }
                    else if (firstCardColumn == 4)
                    {
                        spot = cardSpots4[go.GetComponent<CardPosition>().row - plus].gameObject.transform.position;
                    }
                    else if (firstCardColumn == 5)
                    {
                        spot = cardSpots5[go.GetComponent<CardPosition>().row - plus].gameObject.transform.position;
                    }
                    go.GetComponent<CardPosition>().row = go.GetComponent<CardPosition>().row - minus;
                    go.GetComponent<CardPosition>().Slide(spot, 2.0f);

                    // continue stops the single-column checks below from moving the same card a
                    // second time.
                    continue;
                }
            }

            // A card above the first removed card in its column drops one row, or two when it is
            // the second card or sits above both gaps.
            if (go.GetComponent<CardPosition>().column == firstCardColumn && go.GetComponent<CardPosition>().row > firstCardRow)
            {
                Vector3 spot = new Vector3(0.0f, 0.0f, 0.0f);
                
                int plus = 0;
                int minus = 0;
                if (go == secondCard)
                {
                    plus = 3;
                    minus = 2;
                }
                else
                {
                    if (whichCard == 1)
                    {
                        plus = 3;
                        minus = 2;
                    }
                    else
                    {
                        plus = 2;
                        minus = 1;
                    }
                }

                if (firstCardColumn == 1)
                {
                    spot = cardSpots1[go.GetComponent<CardPosition>().row - plus].gameObject.transform.position;
                }
                else if(firstCardColumn == 2)
                {
                    spot = cardSpots2[go.GetComponent<CardPosition>().row - plus].gameObject.transform.position;
                }
                else if(firstCardColumn == 3)
                {
                    spot = cardSpots3[go.GetComponent<CardPosition>().row - plus].gameObject.transform.position;
                }
                else if(firstCardColumn == 4)
                {
                    spot = cardSpots4[go.GetComponent<CardPosition>().row - plus].gameObject.transform.position;
                }
                else if(firstCardColumn == 5)
                {
                    spot = cardSpots5[go.GetComponent<CardPosition>().row - plus].gameObject.transform.position;
                }

                go.GetComponent<CardPosition>().row = go.GetComponent<CardPosition>().row - minus;
                go.GetComponent<CardPosition>().Slide(spot, 2.0f);
                continue;
            }

            // Mirror of the block above for the second removed card's column.
            if (go.GetComponent<CardPosition>().column == secondCardColumn && go.GetComponent<CardPosition>().row > secondCardRow)
            {
                Vector3 spot = new Vector3(0.0f, 0.0f, 0.0f);

                int plus = 0;
                int minus = 0;
                if (go == firstCard)
                {
                    plus = 3;
                    minus = 2;
                }
                else
                {
                    if (whichCard == 2)
                    {
                        plus = 3;
                        minus = 2;
                    }
                    else
                    {
                        plus = 2;
                        minus = 1;
                    }
                }

                if (secondCardColumn == 1)
                {
                    spot = cardSpots1[go.GetComponent<CardPosition>().row - plus].gameObject.transform.position;
                }
                else if (secondCardColumn == 2)
                {
                    spot = cardSpots2[go.GetComponent<CardPosition>().row - plus].gameObject.transform.position;
                }
                else if (secondCardColumn == 3)
                {
                    spot = cardSpots3[go.GetComponent<CardPosition>().row - plus].gameObject.transform.position;
                }
                else if (secondCardColumn == 4)
                {
                    spot = cardSpots4[go.GetComponent<CardPosition>().row - plus].gameObject.transform.position;
                }
                else if (secondCardColumn == 5)
                {
                    spot = cardSpots5[go.GetComponent<CardPosition>().row - plus].gameObject.transform.position;
                }
                go.GetComponent<CardPosition>().row = go.GetComponent<CardPosition>().row - minus;
                go.GetComponent<CardPosition>().Slide(spot, 2.0f);
            }
        }
    }

    private void MatchSound()
    {
        gameManager.matchSound.Play();
    }

    public void Exit()
    {
        gameManager.buttonClickSound.Play();
        Application.Quit();
    }

    /// <summary>
    /// Timeline: music at 1 s, deal and disable buttons now, show every card at 2 s, hide them at 5
    /// s, name the target at 7 s.
    /// </summary>
    public void Play()
    {
        Invoke("StartGameMusic", 1.0f);
        ShuffleAndAddAnimalsWithNumber();
        DisableAllCards();
        Invoke("FlipAllCards", 2.0f);
        Invoke("FlipAllCardsBack", 5.0f);
        Invoke("RandomAnimalToBeFound", 7.0f);
    }

    void FlipAllCards()
    {
        foreach (GameObject go in instantiatedCards)
        {
            go.GetComponentInChildren<Card>().Turn();
        }
    }

    void DisableAllCards()
    {
        foreach (GameObject go in instantiatedCards)
        {
            go.GetComponentInChildren<Button>().enabled = false;
        }
    }

    void FlipAllCardsBack()
    {
        foreach (GameObject go in instantiatedCards)
        {
           go.GetComponentInChildren<Card>().Back();
        }

        // Guessing opens only once every card is face down again.
        quessCard = true;
    }

    public void StartGameMusic()
    {
        // Music starts only if it is not already playing and the mapMusic preference is 0, so
        // later rounds do not restart it.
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
    /// The rating is the stored difficulty setting, unchanged by how the game went.
    /// </summary>
    private int CalculateRating()
    {
        return PlayerPrefs.GetInt("difficulty");
    }

    /// <summary>
    /// Waits delayTime, clears the board, then either starts the next round, reports a full win, or
    /// reports a loss.
    /// </summary>
    public IEnumerator EndGame(bool success, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        DestroyInstantiatedCards();
        RemovePreviousAnimals();
        if (success)
        {
            currentIteration++;
            // With iterations 3, wins in rounds 0, 1 and 2 raise currentIteration to 3 and end the
            // game; earlier wins call Init for the next round.
            if(iterations == currentIteration)
            {
                gameEnded = true;
                Debug.Log("Whole game won");
                backButton.interactable = false;
                boosterButton.interactable = false;
                gameManager.LaunchFireworks();
                StopGameMusic();
                gameManager.GameEnded(success, CalculateRating(), p1Score, 0, false);
            }
            else
            {
                Debug.Log("Iteration won");
                Init();
            }
        }
        else
        {
            gameEnded = true;
            Debug.Log("Game lost");
            backButton.interactable = false;
            boosterButton.interactable = false;
            StopGameMusic();
            // A loss reports zero rating and score to GameManager.
            gameManager.GameEnded(success, 0, 0, 0, false);
        }
    }

    private void DestroyInstantiatedCards()
    {
        foreach (GameObject go in instantiatedCards) {
            Destroy(go);
        }
    }

    private void PlayParticles()
    {
        gameManager.matchSound.Play();
    }

    public void CardTurned(GameObject card)
    {
        if (quessCard)
        {
            // Disabling every button first allows only one guess per round.
            DisableAllCards();

            // itemName and animalName both hold prefab names, set in the shuffle and in
            // RandomAnimalToBeFound.
            if (card.GetComponentInChildren<Card>().itemName == animalName)
            {
                Invoke("PlayParticles", 1.0f);
                Debug.Log("MATCH");
                AddScore();
                StartCoroutine(EndGame(true, 2.0f));
            }
            else
            {
                Debug.Log("NO MATCH");
                backButton.interactable = false;
                boosterButton.interactable = false;
                StartCoroutine(EndGame(false, 2.0f));
            }
        }
    }

    /// <summary>
    /// Lets cards turn again: flips each back, re-enables its Card and button, and clears the
    /// selected pair.
    /// </summary>
    private void ReActivateCards()
    {
        gameManager.canTurn = true;
        foreach (GameObject go in instantiatedCards)
        {
            go.GetComponentInChildren<Card>().enabled = true;
            go.GetComponentInChildren<Card>().Back();
            go.GetComponentInChildren<Card>().button.enabled = true;
            go.GetComponentInChildren<Card>().anim.gameObject.transform.rotation = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
        }
        firstCard = null;
        secondCard = null;
    }

    void AddScore()
    {
        // Init never resets p1Score, so it adds 10 per won round across the whole game: three
        // rounds give 30.
        p1Score = p1Score + 10;
        p1ScoreText.text = p1Score.ToString();
    }

    void NoMatchSound()
    {
        gameManager.noMatchSound.Play();
    }
}

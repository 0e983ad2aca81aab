/*
 * Runs one card level by forwarding start, pause, resume, booster, card-turn and time-out calls to
 * a scene component on the same GameObject, picked by sceneNumber. Level settings pass between
 * scenes through PlayerPrefs: LoadLevel writes them and loads "LoadingScene", and Start reads them
 * back. Start then shows a mode note or an intro before the scene component is initialized.
 * GameEnded saves progress and either counts leftover time or turns into the score in a coroutine
 * or plays the fail sound, and BackToMap leaves through the loading scene. The canvas is also
 * scaled by exact screen resolution, and a fireworks effect is scheduled with Invoke.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using GUIAnimator;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{

	/// <summary>
	/// Selects the component that receives forwarded calls: 1 DroppingCardsScene, 2
	/// ShufflingCardsScene, 3 PickCardScene, 4 BasicScene, 5 SlidingCardScene, 6 MovingPackScene, 7
	/// ZMoving. Any value of 0 or below skips the booster, intro and note setup in Start.
	/// </summary>
	public int sceneNumber;
	public GameObject[] animAnimals;
	public GameObject exitPopUPGO;
	public AudioSource noMatchSound, matchSound, buttonClickSound, gameMusicSlow, gameMusicFast, gameMusicDuel, levelSuccessSound,
		levelFailSound, rayShootSound, gameThreatMusic, shotgunShootSound, monkeySound, catSound, dogBarkSound, magicSound, electicitySound, boosterSound, countingSound, laughSound, timeOutSOund;
	/// <summary>
	/// Loaded from the "playerBoosters" PlayerPrefs key in Start and written back each time
	/// BoosterActivated spends one, so the saved count and this field stay equal.
	/// </summary>
	public int playerBoosters;
	public Canvas gameCanvas;
	/// <summary>
	/// Cleared by PauseGame and set again by ContinueGame.
	/// </summary>
	public bool canTurn;
    private int[] allNumberOfCards, allNumberOfAnimals, allRestrictions, allSpecialities; 
	public int numberOfCards, numberOfAnimals;
	public int playerStep;
	private int iterations;
	private int currentIteration;
	private int stepsOpened;
	/// <summary>
	/// Level mode read from PlayerPrefs. 1 works with CountdownTimer and the time-limit note, 2
	/// with the turn-limit note, 3 with SlidingCardScene.stopSlide, and 4 with TimerControlThingie
	/// and the running-time note. Boosters can be spent only in modes 1 to 3.
	/// </summary>
	private int special;
    private int theme;
    private int intro;
	private int playerScore;

	public GameObject boosterButton, boosterButtonInActive;
	public Text p1ScoreText, turnsLeftText;
	public GameObject[] countingHighLights, cardPrefabs;
	public GameObject noteGO;
	public SpriteRenderer noteSprite;
	public Sprite timeLimitSprite, turnLimitSprite, runningTimeSprite;
	/// <summary>
	/// Written only for the 1280x720, 1024x768, 1200x768 and 1920x1080 resolutions. On any other
	/// resolution it keeps its Inspector value.
	/// </summary>
	public float scaleFactor;
	public ParticleSystem[] fireworks;
	/// <summary>
	/// There is one list per fireworks index from 0 to 9. Each list holds the extra delays, in
	/// seconds, at which that particle system plays again after its first launch.
	/// </summary>
	List<float> launchTimes0 = new List<float>();
	List<float> launchTimes1 = new List<float>();
	List<float> launchTimes2 = new List<float>();
	List<float> launchTimes3 = new List<float>();
	List<float> launchTimes4 = new List<float>();
	List<float> launchTimes5 = new List<float>();
	List<float> launchTimes6 = new List<float>();
	List<float> launchTimes7 = new List<float>();
	List<float> launchTimes8 = new List<float>();
	List<float> launchTimes9 = new List<float>();
	public Camera cam;
	public Text boosterAmountText;
	public Image turnsTimeImage;
	public Sprite turnsSprite, timeSprite;

	/// <summary>
	/// Only fireworks indices 0 to 9 get a turret call, so any further systems never play. Each
	/// index gets 1 to 4 repeat delays between 0 and 2 s, because integer Random.Range excludes its
	/// maximum of 5. For example, a first launch at 1.5 s with delays 0.4 and 1.8 gives plays at
	/// 1.5, 1.9 and 3.3 s. The repeat delays count from the turret call, not from LaunchFireworks.
	/// </summary>
	public void LaunchFireworks()
	{
		for (int i = 0; i < fireworks.Length; i++)
		{
			float firstLaunchScale = Random.Range(0f, 3f);

			int howMuch = Random.Range(1, 5);

			for (int j = 0; j < howMuch; j++)
			{
				if (i == 0)
				{
					launchTimes0.Add(Random.Range(0f, 2f));
				}
				else if (i == 1)
				{
					launchTimes1.Add(Random.Range(0f, 2f));
				}
				else if (i == 2)
				{
					launchTimes2.Add(Random.Range(0f, 2f));
				}
				else if (i == 3)
				{
					launchTimes3.Add(Random.Range(0f, 2f));
				}
				else if (i == 4)
				{
					launchTimes4.Add(Random.Range(0f, 2f));
				}
				else if (i == 5)
				{
					launchTimes5.Add(Random.Range(0f, 2f));
				}
				else if (i == 6)
				{
					launchTimes6.Add(Random.Range(0f, 2f));
				}
				else if (i == 7)
				{
					launchTimes7.Add(Random.Range(0f, 2f));
				}
				else if (i == 8)
				{
					launchTimes8.Add(Random.Range(0f, 2f));
				}
				else if (i == 9)
				{
					launchTimes9.Add(Random.Range(0f, 2f));
				}
			}
			if (i == 0)
			{
				// Invoke finds methods by their string name, so renaming any FireworkTurret or
				// LaunchFirework method silently stops it from being called.
				Invoke("FireworkTurret0", firstLaunchScale);
			}
			else if (i == 1)
			{
				Invoke("FireworkTurret1", firstLaunchScale);
			}
			else if (i == 2)
			{
				Invoke("FireworkTurret2", firstLaunchScale);
			}
			else if (i == 3)
			{
				Invoke("FireworkTurret3", firstLaunchScale);
			}
			else if (i == 4)
			{
				Invoke("FireworkTurret4", firstLaunchScale);
			}
			else if (i == 5)
			{
				Invoke("FireworkTurret5", firstLaunchScale);
			}
			else if (i == 6)
			{
				Invoke("FireworkTurret6", firstLaunchScale);
			}
			else if (i == 7)
			{
				Invoke("FireworkTurret7", firstLaunchScale);
			}
			else if (i == 8)
			{
				Invoke("FireworkTurret8", firstLaunchScale);
			}
			else if (i == 9)
			{
				Invoke("FireworkTurret9", firstLaunchScale);
			}
		}
	}

	/// <summary>
	/// Plays system 0 once, then schedules one replay for each stored delay. Turrets 1 to 9 below
	/// do the same with their own list and index.
	/// </summary>
	void FireworkTurret0()
	{
		fireworks[0].Play();
		for (int i = 0; i < launchTimes0.Count; i++)
		{
			Invoke("LaunchFirework0", launchTimes0[i]);
		}
	}

	void LaunchFirework0()
	{
		fireworks[0].Play();
	}

	void FireworkTurret1()
	{
		fireworks[1].Play();
		for (int i = 0; i < launchTimes1.Count; i++)
		{
			Invoke("LaunchFirework1", launchTimes1[i]);
		}
	}

	void LaunchFirework1()
	{
		fireworks[1].Play();
	}

	void FireworkTurret2()
	{
		fireworks[2].Play();
		for (int i = 0; i < launchTimes2.Count; i++)
		{
			Invoke("LaunchFirework2", launchTimes2[i]);
		}
	}

	void LaunchFirework2()
	{
		fireworks[2].Play();
	}

	void FireworkTurret3()
	{
		fireworks[3].Play();
		for (int i = 0; i < launchTimes3.Count; i++)
		{
			Invoke("LaunchFirework3", launchTimes3[i]);
		}
	}

	void LaunchFirework3()
	{
		fireworks[3].Play();
	}

	void FireworkTurret4()
	{
		fireworks[4].Play();
		for (int i = 0; i < launchTimes4.Count; i++)
		{
			Invoke("LaunchFirework4", launchTimes4[i]);
		}
	}

	void LaunchFirework4()
	{
		fireworks[4].Play();
	}

	void FireworkTurret5()
	{
		fireworks[5].Play();
		for (int i = 0; i < launchTimes5.Count; i++)
		{
			Invoke("LaunchFirework5", launchTimes5[i]);
		}
	}

	void LaunchFirework5()
	{
		fireworks[5].Play();
	}

	void FireworkTurret6()
	{
		fireworks[6].Play();
		for (int i = 0; i < launchTimes6.Count; i++)
		{
			Invoke("LaunchFirework6", launchTimes6[i]);
		}
	}

	void LaunchFirework6()
	{
		fireworks[6].Play();
	}

	void FireworkTurret7()
	{
		fireworks[7].Play();
		for (int i = 0; i < launchTimes7.Count; i++)
		{
			Invoke("LaunchFirework7", launchTimes7[i]);
		}
	}

	void LaunchFirework7()
	{
		fireworks[7].Play();
	}

	void FireworkTurret8()
	{
		fireworks[8].Play();
		for (int i = 0; i < launchTimes8.Count; i++)
		{
			Invoke("LaunchFirework8", launchTimes8[i]);
		}
	}

	void LaunchFirework8()
	{
		fireworks[8].Play();
	}

	void FireworkTurret9()
	{
		fireworks[9].Play();
		for (int i = 0; i < launchTimes9.Count; i++)
		{
			Invoke("LaunchFirework9", launchTimes9[i]);
		}
	}

	void LaunchFirework9()
	{
		fireworks[9].Play();
	}

	/// <summary>
	/// Spends one booster only when at least one is left and the mode is 1, 2 or 3. It updates the
	/// label, PlayerPrefs and analytics, then triggers ActivateBooster on the active scene
	/// component.
	/// </summary>
	public void BoosterActivated()
	{
		if (playerBoosters > 0)
		{
			if (special == 1 || special == 2 || special == 3)
			{
				playerBoosters--;
				boosterAmountText.text = playerBoosters.ToString();
				PlayerPrefs.SetInt("playerBoosters", playerBoosters);
				string eventName = "boosterActivated";
				// The "level" parameter is "Step" followed by the step number, for example
				// "Step5". The booster amount is read back from PlayerPrefs just after saving, so
				// it is the count after spending.
				var eventParameters = new Dictionary<string, object>{          
				{ "level", "Step"+playerStep.ToString() },
			    { "boosterAmount", PlayerPrefs.GetInt("playerBoosters") },
				};
				Analytics.CustomEvent(eventName, eventParameters);
				if (sceneNumber == 1)
				{
					gameObject.GetComponent<DroppingCardsScene>().ActivateBooster();
				}
				else if (sceneNumber == 2)
				{
					gameObject.GetComponent<ShufflingCardsScene>().ActivateBooster();
				}
				else if (sceneNumber == 3)
				{
					gameObject.GetComponent<PickCardScene>().ActivateBooster();
				}
				else if (sceneNumber == 4)
				{
					gameObject.GetComponent<BasicScene>().ActivateBooster();
				}
				else if (sceneNumber == 5)
				{
					gameObject.GetComponent<SlidingCardScene>().ActivateBooster();
				}
				else if (sceneNumber == 6)
				{
					gameObject.GetComponent<MovingPackScene>().ActivateBooster();
				}
				else if (sceneNumber == 7)
				{
					gameObject.GetComponent<ZMoving>().ActivateBooster();
				}
			}
		}
		// This runs even when nothing was spent, so pressing the button with zero boosters still
		// swaps in the inactive button.
		if (playerBoosters < 1)
		{
			boosterButton.SetActive(false);
			boosterButtonInActive.SetActive(true);
		}
	}

	void Awake()
	{
	}

	/// <summary>
	/// Stops the mode timer (or the sliding timer in mode 3) and sets the scene component's paused
	/// flag. Scene 3 has no branch here, so only canTurn and the mode timer change for it.
	/// </summary>
	public void PauseGame()
	{
		canTurn = false;
		if (special == 1)
		{
			gameObject.GetComponent<CountdownTimer>().stop = true;
		}
		else if (special == 3)
		{
			gameObject.GetComponent<SlidingCardScene>().stopSlide = true;
		}
		else if (special == 4)
		{
			gameObject.GetComponent<TimerControlThingie>().stop = true;
		}
		if (sceneNumber == 1)
		{
			gameObject.GetComponent<DroppingCardsScene>().paused = true;
		}
		else if (sceneNumber == 2)
		{
			gameObject.GetComponent<ShufflingCardsScene>().paused = true;
		}
		else if (sceneNumber == 4)
		{
			gameObject.GetComponent<BasicScene>().paused = true;
		}
		else if (sceneNumber == 5)
		{
			gameObject.GetComponent<SlidingCardScene>().paused = true;
		}
		else if (sceneNumber == 6)
		{
			gameObject.GetComponent<MovingPackScene>().paused = true;
		}
		else if (sceneNumber == 7)
		{
			gameObject.GetComponent<ZMoving>().paused = true;
		}
	}

	/// <summary>
	/// Undoes PauseGame in the same order: timer first, then the paused flag. A result of 1 also
	/// fires the scene's ActivateBooster directly, without spending playerBoosters or changing the
	/// booster label.
	/// </summary>
	public void ContinueGame(int result)
	{
		if (special == 1)
		{
			gameObject.GetComponent<CountdownTimer>().stop = false;
		}
		else if (special == 3)
		{
			gameObject.GetComponent<SlidingCardScene>().stopSlide = false;
		}
		else if (special == 4){
			gameObject.GetComponent<TimerControlThingie>().stop = false;
		}
		if (result == 1)
		{
			if (sceneNumber == 1)
			{
				gameObject.GetComponent<DroppingCardsScene>().ActivateBooster();
			}
			else if (sceneNumber == 2)
			{
				gameObject.GetComponent<ShufflingCardsScene>().ActivateBooster();
			}
			else if (sceneNumber == 4)
			{
				gameObject.GetComponent<BasicScene>().ActivateBooster();
			}
			else if (sceneNumber == 5)
			{
				gameObject.GetComponent<SlidingCardScene>().ActivateBooster();
			}
			else if (sceneNumber == 6)
			{
				gameObject.GetComponent<MovingPackScene>().ActivateBooster();
			}
			else if (sceneNumber == 7)
			{
				gameObject.GetComponent<ZMoving>().ActivateBooster();
			}
		}
		canTurn = true;
		if (sceneNumber == 1)
		{
			gameObject.GetComponent<DroppingCardsScene>().paused = false;
		}
		else if (sceneNumber == 2)
		{
			gameObject.GetComponent<ShufflingCardsScene>().paused = false;
		}
		else if (sceneNumber == 4)
		{
			gameObject.GetComponent<BasicScene>().paused = false;
		}
		else if (sceneNumber == 5)
		{
			gameObject.GetComponent<SlidingCardScene>().paused = false;
		}
		else if (sceneNumber == 6)
		{
			gameObject.GetComponent<MovingPackScene>().paused = false;
		}
		else if (sceneNumber == 7)
		{
			gameObject.GetComponent<ZMoving>().paused = false;
		}
	}

	/// <summary>
	/// Resolution scaling runs first. The saved level state is then read, the booster label and
	/// button are set up, and exactly one start path is chosen: an intro or the start note.
	/// </summary>
	void Start()
	{
		AdjustScreenResolution();
		// Resets "boosterBonusUsed" to 0 on every level start, whichever scene is loaded.
		PlayerPrefs.SetInt("boosterBonusUsed", 0);
		stepsOpened = PlayerPrefs.GetInt("stepsOpened");
		playerStep = PlayerPrefs.GetInt("playerStep");
		special = PlayerPrefs.GetInt("special");
		intro = PlayerPrefs.GetInt("intro");
		playerBoosters = PlayerPrefs.GetInt("playerBoosters");
		// All seven branches do the same assignment, so for sceneNumber 1 to 7 the label shows the
		// saved booster count.
		if (sceneNumber == 1)
		{
			boosterAmountText.text = playerBoosters.ToString();
		}
		else if (sceneNumber == 2)
		{
			boosterAmountText.text = playerBoosters.ToString();
		}
		else if (sceneNumber == 3)
		{
			boosterAmountText.text = playerBoosters.ToString();
		}
		else if (sceneNumber == 4)
		{
			boosterAmountText.text = playerBoosters.ToString();
		}
		else if (sceneNumber == 5)
		{
			boosterAmountText.text = playerBoosters.ToString();
		}
		else if (sceneNumber == 6)
		{
			boosterAmountText.text = playerBoosters.ToString();
		}
		else if (sceneNumber == 7)
		{
			boosterAmountText.text = playerBoosters.ToString();
		}
		// The active booster button is shown only when boosters remain and the mode is 1, 2 or 3.
		// Every other case shows the inactive one.
		if (sceneNumber > 0)
		{
			if (playerBoosters > 0)
			{
				if (special == 1 || special == 2 || special == 3)
				{
					boosterButton.SetActive(true);
					boosterButtonInActive.SetActive(false);
				}
				else
				{
					boosterButton.SetActive(false);
					boosterButtonInActive.SetActive(true);
				}
			}
			else
			{
				boosterButton.SetActive(false);
				boosterButtonInActive.SetActive(true);
			}
			// Intros are tied to specific scene and intro pairs: scene 6 with intro 1, scene 2
			// with intro 9, and scene 4 with intro 8. In these cases ShowStartNotes is not called
			// here, so the intro code has to start the level itself.
			if (sceneNumber == 6 && intro == 1)
			{
				StartIntro();
			}
			else if (sceneNumber == 2 && intro == 9)
			{
				gameObject.GetComponent<ShufflingCardsScene>().JunkmanIntro();
			}
			else if (sceneNumber == 4 && intro == 8)
			{
				gameObject.GetComponent<BasicScene>().MineIntro();
			}
			else
			{
				ShowStartNotes();
			}
		}
	}

	/// <summary>
	/// Modes 1, 2 and 4 show the note and the turns/time counter with a matching icon, then start
	/// the scene after 2 s. Any other mode hides both and starts immediately.
	/// </summary>
	public void ShowStartNotes()
	{
		if (special == 1)
		{
			noteGO.SetActive(true);
			turnsLeftText.gameObject.SetActive(true);
			turnsTimeImage.sprite = timeSprite;
			noteSprite.sprite = timeLimitSprite;
			// "StartScene" is invoked by its string name, so renaming StartScene breaks the
			// delayed start without any compile error.
			Invoke("StartScene", 2f);
		}
		else if (special == 2)
		{
			noteGO.SetActive(true);
			turnsLeftText.gameObject.SetActive(true);
			turnsTimeImage.sprite = turnsSprite;
			noteSprite.sprite = turnLimitSprite;
			Invoke("StartScene", 2f);
		}
		else if (special == 4)
		{
			noteGO.SetActive(true);
			turnsLeftText.gameObject.SetActive(true);
			turnsTimeImage.sprite = timeSprite;
			noteSprite.sprite = runningTimeSprite;
			Invoke("StartScene", 2f);
		}
		else
		{
			noteGO.SetActive(false);
			turnsLeftText.gameObject.SetActive(false);
			StartScene();
		}
	}

	void StartIntro()
	{
		if (sceneNumber == 6)
		{
			gameObject.GetComponent<MovingPackScene>().Intro();
		}
	}

	/// <summary>
	/// Hides the note and calls the scene component's setup. PickCardScene uses Init, while the
	/// other six use Initialize.
	/// </summary>
	void StartScene()
	{
		noteGO.SetActive(false);
		if (sceneNumber == 1)
		{
			gameObject.GetComponent<DroppingCardsScene>().Initialize();
		}
		else if (sceneNumber == 2)
		{
			gameObject.GetComponent<ShufflingCardsScene>().Initialize();
		}
		else if (sceneNumber == 3)
		{
			gameObject.GetComponent<PickCardScene>().Init();
		}
		else if (sceneNumber == 4)
		{
			gameObject.GetComponent<BasicScene>().Initialize();
		}
		else if (sceneNumber == 5)
		{
			gameObject.GetComponent<SlidingCardScene>().Initialize();
		}
		else if (sceneNumber == 6)
		{
			gameObject.GetComponent<MovingPackScene>().Initialize();
		}
		else if (sceneNumber == 7)
		{
			gameObject.GetComponent<ZMoving>().Initialize();
		}
	}

	/// <summary>
	/// Zeroes only the per-iteration card and animal keys for indices 0 to 2 and the summary keys.
	/// The restrictions and specialities keys are left untouched.
	/// </summary>
	void EmptyAllData()
	{
		for (int i = 0; i < 3; i++)
		{
			PlayerPrefs.SetInt("numberOfCards" + i, 0);
			PlayerPrefs.SetInt("numberOfAnimals" + i, 0);
		}
		PlayerPrefs.SetInt("iterations", 0);
		PlayerPrefs.SetInt("currentIteration", 0);
		PlayerPrefs.SetInt("numberOfCards", 0);
		PlayerPrefs.SetInt("numberOfAnimals", 0);
	}

    /// <summary>
    /// Stores the level in both fields and PlayerPrefs, then loads "LoadingScene". numOfCards[0]
    /// and numOfAnims[0] are read even when iters is 0, so those arrays need at least one element.
    /// All four arrays need at least iters elements, or the loop throws.
    /// </summary>
    public void LoadLevel(string levelName, int[] numOfCards, int[] numOfAnims, int step, int iters, int spec, int[] rest, int[] specialit, int them, int intr)
	{
		special = spec;
		theme = them;
        intro = intr;
		iterations = iters;
		currentIteration = 0;
		playerStep = step;
		// The unsuffixed keys hold the first iteration's values. The loop below also writes them
		// under suffixed keys such as "numberOfCards0" and "numberOfCards1".
		PlayerPrefs.SetInt("numberOfCards", numOfCards[0]);
		PlayerPrefs.SetInt("numberOfAnimals", numOfAnims[0]);
		PlayerPrefs.SetInt("playerStep", step);
		PlayerPrefs.SetInt("iterations", iters);
		PlayerPrefs.SetInt("currentIteration", currentIteration);
		PlayerPrefs.SetInt("special", spec);
		PlayerPrefs.SetInt("theme", them);
        PlayerPrefs.SetInt("intro", intr);
		PlayerPrefs.SetString("levelName", levelName);
		for (int i = 0; i < iterations; i++)
		{
			PlayerPrefs.SetInt("numberOfCards" + i, numOfCards[i]);
			PlayerPrefs.SetInt("numberOfAnimals" + i, numOfAnims[i]);
			PlayerPrefs.SetInt("restrictions" + i, rest[i]);
			PlayerPrefs.SetInt("specialities" + i, specialit[i]);
		}

		SceneManager.LoadScene("LoadingScene");
	}

	/// <summary>
	/// Counts leftover time (mode 1) or turns (mode 2) into the score at 10 points per step, with
	/// 0.1 s between steps. It then adds the level score to the saved total and plays the success
	/// sound. Any other mode skips the counting and goes straight to saving.
	/// </summary>
	IEnumerator CalculateScore(int p1Score, int turnsLeft, int rating, bool outro)
	{
		if (special == 1)
		{
			countingHighLights[0].SetActive(true);
			countingHighLights[1].SetActive(true);
			yield return new WaitForSeconds(1f);
			countingSound.Play();
			// The cast truncates, so a remaining time of 7.9 counts as 7.
			int timeLeft = (int)gameObject.GetComponent<CountdownTimer>().timeLeft;
			// The loop runs timeLeft + 1 times. For example, 7 seconds left gives 8 steps, adds 80
			// points and shows 7 down to 0. The timer's own timeLeft is counted down in step with
			// the display.
			for (int i = 0; i < timeLeft + 1; i++)
			{
				p1Score += 10;
				p1ScoreText.text = p1Score.ToString();
				turnsLeftText.text = (timeLeft - i).ToString();
				gameObject.GetComponent<CountdownTimer>().timeLeft--;
				yield return new WaitForSeconds(0.1f);
			}
		}
		else if (special == 2)
		{
			countingHighLights[0].SetActive(true);
			countingHighLights[1].SetActive(true);
			yield return new WaitForSeconds(1f);
			countingSound.Play();
			// As with time, this adds one step more than the turns left. For example, 3 turns give
			// 4 steps and +40, showing 3, 2, 1, 0.
			for (int i = 0; i < turnsLeft + 1; i++)
			{
				p1Score += 10;
				p1ScoreText.text = p1Score.ToString();
				turnsLeftText.text = (turnsLeft - i).ToString();
				yield return new WaitForSeconds(0.1f);
			}
		}
		countingSound.Stop();
		countingHighLights[0].SetActive(false);
		countingHighLights[1].SetActive(false);
		// Only a positive level score is added to "playerScore", so a zero or negative score
		// leaves the saved total unchanged.
		if (p1Score > 0)
		{
			playerScore = PlayerPrefs.GetInt("playerScore");
			playerScore = playerScore + p1Score;
			Debug.Log("Now score is " + playerScore.ToString());
			PlayerPrefs.SetInt("playerScore", playerScore);
		}
		levelSuccessSound.Play();
		// Without an outro the player returns to the map after 5 s. With an outro set, only scene
		// 2 moves on here, loading "LambsScene" after 5 s.
		if (!outro)
		{
			Invoke("BackToMap", 5f);
		}
		else if (sceneNumber == 2)
		{
			yield return new WaitForSeconds(5f);
			SceneManager.LoadScene("LambsScene");
		}
	}

	/// <summary>
	/// On success it raises stepsOpened when this step is new. It records the difficulty as the
	/// step's rating if that is higher, then starts the score coroutine. On failure it plays the
	/// fail sound and returns to the map after 3 s.
	/// </summary>
	public void GameEnded(bool success, int rating, int p1score, int turnsLeft, bool outro)
	{
		if (success)
		{
			if (playerStep > stepsOpened)
			{
				stepsOpened = playerStep;
				PlayerPrefs.SetInt("stepsOpened", stepsOpened);
			}
			// Ratings use a zero-based key. For example, playerStep 5 reads and writes
			// "stepRating4".
			int step = playerStep - 1;
			int diff = PlayerPrefs.GetInt("difficulty");
			Debug.Log("Difficulty " + diff.ToString());
			Debug.Log(PlayerPrefs.GetInt("stepRating" + step.ToString()));
			// The rating only rises. For example, a stored 2 with difficulty 3 becomes 3, while a
			// stored 3 with difficulty 2 stays 3.
			if (PlayerPrefs.GetInt("stepRating" + step.ToString()) < diff)
			{
				PlayerPrefs.SetInt("stepRating" + step.ToString(), diff);
				Debug.Log("New difficulty rating on step " + step.ToString());
			}
			StartCoroutine(CalculateScore(p1score, turnsLeft, rating, outro));
		}
		else
		{
			levelFailSound.Play();
			Invoke("BackToMap", 3f);
		}
	}

	/// <summary>
	/// Increments the saved "gameCounter" on every return. It clears "levelName" before loading the
	/// same "LoadingScene" that LoadLevel uses. That cleared name is what differs from LoadLevel's
	/// hand-off.
	/// </summary>
	public void BackToMap()
	{
		int playCount = PlayerPrefs.GetInt("gameCounter");
		playCount++;
		PlayerPrefs.SetInt("gameCounter", playCount);
		PlayerPrefs.SetString("levelName", string.Empty);
		SceneManager.LoadScene("LoadingScene");
	}

	/// <summary>
	/// Forwards the turned card only while the active scene has not set gameEnded, so taps after
	/// the end are dropped here.
	/// </summary>
	public void CardTurned(GameObject card)
	{
		if (sceneNumber == 1)
		{
			if (!gameObject.GetComponent<DroppingCardsScene>().gameEnded)
			{
				gameObject.GetComponent<DroppingCardsScene>().CardTurned(card);
			}
		}
		else if (sceneNumber == 2)
		{
			if (!gameObject.GetComponent<ShufflingCardsScene>().gameEnded)
			{
				gameObject.GetComponent<ShufflingCardsScene>().CardTurned(card);
			}
		}
		else if (sceneNumber == 3)
		{
			if (!gameObject.GetComponent<PickCardScene>().gameEnded)
			{
				gameObject.GetComponent<PickCardScene>().CardTurned(card);
			}
		}
		else if (sceneNumber == 4)
		{
			if (!gameObject.GetComponent<BasicScene>().gameEnded)
			{
				gameObject.GetComponent<BasicScene>().CardTurned(card);
			}
		}
		else if (sceneNumber == 5)
		{
			if (!gameObject.GetComponent<SlidingCardScene>().gameEnded)
			{
				gameObject.GetComponent<SlidingCardScene>().CardTurned(card);
			}
		}
		else if (sceneNumber == 6)
		{
			if (!gameObject.GetComponent<MovingPackScene>().gameEnded)
			{
				gameObject.GetComponent<MovingPackScene>().CardTurned(card);
			}
		}
		else if (sceneNumber == 7)
		{
			if (!gameObject.GetComponent<ZMoving>().gameEnded)
			{
				gameObject.GetComponent<ZMoving>().CardTurned(card);
			}
		}
	}

	/// <summary>
	/// Unlike CardTurned, this forwards without checking gameEnded, so the scene's TimeIsUp must
	/// cope with being called after the game has ended.
	/// </summary>
	public void TimesUp()
	{
		if (sceneNumber == 1)
		{
			gameObject.GetComponent<DroppingCardsScene>().TimeIsUp();
		}
		else if (sceneNumber == 2)
		{
			gameObject.GetComponent<ShufflingCardsScene>().TimeIsUp();
		}
		else if (sceneNumber == 3)
		{
			gameObject.GetComponent<PickCardScene>().TimeIsUp();
		}
		else if (sceneNumber == 4)
		{
			gameObject.GetComponent<BasicScene>().TimeIsUp();
		}
		else if (sceneNumber == 5)
		{
			gameObject.GetComponent<SlidingCardScene>().TimeIsUp();
		}
		else if (sceneNumber == 6)
		{
			gameObject.GetComponent<MovingPackScene>().TimeIsUp();
		}
		else if (sceneNumber == 7)
		{
			gameObject.GetComponent<ZMoving>().TimeIsUp();
		}
	}

	/// <summary>
	/// Keeps the screen awake and picks a canvas scale factor by exact height and width match.
	/// Every listed entry is wider than it is tall, so the same size turned to portrait falls
	/// through to the error branch.
	/// </summary>
	public void AdjustScreenResolution()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Debug.Log("Screen resolution adjusted, K:" + Screen.height + " L:" + Screen.width);
		if (Screen.height == 320 && Screen.width == 480)
		{
			Debug.Log("iphone 480x320");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.42f;
			// Each matched resolution clears "gameError1", so an error saved by an earlier
			// unmatched run is wiped once a listed size is seen.
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 480 && Screen.width == 640)
		{
			Debug.Log("480x640");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.62f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 480 && Screen.width == 800)
		{
			Debug.Log("Nokia X2, Galaxy S2,S, S Plus, Desire");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.63f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 480 && Screen.width == 854)
		{
			Debug.Log(string.Empty);
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.63f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 540 && Screen.width == 960)
		{
			Debug.Log("Droid 3, Raz Maxx");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.71f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 576 && Screen.width == 1024)
		{
			Debug.Log("576x1024");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.76f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 600 && Screen.width == 800)
		{
			Debug.Log("600x800");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.78f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 600 && Screen.width == 1024)
		{
			Debug.Log("acer iconia b1");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.78f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 621 && Screen.width == 1104)
		{
			Debug.Log(string.Empty);
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.80f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 640 && Screen.width == 960)
		{
			Debug.Log("iphone 4 / 4S");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.84f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 640 && Screen.width == 1136)
		{
			Debug.Log("iphone 5/5s");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.83f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 720 && Screen.width == 1280)
		{
			Debug.Log("Galaxy S3, Nexus, Note 2, Razr");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.94f;
			scaleFactor = 0.94f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 750 && Screen.width == 1334)
		{
			Debug.Log("iphone 6");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.98f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 756 && Screen.width == 1344)
		{
			Debug.Log("756x1344");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 0.98f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 768 && Screen.width == 1024)
		{
			Debug.Log("ipad mini");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1f;
			scaleFactor = 1f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 768 && Screen.width == 1200)
		{
			Debug.Log("ipad mini");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1f;
			scaleFactor = 1f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 768 && Screen.width == 1280)
		{
			Debug.Log("Nexus 4");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 800 && Screen.width == 1280)
		{
			Debug.Log(string.Empty);
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.05f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 900 && Screen.width == 1400)
		{
			Debug.Log(string.Empty);
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.18f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 900 && Screen.width == 1440)
		{
			Debug.Log(string.Empty);
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.18f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 900 && Screen.width == 1600)
		{
			Debug.Log("900x1600");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.18f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 960 && Screen.width == 1280)
		{
			Debug.Log("960x1280");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.25f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1008 && Screen.width == 1344)
		{
			Debug.Log("1008x1344");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.32f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1024 && Screen.width == 1366)
		{
			Debug.Log("ipad pro / 2");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.34f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1080 && Screen.width == 1920)
		{
			Debug.Log("iphone 6 plus, Galaxy SIV, HTC One, Honor 8");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.41f;
			scaleFactor = 1.41f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1152 && Screen.width == 2048)
		{
			Debug.Log("1152x2048");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.5f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1200 && Screen.width == 1600)
		{
			Debug.Log("1200x1600");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.57f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1200 && Screen.width == 1824)
		{
			Debug.Log("1200x1824");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.57f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1200 && Screen.width == 1920)
		{
			Debug.Log("1200x1920");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.57f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1201 && Screen.width == 2135)
		{
			Debug.Log("1201x2135");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.57f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1221 && Screen.width == 1628)
		{
			Debug.Log("ipad 1628x1221");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.6f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1221 && Screen.width == 1832)
		{
			Debug.Log("iphone ?");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.6f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1221 && Screen.width == 2171)
		{
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.6f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1242 && Screen.width == 2208)
		{
			Debug.Log("iphone 6 plus 2");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.6f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1440 && Screen.width == 2560)
		{
			Debug.Log(string.Empty);
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 1.88f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1536 && Screen.width == 2048)
		{
			Debug.Log("ipad air / air 2 / mini 4 / mini 2");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 2f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1600 && Screen.width == 2560)
		{
			Debug.Log(string.Empty);
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 2.1f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 2048 && Screen.width == 2732)
		{
			Debug.Log("ipad pro");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 2.68f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else if (Screen.height == 1800 && Screen.width == 2880)
		{
			Debug.Log("Macbook");
			gameCanvas.GetComponent<CanvasScaler>().scaleFactor = 2.36f;
			PlayerPrefs.SetString("gameError1", string.Empty);
		}
		else
		{
			// For an unlisted resolution the CanvasScaler keeps its existing factor, and a message
			// holding the actual height and width is saved to "gameError1".
			Debug.Log("SCREEN RESOLUTION NOT SUPPORTED!");
			PlayerPrefs.SetString("gameError1", "Resolution error: H:" + Screen.height + " W:" + Screen.width + ". Contact game support.");
		}
	}
}

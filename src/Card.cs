/*
 * Drives one card sitting under a UI button. Turn runs only while the GameManager on sceneManager
 * allows it: it locks the button, plays the turn animation and reports the card. Back plays the
 * reverse and unlocks the button. Slide moves the parent button toward a point over several
 * frames.
 */
using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Card : MonoBehaviour
{

    public int number;
    public int column;
    public int row;
    public Animator anim;
    public GameObject sceneManager;
    public Button button;
    public string itemName;
    public ParticleSystem particles;

    public bool enabled;
    public bool matched;
    private float step;
    public bool slide;
    private Vector3 target;
    public float speed;

    int theme;

    // Use this for initialization
    void Start()
    {
        matched = false;
        slide = false;
        // The Button and Animator are looked up on this object or its parents, so they may sit on
        // an enclosing object.
        button = gameObject.GetComponentInParent<Button>();
        anim = gameObject.GetComponentInParent<Animator>();
        enabled = true;
        // Theme read from PlayerPrefs; theme 9 skips the child animal animation in Turn.
        theme = PlayerPrefs.GetInt("theme");
    }

    void Update()
    {
        if (slide)
        {
            step = speed * Time.deltaTime;
            // MoveTowards returns the target exactly once it is within one step, so the equality
            // check below does end the slide.
            gameObject.GetComponentInParent<Button>().gameObject.transform.position = Vector3.MoveTowards(gameObject.GetComponentInParent<Button>().gameObject.transform.position, target, step);

            if (gameObject.GetComponentInParent<Button>().gameObject.transform.position == target)
            {
                slide = false;
            }

        }
    }

    public void Slide(Vector3 targeted)
    {
        target = targeted;
        slide = true;
    }

    public void Turn()
    {
        if (sceneManager.GetComponent<GameManager>().canTurn)
        {
            button.enabled = false;
            anim.SetTrigger("turn");

            sceneManager.GetComponent<GameManager>().CardTurned(gameObject);
        

        // Every theme except 9 needs a UniversalAnimalController on a child of this card.
        if (theme == 9)
        {

        } else 
        { 
            gameObject.GetComponentInChildren<UniversalAnimalController>().Animate();
        
        }

        }

    }

    public void Back()
    {
        anim.SetTrigger("back");
        button.enabled = true;
    }

    public void PlayParticles()
    {
        if (particles != null)
        {
            particles.Play();
        }
    }

}

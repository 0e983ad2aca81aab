/*
 * Pages through a set of panels with left and right arrow buttons. The pushed handlers check
 * bounds, and NextPage or PrevPage hides the current page, shows its neighbour and updates the
 * arrows, so currentPage stays between 0 and pages.Length - 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapPageController : MonoBehaviour
{
    public GameObject rightButton;
    public GameObject leftButton;
    public GameObject[] pages;
    private int currentPage;

    void Start()
    {
        // currentPage always starts at 0, so the left arrow is disabled here, and the right one too
        // when there is only one page.
        if (currentPage == 0)
        {
            leftButton.GetComponent<Button>().interactable = false;
        }
        if (currentPage + 1 == pages.Length)
        {
            rightButton.GetComponent<Button>().interactable = false;
        }
    }

    public void RightButtonPushed()
    {
        if (currentPage + 1 < pages.Length)
        {
            NextPage();
        }
    }

    public void LeftButtonPushed()
    {
        if (currentPage > 0)
        {
            PrevPage();
        }
    }

    private void NextPage()
    {
        pages[currentPage].gameObject.SetActive(false);
        currentPage++;
        pages[currentPage].gameObject.SetActive(true);
        if (!leftButton.GetComponent<Button>().interactable)
        {
            leftButton.GetComponent<Button>().interactable = true;
        }
        // Reaching the last index disables the right arrow, e.g. moving from 1 to 2 with three
        // pages; PrevPage re-enables it.
        if (currentPage + 1 == pages.Length)
        {
            rightButton.GetComponent<Button>().interactable = false;
        }
    }

    private void PrevPage()
    {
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
    }
}

using UnityEngine;
using FlipWebApps.BeautifulTransitions.Scripts.DisplayItem;

/// <summary>
/// Opens and closes the pause panel. Both flags must agree; calls made while they differ are
/// ignored.
/// </summary>
public class PausePanelTransition : MonoBehaviour
{
    public bool isPaused;
    public GameObject pausePanel;
    public bool animatedIn;
    public float TimeScale;

    // Use this for initialization
    void Start()
    {
        pausePanel.SetActive(false);
        isPaused = false;
        animatedIn = false;
    }

    public void TogglePausePanel()
    {
        //Checks to see if it is paused and on the screen
        if (isPaused && animatedIn)
        {
            isPaused = false;
            StartCoroutine(DisplayItemHelper.SetActiveAnimationPause(pausePanel.gameObject, false, TimeScale));
            animatedIn = false;
        }

        //checksto see if its not paused and isnt on the screen
        else if (!isPaused && !animatedIn)
        {
            // Captures the time scale in use at pause and hands the same value to the closing
            // call.
            TimeScale = Time.timeScale;
            isPaused = true;
            StartCoroutine(DisplayItemHelper.SetActiveAnimationPause(pausePanel.gameObject, true, TimeScale));
            animatedIn = true;

        }

    }
}

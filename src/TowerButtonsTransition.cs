using UnityEngine;
using FlipWebApps.BeautifulTransitions.Scripts.Transitions;
using FlipWebApps.BeautifulTransitions.Scripts.TextAnimations;

/// <summary>
/// animationIn is shared by the single and all-button methods, so an IN from either blocks the
/// other's IN until an OUT.
/// </summary>
public class TowerButtonsTransition : MonoBehaviour
{

    public GameObject TransitionObject;
    public GameObject [] TowerButtons;
    public bool animationIn;

    
    // Use this for initialization
	void Start ()
    {
        animationIn = false;    
	}

    //Single and LeftRight have been built for the previous implementation. If you have object isnt in the center either IN or OUT transition
    public void SingleTransitionIN()
    {
        if(TransitionObject == null)
        {
            return;
        }

        // Already in, so the transition is not replayed.
        if (animationIn)
        {
            return;
        }

        Debug.Log("Button Transition IN");
        animationIn = true;
        TransitionHelper.TransitionIn(TransitionObject);



    }

    public void SingleTransitionOut()
    {
        if (TransitionObject == null)
        {
            return;
        }

        if (!animationIn)
        {
            return;
        }

        Debug.Log("Button Transition OUT");
        animationIn = false;
        TransitionHelper.TransitionOut(TransitionObject);
    }


    //Transitions IN out OUT all of the buttons
    public void TransitionInAll()
    {
        if (animationIn)
        {
            return;
        }
        animationIn = true;
        // Every button is transitioned together, with no per-button state.
        for(int x = 0; x < TowerButtons.Length; x++)
        {
            TransitionHelper.TransitionIn(TowerButtons[x]);
        }
    }

    public void TransitionOutAll()
    {
        if (!animationIn)
        {
            return;
        }
        animationIn = false;
        for (int x = 0; x < TowerButtons.Length; x++)
        {
            TransitionHelper.TransitionOut(TowerButtons[x]);
        }
    }
}

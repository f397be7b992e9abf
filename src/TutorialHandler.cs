/*
 * Steps through tutorial panels one second after any key press or finished touch, and after the
 * last panel hides the holder and sets the time scale to 1. switchActive blocks new input while a
 * step is pending, so only one step runs per delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialHandler : MonoBehaviour
{
    public GameObject tutorialHolder;
    public int index;
    public GameObject[] tutorialGOs;
    private bool switchActive;
    // Use this for initialization
    void Start ()
    {
        switchActive = false;  
        
        if(!tutorialHolder.activeInHierarchy)
        {
            tutorialHolder.SetActive(true);
        }
	}
	
	// Update is called once per frame
	void Update ()
    {

        if (Input.anyKeyDown && !switchActive)
        {
            StartCoroutine(nextPanelEnum());
           
        }

        if(Input.touchCount > 0)
        {
            if(Input.GetTouch(0).phase == TouchPhase.Ended && !switchActive)
            {
                StartCoroutine(nextPanelEnum());
                
            }
        }
	}


    IEnumerator nextPanelEnum()
    {
        switchActive = true;
        // The wait runs on scaled time, so it finishes only while Time.timeScale is above zero.
        yield return new WaitForSeconds(1f);
        NextPanel();
        switchActive = false;  
    }

    void NextPanel()
    {
        for(int x =0; x < tutorialGOs.Length; x++)
        {
            // Every panel is hidden first, so at most the next one shows.
            tutorialGOs[x].gameObject.SetActive(false);
        }

       
     
        // With 4 panels and index 0, three steps show panels 1, 2 and 3, and the fourth hides the
        // holder, since index stays at 3 from then on.
        if (index >= tutorialGOs.Length - 1)
        {

            if (tutorialHolder.activeInHierarchy)
            {
                tutorialHolder.SetActive(false);
            }

            Time.timeScale = 1;
            
           
        }
        else
        {

            index += 1;
            tutorialGOs[index].gameObject.SetActive(true);
        }

        
    }
}

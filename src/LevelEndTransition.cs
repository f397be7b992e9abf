using UnityEngine;
using UnityEngine.UI;
using FlipWebApps.BeautifulTransitions.Scripts.DisplayItem;
using FlipWebApps.BeautifulTransitions.Scripts.Transitions;
using SavedData;
using UnityEngine.SceneManagement;
using System;
/// <summary>
/// Shows the end panel once, rates the level in stars from remaining health, and saves unlock and
/// best-star progress.
/// </summary>
public class LevelEndTransition : MonoBehaviour
{
    public GameObject GameOverPanel;
    private float TimeScale;
    private TowerGameMaster GM;

    //UI ELEMENTS
    public Color StarCompleteColor;
    public Color StarFailColor;

    //Amount of starts for the completed level
    public int starsForLevel;

    //Var to recongnize if the transition is done, this is so the spawner wont perma pause.
    public bool showing;

    public GameObject [] enemies;

    // Use this for initialization
    void Start ()
    {
        showing = false;
        GM = GameObject.FindGameObjectWithTag("GameMaster").GetComponent<TowerGameMaster>();

        //Hides the game over panel at the start of the level
        GameOverPanel.SetActive(false);
	}
	
    // Make animation for the transition on or off, and to set the starImages
	public void DisplayGameOverPanel()
    {


        // if we are already displaying, no need to do anything
        if (showing)
        {
            // Both the spawner and the game master can call this, and only the first call rates
            // and saves.
            return;
        }
        showing = true;

        StartCoroutine(DisplayItemHelper.SetActiveAnimationPause(GameOverPanel.gameObject, true, TimeScale));
        SetStarAmount();
        SetStarImages();
        SaveProgress();
    }

    //Takes the amount of stars for that specific level, and set weird colors or sprites for it!
    public void SetStarAmount()
    {
        //takes the health GM 
        float _health = GM.health;

        //if it has full health, get 3 stars!
        if(_health == GM.startingAmountOfHealth)
        {
            starsForLevel = 3;
        }
        else if( _health > (GM.startingAmountOfHealth /2))
        {
            starsForLevel = 2;
        }
        else if (_health >= 1) //if there is less than half health, give 1 star
        {
            starsForLevel = 1;
        }
        else
        {
            starsForLevel = 0;
        }
    }

    //goes through the gameoverpanel and updates the stars based on the stars for level (updated in setstarAmount)
    public void SetStarImages()
    {
        foreach (Transform child in GameOverPanel.transform)
        {
            //checks to see if it has the star tag
            if (child.tag == ImportantStrings.t_Star)
            {
                //abstract the star hanlder
                //will have an ID !0-2, that represnets certain stars, if as long as the total stars are higher than the id, set it complete
                if (starsForLevel > child.GetComponent<StarHandler>().StarID)
                {
                    child.GetComponent<Image>().color = StarCompleteColor;
                }
                else
                {
                    child.GetComponent<Image>().color = StarFailColor;
                }
            }
        }
    }

        public void NextLevel()
    { 
        //Obtains the current scene, grabs the name and converts that to a int = currentLevel
        string cScene = SceneManager.GetActiveScene().name;
        // Only the last character of the scene name is used, so a name ending in 3 gives level 3.
        // Int32.Parse throws if that character is not a digit.
        cScene = cScene.Substring(cScene.Length - 1, 1);
        int currentLevel = Int32.Parse(cScene);

        //next level
        currentLevel += 1;

        //Load next scene if the next scene has been unlocked
        if (PlayerPrefs.GetInt(string.Format(ImportantStrings.s_Unlocked, (currentLevel))) == 1)
            {
                //make sure that the next scene does not have to obtain the time scale, we reset to 1 before loading
                Time.timeScale = 1;

                TransitionManager tm = GameObject.FindGameObjectWithTag("TM").GetComponent<TransitionManager>();
                tm.TransitionOutAndLoadScene(string.Format(ImportantStrings.s_Level, currentLevel));
                return;
            }

    }


    void SaveProgress()
    {
        //obtains the level stars from the scene name
        string cScene = SceneManager.GetActiveScene().name;
        // Same parsing as NextLevel, so the scene name must end in a single digit.
        cScene = cScene.Substring(cScene.Length - 1, 1);
        Debug.Log("Level Index: " + cScene);

        int level = Int32.Parse(cScene);
        Debug.Log("Next Level ID" + level);

        //if earning a star, we need to unlocked the next scene
        if (starsForLevel > 0)
        {
            // Any star unlocks; a zero-star result leaves the key untouched. A scene ending in 3
            // writes the unlock key formatted with 4, the one NextLevel reads.
            PlayerPrefs.SetInt(string.Format(ImportantStrings.s_Unlocked, level + 1), 1);
        }

        //Making sure that the next star is level is higher than the current, otherwise we dont save cuz were not better!
        if (PlayerPrefs.GetInt(string.Format(ImportantStrings.s_Stars, level - 1)) < starsForLevel)
        {
            PlayerPrefs.SetInt(string.Format(ImportantStrings.s_Stars, level - 1), starsForLevel);
        }

        Debug.LogWarning("Stars for this level: " + starsForLevel + " level: " + (level - 1));

    }
}

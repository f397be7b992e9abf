/*
 * Holds a level's shared state of coins, kills and base health, keeps their text labels current,
 * and refreshes the array of live enemies each frame. Other scripts spend and earn through CanBuy,
 * SubtractMoney and AddMoney, and call TakeDamage when the base is hit; health reaching zero shows
 * the level-end panel through LevelEndTransition. Start resets the values from the starting
 * fields, so readers must run after it.
 */
using UnityEngine;
using UnityEngine.UI;
using FlipWebApps.BeautifulTransitions.Scripts.DisplayItem;

public class TowerGameMaster : MonoBehaviour
{

    public GameObject menuPanel;

    // UI elelemt for lives
    public Text Hearts;

    // UI element for coins
    public Text Money;

    // UI element for wave number
    public Text Wave;

    public Button resume;

    public int startingAmountOfCoins;
    public float startingAmountOfHealth;
    public int MaxTowerLevel;

    public int Coins;
    public int kills;
    public float health;

    public TowerGUI gui;
    public bool gameOver;
    public bool toggleMenu;

    public GameObject[] enemies;

    public AudioClip buttonSound;

    void Awake()
    {
        gui = GameObject.FindGameObjectWithTag("GUIScript").GetComponent<TowerGUI>();
        
    }

    void Start()
    {
        toggleMenu = false;
        gameOver = false;
        Coins = startingAmountOfCoins;
        kills = 0;
        health = startingAmountOfHealth;
        UpdateCoinsUI();
        UpdateHealthUI();
    }

    void Update()
    {
       // A tag search each frame; MasterSpawner reads this array's length to decide when the level
       // is cleared, so it reflects enemies as of this object's last Update.
       enemies = GameObject.FindGameObjectsWithTag("Enemy");
    }

    public bool CanBuy(int cost)
    {
        // An equal cost is affordable: 100 coins buy a 100-coin tier.
        if (cost <= Coins)
        {
            return true;
        }



        return false;
    }

    public void AddMoney(int add)
    {
        Coins += add;
        UpdateCoinsUI();
    }

    public void SubtractMoney(int sub)
    {
        // Refuses without any change when the cost exceeds the coins, so this method never drives
        // Coins below zero.
        if (sub > Coins)
        {
            Debug.LogError("Somehow we bypassed a few things and still cant afford the upgrade");
            return;
        }
        else
        {
            Coins -= sub;
            UpdateCoinsUI();
            return;
        }


    }

    public void TakeDamage(int dmg)
    {
        health -= dmg;

        if (health <= 0)
        {
            // Clamped to 0 so the label never shows a negative value; later hits at zero call the
            // panel again, which LevelEndTransition ignores once it is showing.
            health = 0;
            gameOver = true;
            ToggleGameOverMenu();

        }

        UpdateHealthUI();
    }

    public void UpdateCoinsUI()
    {
        Money.text = Coins.ToString();
    }

    public void UpdateHealthUI()
    {
        Hearts.text = health.ToString();
    }

    
    public void ToggleGameOverMenu()
    {
        

        //Find reference for LevelEndTransition
        GameObject go = GameObject.FindGameObjectWithTag("Transitions");

        LevelEndTransition LET = go.GetComponent<LevelEndTransition>();

        LET.DisplayGameOverPanel();
    }

   public void FadeOutGO(GameObject go)
    {
        StartCoroutine(DisplayItemHelper.SetActiveAnimated(go, false));
    }

    public void PlayButtonSound()
    {
        // Plays on the main camera's AudioSource, and PlayOneShot overlaps any clip already
        // playing there.
        AudioSource music = Camera.main.GetComponent<AudioSource>();

        music.PlayOneShot(buttonSound);
    }

}

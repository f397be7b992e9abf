/*
 * Runs one tower slot. Awake gives the slot a random ID, finds the transitions, tower models, GUI
 * and game master by tag, and activates its children. Start then finds the child tagged Range,
 * shrinks it to zero, hides it and marks the slot empty. Selecting the slot hides the other range
 * markers, shows its own, registers the slot with the GUI and brings in the tower buttons.
 * SpawnTower puts a copy of towerPrefab on the slot as its child.
 */
using UnityEngine;

public class BuildPlace : MonoBehaviour {

    private GameObject Range;

    public enum TowerType
    {
        none,
        APC,
        Tank,
        ArmoredCar,
    }
    Vector3 spawnLocation;
    public GameObject towerPrefab, currentTower;
    float yOffset;

    public long ID;
    public TowerType tType;
    public int level;
    
    public bool hasBuilt;

    private TowerGUI gui;
    public MasterBuilings towerModels;

    private TowerGameMaster gm;

    public float totalSpendOnCurTower;

    Vector3 towerScale = new Vector3(0.25f,0.75f,0.25f);

    bool selected;

    GameObject rangeDisplay;
    BuildingRange buildingRangeDisplay;
    bool toggleDisplay;

    TowerButtonsTransition buttonAnim;

    void Awake()
    {
        // The int overload excludes the upper bound, so IDs fall in 0 to 99999.
        ID = Random.Range(0, 100000);

        buttonAnim = GameObject.FindGameObjectWithTag("Transitions").GetComponent<TowerButtonsTransition>();
        towerModels = GameObject.FindGameObjectWithTag("TowerModels").GetComponent<MasterBuilings>();
        gui = GameObject.FindGameObjectWithTag("GUIScript").GetComponent<TowerGUI>();
        gm = GameObject.FindGameObjectWithTag("GameMaster").GetComponent<TowerGameMaster>();

        //On awake make sure all children are set to active or they will throw many exceptions on disabling them later.
        //Because we enable and disable them later
        foreach(Transform child in transform)
        {
            if(!child.gameObject.activeInHierarchy)
            {
                child.gameObject.SetActive(true);
            }
        }
    }

	// Use this for initialization
	void Start ()
    {
        // If more than one child is tagged Range, the last one wins. If none is, rangeDisplay
        // stays null and the GetComponent call below fails.
        foreach (Transform child in transform)
        {
            if (child.tag == "Range")
            {
                rangeDisplay = child.gameObject;                
            }
        }

        buildingRangeDisplay = rangeDisplay.GetComponent<BuildingRange>();
        // A scale of 0 gives the marker no width until a later UpdateRange call sets a tower's
        // range.
        buildingRangeDisplay.UpdateRange(0);
        toggleRangeDisplay(false);

        toggleDisplay = false;
        selected = false;
        level = -1;
        hasBuilt = false;
        tType = TowerType.none;
    }

    public void OnSelect()
    {
        // FindGameObjectsWithTag returns only active objects, and that includes this slot's own
        // marker, so it is switched back on just after.
        GameObject[] allRanges = GameObject.FindGameObjectsWithTag("Range");
        gm.PlayButtonSound();

        //Make sure all other build places aren't showing that they are selected.
        for (int i = 0; i < allRanges.Length; i++)
        {
            allRanges[i].SetActive(false);
        }

        toggleRangeDisplay(true);
        
        gui.buildLocation = GetComponent<BuildPlace>();
        
        buttonAnim.TransitionInAll();

        gui.UpdateCostUI();

        toggleRangeDisplay(true);
    }

    public void SpawnTower()
    {
        if(tType == TowerType.none)
        {
            // For none, the old tower is removed but the instantiation below still runs. Only the
            // other types get the towerScale shrink.
            DestoryTower();
        }

        // yOffset is private and never assigned, so it stays 0 and the tower sits at the slot's
        // own position.
        spawnLocation = new Vector3(transform.position.x, transform.position.y + yOffset, transform.position.z);
        currentTower = Instantiate(towerPrefab, spawnLocation, Quaternion.identity) as GameObject;
        currentTower.transform.parent = gameObject.transform;

        if(tType!= TowerType.none)
        {
            currentTower.transform.localScale = towerScale;
        }
        
    }

    public void DestoryTower()
    {
        Destroy(currentTower);
    }

    public void ShowUI()
    {
        // ShowUI and the parameterless toggleRangeDisplay each flip a flag of their own, and the
        // bool overload changes neither flag. A toggle can therefore turn on a marker that is
        // already showing.
        selected = !selected;
        rangeDisplay.SetActive(selected);
    }

    public void toggleRangeDisplay()
    {
        toggleDisplay = !toggleDisplay;

        rangeDisplay.SetActive(toggleDisplay);
    }

    public void toggleRangeDisplay(bool b)
    {
        rangeDisplay.SetActive(b);
    }
}

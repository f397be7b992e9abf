/*
 * Drives the build menu for one selected BuildPlace: buying or upgrading one of three tower kinds,
 * selling for a refund, and writing prices to the cost labels. Prices, prefabs and ranges come
 * from per-level arrays on a MasterBuilings object found by tag, indexed by the place's level,
 * where -1 means nothing is built. Each buy method checks type, level cap and coins, charges the
 * TowerGameMaster, then calls updateTowerModel, which picks the prefab, respawns the tower,
 * resizes the range ring and refreshes the labels. buildLocation must be assigned by other code
 * before the buy, sell and upgrade calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerGUI : MonoBehaviour
{
    [HideInInspector]
    public BuildPlace buildLocation;

    // UI Cost 
    public Text Apc_Cost;
    public Text Tank_Cost;
    public Text ArmoredCar_Cost;
    public Text Sell_Cost;

    // GM ref
    TowerGameMaster GM;
    MasterBuilings towerModels;

    //Is the max level for intial tower built
    int MaxLevel;

    void Awake()
    {
        GameObject go = GameObject.FindGameObjectWithTag("GameMaster");
        towerModels = GameObject.FindGameObjectWithTag("TowerModels").GetComponent<MasterBuilings>();
        GM = go.GetComponent<TowerGameMaster>();


    }

    void Start()
    {


        // MaxLevel is the highest zero-based level index: with MaxTowerLevel 3 it is 2, so levels
        // 0, 1 and 2 can be bought.
        MaxLevel = GM.MaxTowerLevel - 1;
        // If no place is selected yet, UpdateCostUI blanks all four labels.
        UpdateCostUI();
    }

    public void sellTower()
    {
        // The refund is 70% of everything spent on this place's tower, truncated: 150 spent gives
        // 105, and 155 gives 108.
        int refund = (int)(buildLocation.totalSpendOnCurTower * 0.7f);
        GM.AddMoney(refund);
        buildLocation.totalSpendOnCurTower = 0;
        // Level -1 and type none mark the place empty, so the next buy starts again at level 0.
        buildLocation.level = -1;
        buildLocation.tType = BuildPlace.TowerType.none;
        buildLocation.hasBuilt = false;
        // With type none, updateTowerModel swaps in the empty model and a range of 0.
        updateTowerModel();
        Transform t = buildLocation.transform;
        BuildingRange br = t.GetComponentInChildren<BuildingRange>();
        br.UpdateRange(0);


    }

    public void updateTowerModel()
    {
        // The range ring is sized by the tower's range, and is 0 for an empty place.
        int range = 0;
        // Built types set hasBuilt and read prefab and range at the current level; none leaves
        // hasBuilt as it is, which sellTower has already cleared.
        switch (buildLocation.tType)
        {
            case BuildPlace.TowerType.APC:
                buildLocation.towerPrefab = towerModels.APC_prefabs[buildLocation.level];
                buildLocation.hasBuilt = true;
                range = towerModels.APC_Range[buildLocation.level];
                break;

            case BuildPlace.TowerType.Tank:
                buildLocation.towerPrefab = towerModels.Tank_prefabs[buildLocation.level];
                buildLocation.hasBuilt = true;
                range = towerModels.Tank_Range[buildLocation.level];
                break;

            case BuildPlace.TowerType.ArmoredCar:
                buildLocation.towerPrefab = towerModels.ArmorCar_prefabs[buildLocation.level];
                buildLocation.hasBuilt = true;
                range = towerModels.ArmorCar_Range[buildLocation.level];
                break;

            case BuildPlace.TowerType.none:
                buildLocation.towerPrefab = towerModels.emptyTower;
                break;
        }

        UpdateCostUI();
        // towerPrefab is set above, so the chosen model is in place when SpawnTower is called.
        buildLocation.SpawnTower();
        // Passing true also finds a range object that is currently inactive.
        buildLocation.GetComponentInChildren<BuildingRange>(true).UpdateRange(range);
    }

    public void buy_APC()
    {
        if (buildLocation == null)
        {
            return;
        }


        // A place holding another tower type must be sold first; an empty place or an APC place
        // may go on.
        if(buildLocation.tType != BuildPlace.TowerType.none && buildLocation.tType != BuildPlace.TowerType.APC)
        {
            Debug.Log("Cannot upgrade APC tower, must sell tower first");
            return;
        }

        // Stopping at the last index keeps level + 1 below inside the cost and prefab arrays.
        if(buildLocation.level == MaxLevel)
        {
            Debug.LogWarning("Max level APC tower, cannot upgrade");
            return;
        }
        

        // Gives 0 for an empty place (level -1), otherwise the next tier.
        int level = buildLocation.level + 1;


        // Nothing changes unless the coins cover the full price of the next tier.
        if (GM.CanBuy(towerModels.APC_Cost[level]))
        {
            // Destory previous if built
            if (buildLocation.currentTower != null)
            {
                // The old tower is removed before the new prefab is spawned.
                buildLocation.DestoryTower();
            }

            GM.SubtractMoney(towerModels.APC_Cost[level]);
            buildLocation.towerPrefab = towerModels.APC_prefabs[level];
            buildLocation.tType = BuildPlace.TowerType.APC;
            // Spending accumulates over every tier bought, so tiers costing 100 and 150 give 250
            // spent and a 175 refund.
            buildLocation.totalSpendOnCurTower += towerModels.APC_Cost[level];
            buildLocation.level = level;
            updateTowerModel();
            Debug.Log("Upgrade: APC Tower" + level);

            
        }
        else
        {
            Debug.Log("Not enough money to buy APC tower");
        }



    }


    /// <summary>
    /// Same steps as buy_APC, using the Tank arrays and type.
    /// </summary>
    public void buy_Tank()
    {
        if (buildLocation == null)
        {
            return;
        }

        if (buildLocation.tType != BuildPlace.TowerType.none && buildLocation.tType != BuildPlace.TowerType.Tank)
        {
            Debug.Log("Cannot upgrade cannon tower, must sell tower first");
            return;
        }


        if(buildLocation.level == MaxLevel)
        {
            Debug.LogWarning("Max level cannon tower, cannot upgrade");
            return;
        }

        


        int level = buildLocation.level + 1;


        if (GM.CanBuy(towerModels.Tank_Cost[level]))
        {
            // Destory previous if built
            if (buildLocation.currentTower != null)
            {
                buildLocation.DestoryTower();
            }

            GM.SubtractMoney(towerModels.Tank_Cost[level]);
            buildLocation.towerPrefab = towerModels.Tank_prefabs[level];
            buildLocation.tType = BuildPlace.TowerType.Tank;
            buildLocation.totalSpendOnCurTower += towerModels.Tank_Cost[level];
            buildLocation.level = level;
            updateTowerModel();
            Debug.Log("Upgrade: Cannon Tower" + level);


        }


        else
        {
            Debug.Log("Not enough money to buy cannon tower");
        }

    }

    /// <summary>
    /// Same steps as buy_APC, using the ArmorCar arrays and the ArmoredCar type.
    /// </summary>
    public void buy_ArmorCar()
    {
        if (buildLocation == null)
        {
            return;
        }

        if (buildLocation.tType != BuildPlace.TowerType.none && buildLocation.tType != BuildPlace.TowerType.ArmoredCar)
        {
            Debug.Log("Cannot upgrade Armored Car tower, must sell tower first");
            return;
        }

        if(buildLocation.level == MaxLevel)
        {
            Debug.LogWarning("Max level Armored Car tower, cannot upgrade");
            return;
        }



        int level = buildLocation.level + 1;


        if (GM.CanBuy(towerModels.ArmorCar_Cost[level]))
        {
            // Destory previous if built
            if (buildLocation.currentTower != null)
            {
                buildLocation.DestoryTower();
            }

            GM.SubtractMoney(towerModels.ArmorCar_Cost[level]);
            buildLocation.towerPrefab = towerModels.ArmorCar_prefabs[level];
            buildLocation.tType = BuildPlace.TowerType.ArmoredCar;
            buildLocation.totalSpendOnCurTower += towerModels.ArmorCar_Cost[level];
            buildLocation.level = level;
            updateTowerModel();
            Debug.Log("Upgrade: Armored Car Tower" + level);


        }
        else
        {
            Debug.Log("Not enough money to buy Armored Cat tower");
        }
    }

    /// <summary>
    /// The buy method of the current type raises the level by one.
    /// </summary>
    public void Upgrade()
    {
        // A buy never changes the type of a place that already holds one, so at most one of these
        // ifs runs; with type none none runs, so Upgrade never builds a first tower.
        if(buildLocation.tType == BuildPlace.TowerType.APC)
        {
            buy_APC();
        }

        if(buildLocation.tType == BuildPlace.TowerType.Tank)
        {
            buy_Tank();
        }

        if(buildLocation.tType == BuildPlace.TowerType.ArmoredCar)
        {
            buy_ArmorCar();
        }
    }

    public void UpdateCostUI()
    {
        bool isMax = false;
        string max = "MAX";
        string empty = "-";

        if (buildLocation == null)
        {
            EmptyCostUI();
            return;
        }

        //set total amount on tower
        int totalSellAmount = (int)(buildLocation.totalSpendOnCurTower * 0.7f);

        //Represents there being a lv 0 tower.
        int level = buildLocation.level + 1;

        //if the next level is past the max level
        if (MaxLevel < level)
        {
            // At the cap only the built type's label shows MAX; the other two show a dash, since
            // this place cannot take another type.
            isMax = true;
            
        }

        switch (buildLocation.tType)
        {
            case BuildPlace.TowerType.APC:

                if(!isMax)
                {
                    Apc_Cost.text = towerModels.APC_Cost[level].ToString();
                }
                else
                {
                    Apc_Cost.text = max;
                }
                

                Tank_Cost.text = empty;
                ArmoredCar_Cost.text = empty;
                break;

            case BuildPlace.TowerType.ArmoredCar:

                if (!isMax)
                {
                    ArmoredCar_Cost.text = towerModels.ArmorCar_Cost[level].ToString();
                }
                else
                {
                    ArmoredCar_Cost.text = max;
                }


                Apc_Cost.text = empty;
                Tank_Cost.text = empty;
             


                break;

            case BuildPlace.TowerType.Tank:

                if (!isMax)
                {
                    Tank_Cost.text = towerModels.Tank_Cost[level].ToString();
                }
                else
                {
                    Tank_Cost.text = max;
                }


                ArmoredCar_Cost.text = empty;
                Apc_Cost.text = empty;



                break;

            

            // An empty place has level -1 + 1 = 0, so all three labels show first-tier prices.
            default:

                Apc_Cost.text = towerModels.APC_Cost[level].ToString();
                Tank_Cost.text = towerModels.Tank_Cost[level].ToString();
                ArmoredCar_Cost.text = towerModels.ArmorCar_Cost[level].ToString();

                break;
        }

        // The sale label uses the same 70% truncation as sellTower.
        Sell_Cost.text = totalSellAmount.ToString();



    }

    /// <summary>
    /// Reads no buildLocation, so it can run with no place selected; it shows first-tier prices and
    /// blanks the sale price.
    /// </summary>
    public void ResetCostUI()
    {


        Apc_Cost.text = towerModels.APC_Cost[0].ToString();
        Tank_Cost.text = towerModels.Tank_Cost[0].ToString();
        ArmoredCar_Cost.text = towerModels.ArmorCar_Cost[0].ToString();
        Sell_Cost.text = " ";


    }

    /// <summary>
    /// A space here means no selection, unlike the dash UpdateCostUI uses for a type the place
    /// cannot take.
    /// </summary>
    public void EmptyCostUI()
    {
        string empty = " ";
        Apc_Cost.text = empty;
        Tank_Cost.text = empty;
        ArmoredCar_Cost.text = empty;
        Sell_Cost.text = empty;
    }

}

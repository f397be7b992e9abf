/*
 * Inspector data: arrays of prefabs, costs and ranges for each tower type (APC, Tank, armored
 * car), plus an empty tower prefab.
 */
using UnityEngine;

public class MasterBuilings : MonoBehaviour {

    public GameObject emptyTower;

    public GameObject[] APC_prefabs;
    public int[] APC_Cost;
    public int[] APC_Range;

    public GameObject[] Tank_prefabs;
    public int[] Tank_Cost;
    public int[] Tank_Range;

    public GameObject[] ArmorCar_prefabs;
    public int[] ArmorCar_Cost;
    public int[] ArmorCar_Range;
}

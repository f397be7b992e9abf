/*
 * Spawns a prefab at a node of this object's path and parents it here, so the enemy's Start reads
 * the same path back. The spawn point is the last node tagged "SpawnLoc", or the first node if
 * none has that tag.
 */
using System.Collections.Generic;
using UnityEngine;

public class TDSpawn : MonoBehaviour
{
    public List<GameObject> path = new List<GameObject>();
    private readonly string spawnLoc = "SpawnLoc";

    public void Spawn(GameObject prefab)
    {
        GameObject start = path[0];

        for(int i = 0; i < path.Count; i++)
        {
            if(path[i].tag == spawnLoc)
            {
                start = path[i];
            }
        }

        GameObject newEnemy = Instantiate(prefab, start.transform.position, Quaternion.identity) as GameObject;

        newEnemy.transform.parent = this.gameObject.transform;

        TDEnemy ai = newEnemy.GetComponent<TDEnemy>();

        ai.nodes = path;
    }

}

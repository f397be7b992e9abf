/*
 * Once StartGame is called, spawns enemies at objects tagged Spawn on two timers: when
 * curZombieTimer runs out, one random prefab at one random spawn point, and when waveTimer runs
 * out, one random prefab at every spawn point. Both timers count down by frame time and reset to
 * their configured intervals after firing.
 */
using System.Collections.Generic;
using UnityEngine;
using FlipWebApps.BeautifulTransitions.Scripts.DisplayItem;


public class TriSpawner : MonoBehaviour
{

    public GameObject[] zombies;
    public float timeBetweenZombies;
    public float curZombieTimer;

    public float timeUntilWave;
    public float waveTimer;

    public List<TDSpawn> spawns = new List<TDSpawn>();

    public bool isGameStarted;

    void Awake()
    {

        isGameStarted = false;
        // Timers start full and only count down after StartGame, so the first single spawn and the
        // first wave each wait a whole interval.
        waveTimer = timeUntilWave;
        curZombieTimer = timeBetweenZombies;

        GameObject[] go = GameObject.FindGameObjectsWithTag("Spawn");

        for(int i = 0; i < go.Length; i++)
        {
            spawns.Add(go[i].GetComponent<TDSpawn>());
        }

    }

    void Update()
    {
        SpawnEnemies();

    }

    public void SpawnEnemies()
    {


        if (isGameStarted)
        {
            curZombieTimer -= Time.deltaTime;
            waveTimer -= Time.deltaTime;
            rndSpawn();
            TriSpawn();
        }

    }

    void rndSpawn()
    {
        if (curZombieTimer <= 0)
        {


            // The integer Random.Range excludes its upper bound, giving 0 to Count - 1; both
            // spawns and zombies must be non-empty.
            int rnd = UnityEngine.Random.Range(0, spawns.Count);
            int enemyType = UnityEngine.Random.Range(0, zombies.Length);

            spawns[rnd].Spawn(zombies[enemyType]);

            // Reset rather than reduced by the interval, so any overshoot from a long frame is
            // dropped.
            curZombieTimer = timeBetweenZombies;
        }
    }

    void TriSpawn()
    {
        if (waveTimer <= 0)
        {

            for (int i = 0; i < spawns.Count; i++)
            {
                int enemyType = UnityEngine.Random.Range(0, zombies.Length);

                spawns[i].Spawn(zombies[enemyType]);
            }
            waveTimer = timeUntilWave;
        }



    }

    public void StartGame(GameObject go)
    {
        isGameStarted = true;
        StartCoroutine(DisplayItemHelper.SetActiveAnimated(go, false));

    }

}

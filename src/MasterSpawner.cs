using System.Collections.Generic;
using UnityEngine;
using FlipWebApps.BeautifulTransitions.Scripts.DisplayItem;

/// <summary>
/// Holds the level's waves and plays them strictly one after another; nothing spawns until
/// StartSpawning sets isSpawning.
/// </summary>
[System.Serializable]
public class MasterSpawner : MonoBehaviour
{
    [SerializeField]
    public List<Wave> numberOfWaves = new List<Wave>();

    private int waveNumber;
    private LevelEndTransition gameOver;
    private TowerGameMaster gm;
    private bool isSpawning;

    /// <summary>
    /// A wave runs its sub-waves in list order from spawnLoc, and only the active sub-wave is
    /// updated each frame.
    /// </summary>
    [System.Serializable]
    public class Wave
    {

        [Tooltip("Stating Spawn Point for this Wave")]
        public GameObject spawnLoc;

        [SerializeField]
        [Tooltip("The number of subwaves you want for this wave, it can be just 1")]
        public List<subWave> SubWaves = new List<subWave>();

        private int activeSubWave;

        //checks to see if the wave is done!
        [HideInInspector]
        public bool isDone;

        public void Start()
        {
            isDone = false;
            activeSubWave = 0;
        }

        public void Update()
        {
            // A wave with no sub-waves counts as done at once.
            if(SubWaves.Count == 0)
            {
                isDone = true;
                return;
            }

            //Checks to see if intial subwave is done, move to the next subwave
            if(SubWaves[activeSubWave].isDone)
            {
                // The bounds check below must come before the sub-wave is indexed again, because
                // this can step one past the last entry.
                activeSubWave++;
            }

            //checks to see if all the subwaves are done, if they are, the wave is done!
            if (activeSubWave >= SubWaves.Count)
            {
                Debug.Log("FINISHED WAVE");
                isDone = true;
                return;
            }

            //updates the current subwave
            SubWaves[activeSubWave].Update(spawnLoc);

        }
    }

    /// <summary>
    /// Inspector values are consumed at runtime: delayStart and numOfEnemies both count down as the
    /// sub-wave plays.
    /// </summary>
    [System.Serializable]
    public class subWave
    {

        [Tooltip("The enemy you want to spawn for this part of the wave")]
        public GameObject enemyPrefab;

        [Tooltip("Number of enemies you want for this part of the wave")]
        public float numOfEnemies;

        [Tooltip("Number of seconds before the wave starts")]
        public float delayStart;

        [Tooltip("Number of seconds you want inbetween the enemies spawning")]
        public float inBetweenEnemies;

        //Every subwave needs the ability to start and don
        //these define it.
        [HideInInspector]
        public bool isDone;

        private float spawnTimer;

        public void Update(GameObject spawnLoc)
        {

            //checks to see if the prefab is set (if num of enemies = 0 it doenst matter)
            if(enemyPrefab == null)
            {
                // A missing prefab ends the sub-wave; the warning only appears when enemies were
                // expected.
                isDone = true;
                if(numOfEnemies > 0)
                {
                    Debug.LogWarning("No enemy prefab for this sub wave");
                }
                
                return;
            }

            if(numOfEnemies == 0)
            {
                isDone = true;
                return;
            }

            //if some one has setup a delay start, we no longer want to spawn!
            if(delayStart > 0 || isDone)
            {
                // Spawning starts on the first frame after the delay reaches zero or below, and a
                // finished sub-wave returns here before it can spawn again.
                delayStart-= Time.deltaTime;
                return;
            }

            //check to see if we need to spawn another enemy
            SpawnCheck(spawnLoc);

        }

        private void SpawnCheck(GameObject spawnLoc)
        {
            //checks to see if we need to spwan!
            if(spawnTimer <= 0)
            {
                spawnTimer = inBetweenEnemies;
                Spawn(spawnLoc);
            }
            else
            {
                spawnTimer -= Time.deltaTime;
            }
        }


        private void Spawn(GameObject spawnLoc)
        {
            //spawns enemy
            GameObject enemy = Instantiate(enemyPrefab, spawnLoc.transform.position, Quaternion.identity) as GameObject;

            //parents to spawn for organization
            enemy.transform.SetParent(spawnLoc.transform);

            // numOfEnemies is a float, so a count of 2.5 spawns three enemies: 2.5, 1.5, 0.5, then
            // -0.5.
            numOfEnemies -= 1;

            //if the number of enemies has reached or gone past the limit, this sub wave is done!
            if(numOfEnemies <= 0)
            {
                Debug.Log("FINISHED SUB-WAVE");
                isDone = true;
            }

        }
    }
    void Start()
    {
        isSpawning = false;

        GameObject go = GameObject.FindGameObjectWithTag("Transitions");

        gameOver = go.GetComponent<LevelEndTransition>();

        // Get Ref. to GM
        gm = GameObject.FindGameObjectWithTag("GameMaster").GetComponent<TowerGameMaster>();

        if (numberOfWaves.Count <= 0)
        {
            Debug.LogWarning("There are no waves setup");
            return;
        }

        waveNumber = 0;
        numberOfWaves[waveNumber].Start();
        
    }
    void Update()
    {
        // Waits here until the start button calls StartSpawning.
        if (!isSpawning)
        {
            return;
        }
        

        // Spawning and the end check halt while the level end panel is showing.
        if(!gameOver.showing)
        {
            //Spawning waves if the number of waves are not done
            if(waveNumber < numberOfWaves.Count)
            {
                numberOfWaves[waveNumber].Update();
                
                
                if (numberOfWaves[waveNumber].isDone)
                {
                    waveNumber++;
                }
            }
            else
            {
                //We no longer need to spawn, so we need to check when all enemies are out
                if(gm.enemies.Length == 0)
                {
                    gameOver.DisplayGameOverPanel();
                }
            }

            
        }
    }

    //helper method for when the button is pressed, to tell the spawner to spawn
    public void StartSpawning(GameObject go)
    {
        isSpawning = true;
        gm.FadeOutGO(go);
    }



}

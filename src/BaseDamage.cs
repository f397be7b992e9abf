/*
 * Acts as the base's hit zone. When a collider tagged Monster or Enemy enters the trigger, that
 * enemy takes a million damage and the game master, found by tag in Start, takes the enemy's
 * damage value.
 */
using UnityEngine;

public class BaseDamage : MonoBehaviour {

    public TowerGameMaster gm;

    private int million = 1000000;

	// Use this for initialization
	void Start ()
    {
        gm = GameObject.FindGameObjectWithTag("GameMaster").GetComponent<TowerGameMaster>();
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Monster" || other.tag == "Enemy")
        {

            Debug.Log("Enemy Damaging Tower");

            TDEnemy enemy = other.GetComponent<TDEnemy>();

            enemy.TakeDamage(million);
            gm.TakeDamage(enemy.damage);
        }
    }
}

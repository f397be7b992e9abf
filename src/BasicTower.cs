using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on each tower prefab with its range trigger. It keeps the enemies inside the range and fires
/// its bullet at one of them every fireRate seconds.
/// </summary>
public class BasicTower : MonoBehaviour {

    public List<GameObject> monsters = new List<GameObject>();
    public GameObject bulletPrefab;
    public float damage;
    public float fireRate;

    private float fireTimer;

	void Update ()
    {
        // Unity sends no exit for a destroyed enemy, so those entries are dropped here.
        monsters.RemoveAll(monster => monster == null);

        fireTimer -= Time.deltaTime;
        if (fireTimer > 0)
        {
            return;
        }

        foreach (GameObject monster in monsters)
        {
            TDEnemy enemy = monster.GetComponent<TDEnemy>();

            // An enemy the bullets in flight will already kill is not fired at again.
            if (!enemy.isDead && enemy.predictedDamage < enemy.health)
            {
                Fire(enemy);
                fireTimer = fireRate;
                return;
            }
        }
	}

    void Fire(TDEnemy enemy)
    {
        // Parented under the tower, as Bullet reads the tower's list back from its parent.
        GameObject bullet = Instantiate(bulletPrefab, transform.position, Quaternion.identity) as GameObject;
        bullet.transform.SetParent(transform);

        Bullet b = bullet.GetComponent<Bullet>();
        b.target = enemy.transform;
        b.damage = damage;
        enemy.predictedDamage += damage;
    }

    void OnTriggerEnter(Collider other)
    {
        if ((other.tag == "Monster" || other.tag == "Enemy") && !monsters.Contains(other.gameObject))
        {
            monsters.Add(other.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        monsters.Remove(other.gameObject);
    }
}

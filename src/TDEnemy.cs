/*
 * Moves an enemy along a list of waypoint objects, turns it toward the current one, and drives
 * attack and death animations through its Animator. Start reads the path from the TDSpawn on this
 * object or an ancestor, and each physics step moves the enemy until the last node is within
 * reach, then switches the animator to attacking. TakeDamage calls Dead only on the first drop to
 * zero or below, which credits money and a kill to the shared TowerGameMaster and starts a
 * one-second countdown before the object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class TDEnemy : MonoBehaviour
{
    public bool isDead;

    public float speed;
    public float rotationSpeed;

    public int worth;
    public int damage;

    private float despawnTimer;

    public List<GameObject> nodes = new List<GameObject>();
    public float health;
    public float predictedDamage;
    /// <summary>
    /// A node counts as reached within this distance, measured with the node raised or lowered to
    /// the enemy's own height.
    /// </summary>
    readonly float stoppingDistance = 1f;

    int index;
    TowerGameMaster GM;

    private bool moving;
    private bool attacking;
    private Animator anim;

    void Awake()
    {
        GM = GameObject.FindGameObjectWithTag("GameMaster").GetComponent<TowerGameMaster>();
    }

    void Start ()
    {
        // Replaces any list set by TDSpawn.Spawn with the parent's path, so a TDSpawn on this
        // object or an ancestor is required.
        nodes = GetComponentInParent<TDSpawn>().path;
        index = 0;
        anim = GetComponent<Animator>();
        isDead = false;
        moving = true;
        attacking = false;
        despawnTimer = 1f;
    }

    void FixedUpdate()
    {
        if (isDead)
        {
            Despawn();
        }

        Move();

    }


    public void TakeDamage(float dmg)
    {
        health -= dmg;

        // The isDead check stops hits landing during the despawn delay from paying out worth and
        // kills again.
        if (health <= 0 && !isDead)
        {
            Dead();
        }
    }

    public void Dead()
    {
        GM.AddMoney(worth);
        GM.kills++;
        isDead = true;
        anim.SetBool("isDead", true);
    }

    public void Despawn()
    {
        if (despawnTimer <= 0)
        {
            Destroy(this.gameObject);
        }

        despawnTimer -= Time.deltaTime;
    }

	public void Move ()
    {
        if (isDead)
        {
            return;
        }

        if(moving)
        {
            
            // The target takes the node's x and z but the enemy's own y, so nodes at other heights
            // never lift or lower the enemy.
            transform.position = Vector3.MoveTowards(this.transform.position, new Vector3(nodes[index].transform.position.x, transform.position.y, nodes[index].transform.position.z), speed * Time.deltaTime);
            //each index, need to check to see if enemy is close. 
            float distance = Vector3.Distance(transform.position, new Vector3(nodes[index].transform.position.x, transform.position.y, nodes[index].transform.position.z));

            //Checks to see if the distance between the enemy and the node is correct
            if (distance <= stoppingDistance)
            {

                //Checks to see if the enemy has reaached the end of the nodes.
                if (index < nodes.Count - 1)
                {
                    // The index advances before Rotate, so the enemy turns toward the next node at
                    // once; with 3 nodes, reaching index 2 stops movement instead.
                    index++;

                }
                else
                {
                    moving = false;
                }
            }

                Rotate(nodes[index].transform);

            
        }
        else if(!attacking)
        {
            // Runs once, since attacking stays true afterwards, so the animator flag is set only
            // on the first step after arrival.
            attacking = true;
            anim.SetBool("isAttacking", attacking);
        }
        
    }

    public void Rotate(Transform target)
    {
        Vector3 direction = target.position - transform.position;

        // The turn rate is rotationSpeed, in radians per second.
        float speed_Rot = rotationSpeed * Time.deltaTime;


        // A magnitude delta of 0 keeps the direction at the length of transform.forward.
        Vector3 newDirection = Vector3.RotateTowards(transform.forward, direction, speed_Rot, 0);
        transform.rotation = Quaternion.LookRotation(newDirection);
    }

    


}

/*
 * Walks an enemy along the node path of the TDSpawn above it, then switches its animator to
 * attacking once the last node is reached. The first drop of health to zero or below pays worth to
 * the game master, counts a kill and starts the death animation. The object is destroyed when
 * despawnTimer runs out.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public bool isDead;

	//speed stats
	public float speed, rotationSpeed;
	
	//stay here after reaching the final target
	readonly float stoppingDistance = 1;
    
	//used to destroy enemy after death
	public int worth;
	/// <summary>
	/// Seconds left after death before the object is destroyed. Start sets it to 1.
	/// </summary>
	float despawnTimer;

	//stales
	public float health;
	public float predictedDamage;

	//movemnet easer
	public System.Collections.Generic.List<GameObject> nodes = new System.Collections.Generic.List<GameObject>();
	int index;
    bool moving;

    bool attacking;


    //animator
    Animator anim;

    TowerGameMaster GM;

	/// <summary>
	/// Needs a TDSpawn on this object or a parent, and an object tagged GameMaster, both when Awake
	/// runs.
	/// </summary>
	void Awake()
	{
        GM = GameObject.FindGameObjectWithTag("GameMaster").GetComponent<TowerGameMaster>();

        //get the path to follow
        nodes = this.gameObject.GetComponentInParent<TDSpawn>().path;
	}

	// Use this for initialization
	void Start ()
	{
        index = 0;

        anim = GetComponent<Animator>();

        isDead = false;
        
        this.moving = true;
        this.attacking = false;

        // Health is forced to 50 here, which overrides any Inspector value.
        health = 50;
			
		despawnTimer = 1;
	}
	
	void FixedUpdate ()
	{
        if(isDead)
            Despawn();

        Move();
    }

	public void TakeDamage(float dmg)
	{
		this.health -= dmg;
		// The !isDead check stops a further hit on a dead enemy from paying money and counting a
		// kill a second time.
		if(this.health <= 0 && !isDead)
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
		// The check runs before the decrement. With a timer of 1 and 0.02 s steps, the object is
		// destroyed on about the 51st call after death.
		if(despawnTimer <= 0)
		{
			Destroy(this.gameObject);
		}
		despawnTimer-=Time.deltaTime;
	}

	public void Move()
	{
        if (isDead)
            return;

        if (moving)
        {
            //move towards the closest node
            transform.position = Vector3.MoveTowards(transform.position, 
                new Vector3(nodes[index].transform.position.x, this.transform.position.y, nodes[index].transform.position.z) , 
                speed*Time.deltaTime);

            //once close then head to next node
            float distance = Vector3.Distance(transform.position,
                new Vector3(nodes[index].transform.position.x, this.transform.position.y, nodes[index].transform.position.z));

            // Both points share the enemy's own y, so a node counts as reached within one unit on
            // the flat plane.
            if (distance <= stoppingDistance)
            {
                if (index < nodes.Count - 1)
                {
                    index++;
                }
                else
                {
                    // With moving false, the next Move call sets attacking and the animator flag
                    // once.
                    moving = false;
                }
            }

            //rotate to face target
            Rotate(nodes[index].transform);
        }
        else if(!attacking)
        {
            attacking = true;

            anim.SetBool("isAttacking", attacking);
        }
	}

	public void Rotate(Transform target)
	{
		Vector3 dir = target.transform.position - transform.position;

		float step = rotationSpeed * Time.deltaTime;

		// A magnitude delta of 0 keeps the forward length. Only the angle changes, by at most
		// rotationSpeed radians per second, and the angle includes any height difference to the
		// node.
		Vector3 newDir = Vector3.RotateTowards(this.transform.forward, dir, step, 0.0f);
		this.transform.rotation = Quaternion.LookRotation(newDir);
	}
}

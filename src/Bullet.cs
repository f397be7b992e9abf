/*
 * A projectile that homes on its target's x and z at its own height, re-aiming and setting its
 * rigidbody velocity on every physics step. It destroys itself once the target is gone. target
 * must be set before Start runs. On its first hit on a Monster or Enemy it deals damage, removes a
 * dead enemy from the parent BasicTower's monsters list, clears the target's predictedDamage and
 * destroys itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	public Transform target;
	public float speed = 30f;    

	public float damage;
    /// <summary>
    /// Destroy takes effect at the end of the frame, so this flag stops a second overlap in that
    /// frame from dealing damage twice.
    /// </summary>
    private bool triggered;

    private Vector3 targetPos;

	// Use this for initialization
	void Start ()
	{
        triggered = false;
        rotate();
	}
	
	void FixedUpdate ()
	{
		if ( target != null ) {
            rotate();

			Vector3 bulletTarget = targetPos - transform.position;
			this.GetComponent<Rigidbody>().velocity = bulletTarget.normalized * speed;
			return;
		} else {
            Destroy(this.gameObject);
            return;
		}
	}

    void rotate()
    {
        targetPos = new Vector3(target.transform.position.x, transform.position.y, target.transform.position.z);
        Vector3 dir = targetPos - transform.position;

        transform.rotation = Quaternion.LookRotation(dir);
    }

	void OnTriggerEnter(Collider other){
		if((other.tag =="Monster" || other.tag == "Enemy") && !triggered){

            triggered = true;
            TDEnemy enemy = other.GetComponent<TDEnemy>();
            
            enemy.TakeDamage(damage);

			if(enemy.isDead || enemy.health <= 0)
			{
				transform.parent.GetComponent<BasicTower>().monsters.Remove(enemy.gameObject);
			}

            target.GetComponent<TDEnemy>().predictedDamage = 0;

            Destroy(this.gameObject);

		} else {
			return;
		}
	}
}

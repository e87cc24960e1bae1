/*
 * Launches a rocket with a large initial push and keeps thrusting along its forward axis; any
 * collision destroys it, first damaging an Enemy if it hit one.
 */
using UnityEngine;

public class RocketScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<Rigidbody>().AddForce(transform.forward * 1000000 * Time.deltaTime);
	}
	
	// Update is called once per frame
	void Update () {

        GetComponent<Rigidbody>().AddForce(transform.forward * 10000 * Time.deltaTime);
	}

    void OnCollisionEnter(Collision collision)
    {
        print(collision.transform.tag);
        if (collision.transform.tag == "Enemy")
        {
            collision.gameObject.GetComponent<EnemyManager>().TakeDamage();
            
            // Detaching children before destroying lets child objects outlive the rocket.
            transform.DetachChildren();
            Destroy(gameObject);
        }
        else {
            transform.DetachChildren();
            Destroy(gameObject);
        }
    }
}

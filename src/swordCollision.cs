/*
 * Lets the sword trigger an enemy's Die animation and cut a chain by disabling its
 * DistanceJoint2D.
 */
using UnityEngine;

public class swordCollision : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Enemy")
        {
            collision.gameObject.GetComponent<Animator>().SetBool("Die", true);
        }
        if (collision.gameObject.tag == "Chain")
        {
            collision.gameObject.GetComponent<DistanceJoint2D>().enabled = false;
        }
    }
}

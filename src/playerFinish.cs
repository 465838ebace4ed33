/*
 * Ends the level when the player reaches this trigger.
 */
using UnityEngine;

public class playerFinish : MonoBehaviour {


    public GameObject levelFinish;

    void OnTriggerEnter2D( Collider2D collision ){

		if(collision.gameObject.tag=="Player"){
            gameManager.playerInstance.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            gameManager.playerInstance.playerInvincible = true;
            Instantiate(levelFinish);
            soundManager.playFinish();
            // Disabling the collider stops a second entry from spawning another finish screen.
            GetComponent<BoxCollider2D>().enabled = false;
        }
        
    }
}

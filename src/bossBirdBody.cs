/*
 * Handles contact with the boss body. A Player is killed unless playerInvincible is set. A
 * Platform is replaced by 6 to 11 rubble pieces scattered inside its box bounds and is then
 * destroyed.
 */
using UnityEngine;

public class bossBirdBody : MonoBehaviour {

	int amountOfRubble;

	public GameObject rubble;

	void OnCollisionEnter2D(Collision2D collision) {
		if(collision.gameObject.tag == "Player") {
			if(!collision.gameObject.GetComponent<playerControl>().playerInvincible) {
				gameManager.playerDie();
			}
		} else if(collision.gameObject.tag == "Platform") {
			// The platform must carry a BoxCollider2D. The integer Random.Range excludes 12, while
			// the float ranges below can reach both edges.
			Bounds bounds = collision.gameObject.GetComponent<BoxCollider2D>().bounds;
			amountOfRubble = Random.Range(6,12);
			
			float left = bounds.center.x - bounds.extents.x;
			float right = bounds.center.x + bounds.extents.x;
			float up = bounds.center.y + bounds.extents.y;
			float down = bounds.center.y -  bounds.extents.y;

			float randomX = 0;  
			float randomY = 0;  

			for(int i = 0; i < amountOfRubble; i++) {
				randomX = Random.Range(left,right);
				randomY = Random.Range(down, up);
				
				Instantiate (rubble, new Vector2(randomX, randomY), Quaternion.identity);
			}
			
			Destroy(collision.gameObject);
		}
	}
}

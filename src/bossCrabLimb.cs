/*
 * Acts on trigger entry. A Player is killed without any invincibility check. A Stone or Platform
 * is broken into 6 to 11 rubble pieces within its box bounds and then destroyed. The two checks
 * are independent.
 */
using UnityEngine;

public class bossCrabLimb : MonoBehaviour {

	public GameObject rubble;
	int amountOfRubble;

	void OnTriggerEnter2D(Collider2D collision) {
		if(collision.gameObject.tag == "Player") {
			gameManager.playerDie();
		}
		if(collision.gameObject.tag == "Stone" || collision.gameObject.tag == "Platform") {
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

/*
 * Shatters any Stone or Platform that collides with the crab body into 6 to 11 rubble pieces,
 * scattered inside the object's BoxCollider2D bounds, and destroys the object.
 */
using UnityEngine;

public class bossCrabBody : MonoBehaviour {

	int amountOfRubble;

	public GameObject rubble;

	void OnCollisionEnter2D(Collision2D collision) {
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

/*
 * Handles collisions with the crab's hit zone. Both Stones and Platforms shatter into rubble and
 * are destroyed, but only a Stone can call crabBossAi.instance.doDamage(). After a damaging hit,
 * the public hit flag blocks further damage until Update has counted down 6 s.
 */
using UnityEngine;

public class bossCrabWeakness : MonoBehaviour {

	public GameObject rubble;
	/// <summary>
	/// The starting value of 15 is never used, because every collision overwrites it with a value
	/// from 6 to 11.
	/// </summary>
	int amountOfRubble = 15;

	public bool hit;
	float timeOut = 6f;
	
	void OnCollisionEnter2D(Collision2D collision) {
		if(collision.gameObject.tag == "Stone") {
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

			//IF NOT MAD, GET MAD ONE TIME
			if(!hit) {
				hit = true;
				crabBossAi.instance.doDamage();
			}
		} else if(collision.gameObject.tag == "Platform") {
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

	void Update() {
		if(hit) {
			timeOut -= Time.deltaTime;
			// The countdown resets to 6 when it ends, ready for the next hit.
			if(timeOut < 0) {
				hit = false;
				timeOut = 6f;
			}
		}
	}

	

	
}

/*
 * Handles a Platform hitting this collider. When the static hitTimeOut flag is clear, the hit sets
 * it, raises birdBossAi.hit and removes one health point. In every case the platform shatters into
 * rubble. Update counts down and then clears the flag, which fly() also reads before calming the
 * boss.
 */
using UnityEngine;

public class bossBirdWeakness : MonoBehaviour {

	public GameObject rubble;
	int amountOfRubble;

	public static bool hitTimeOut = false;
	/// <summary>
	/// When the countdown ends, it restarts at 8 whatever value was set here in the inspector.
	/// </summary>
	public float timeOut = 8f;
	// Use this for initialization
	
	void Awake() {
		hitTimeOut = false;
	}

	void OnCollisionEnter2D(Collision2D collision) {
		if(collision.gameObject.tag == "Platform") {
			// A platform that lands during the window still shatters but deals no damage.
			if(!hitTimeOut) {
				hitTimeOut = true;
				birdBossAi.hit = true;
				birdBossAi.health --;
			}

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
		if(hitTimeOut) {
			timeOut -= Time.deltaTime;
			if(timeOut < 0) {
				hitTimeOut = false;
				timeOut = 8f;
			}
		}
	}


}

/*
 * Trigger handler that reacts to contacts by tag. It kills a player who is not invincible, breaks
 * Stone or Platform objects into scattered rubble, and takes damage from a spike ball that has not
 * hit yet. A struck ball is marked hit so it counts once. dropThaBall then pins it vertically for
 * half a second before it falls as a trigger.
 */
using UnityEngine;
using System.Collections;

public class dragonBossBody : MonoBehaviour {

	public GameObject rubble;
	public AudioClip ballHit;

	private int amountOfRubble;

	void OnTriggerEnter2D(Collider2D collision) 
	{
		if (collision.gameObject.tag == "Player" && !collision.gameObject.GetComponent<playerControl>().playerInvincible) {
			gameManager.playerDie ();
		}

		if (collision.gameObject.tag == "Stone" || collision.gameObject.tag == "Platform") {
			Bounds originalPlatform = collision.gameObject.GetComponent<BoxCollider2D> ().bounds;

			// The integer overload of Random.Range excludes its upper bound, so 6 to 11 pieces
			// spawn.
			amountOfRubble = Random.Range (6, 12);

			// The broken object's box-collider bounds form the spawn rectangle, and each piece
			// gets a uniform random point inside it.
			float minX = originalPlatform.center.x - originalPlatform.extents.x;
			float maxX = originalPlatform.center.x + originalPlatform.extents.x;

			float maxY = originalPlatform.center.y + originalPlatform.extents.y;
			float minY = originalPlatform.center.y - originalPlatform.extents.y;

			float x = 0f;
			float y = 0f;

			for (int i = 0; i < amountOfRubble; i++) {

				x = Random.Range (minX, maxX);
				y = Random.Range (minY, maxY);

				Instantiate (rubble, new Vector2 (x, y), Quaternion.identity);
			}

			// The bounds were copied above, so destroying the object here does not affect the
			// rubble positions.
			Destroy (collision.gameObject);
		}

		if (collision.gameObject.tag == "SpikeBall" && !collision.gameObject.GetComponent<spikeBall>().hit) {

			soundManager.playSound (ballHit);

			// Marking the ball before dealing damage makes any later trigger contact from the same
			// ball skip this branch.
			collision.gameObject.GetComponent<spikeBall>().hit = true;

			DragonBossAi.instance.doDamage ();
			StartCoroutine (dropThaBall (collision.gameObject.GetComponent<Rigidbody2D>(),collision.gameObject.GetComponent<CircleCollider2D>()));
		}
	}

	IEnumerator dropThaBall(Rigidbody2D ball, CircleCollider2D circle) 
	{

		ball.constraints = RigidbodyConstraints2D.FreezePositionY;

		yield return new WaitForSeconds (0.5f); 

		// The second assignment replaces the first, leaving only rotation frozen so the ball
		// drops; as a trigger it no longer gets a physical collision response.
		ball.constraints = RigidbodyConstraints2D.None;
		ball.constraints = RigidbodyConstraints2D.FreezeRotation;
		circle.isTrigger = true;
	}

}

/*
 * Drives a walking crab enemy that moves sideways at a fixed speed and kills the player on contact
 * while deadly is set. Update polls the Animator's "Die" flag; once it is set, Update starts die()
 * and disables itself, and shrink() then pops the crab, spawns diePoof, counts the kill in
 * gameManager and grants achievements. Otherwise the crab reverses at ledges when dontFallOff is
 * on, or when something hits its side. A "Stone" landing on top flattens it, and crabExplode
 * removes it at once; neither path adds to crabCount.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class crabAI : MonoBehaviour {
	
	int direction = 1;
	float maxSpeed = 2f;
	Animator anim;
	public bool dontFallOff;
	public bool crabShouldMove;
	public GameObject diePoof;
	/// <summary>
	/// die() and crabExplode clear deadly, so a dying crab no longer kills the player; flatten
	/// leaves it set.
	/// </summary>
	bool groundAhead = true, deadly = true;
	
	void Awake()
	{
		anim = GetComponent <Animator> ();
	}
	
	void Update () 
	{
		if (dontFallOff) 
		{
			// Casts 2 units down from a point one unit ahead; no hit means a ledge, so Update
			// turns around. groundAhead stays true while dontFallOff is off.
			groundAhead = Physics2D.Raycast (transform.position + new Vector3 (direction, 0f, 0f), - Vector2.up, 2f);
		}
		
		if (anim.GetBool ("Die")) 
		{
			StartCoroutine (die());
			// Disabling stops Update, so die() is started only once, while the coroutines it
			// launches keep running.
			this.enabled = false;
		}	
		else if (!groundAhead && dontFallOff) 
		{
			direction = -direction;
		}
		
		if (crabShouldMove) 
		{
			lookForPlayer ();
		} 
		else 
		{
			GetComponent <Rigidbody2D> ().velocity = Vector2.zero;
		}		
	}	
	
	void lookForPlayer()
	{
		// The vertical velocity is kept so gravity still acts; with direction -1, x becomes -2.
		GetComponent <Rigidbody2D> ().velocity = new Vector2 (maxSpeed * direction, GetComponent <Rigidbody2D> ().velocity.y);
	}

	public void crabExplode()
	{
		deadly = false;
		Instantiate (diePoof, new Vector3 (transform.position.x + 1.77f, transform.position.y + 1.31f), Quaternion.identity);
		Destroy (gameObject);
	}		
	
	IEnumerator die()
	{	
		deadly = false;
		StartCoroutine (shrink ());
		yield return null;
	}
		
	IEnumerator shrink()
	{	
		// Scale x grows at 5 per second until it reaches .85, then shrinks until it is zero or
		// below; y changes at 3 per second in step.
		while (transform.localScale.x < .85f) 
		{
			transform.localScale += new Vector3 (Time.deltaTime * 5f, Time.deltaTime * 3f, 0f);
			yield return new WaitForEndOfFrame();
		}
		
		while(transform.localScale.x > 0f) 
		{
			transform.localScale -= new Vector3 (Time.deltaTime * 5f, Time.deltaTime * 3f, 0f);
			yield return new WaitForEndOfFrame();
		}
			
		Instantiate (diePoof, new Vector3 (transform.position.x + 1.77f, transform.position.y + 1.31f), Quaternion.identity);
		gameManager.crabCount ++;
		if (gameManager.crabCount >= 1) 
		{
			AchievementManager.SetAchievement (AchievementManager.ACH.ACH_DEFEAT_1_CRAB);
		}
		if (gameManager.crabCount >= 15) 
		{
			AchievementManager.SetAchievement (AchievementManager.ACH.ACH_DEFEAT_15_CRABS);
		}
		Destroy (gameObject);
	}	
	
	void OnCollisionEnter2D(Collision2D collision)
	{		
		Vector3 contactPoint = collision.contacts [0].point;
		Vector3 center = GetComponent <Collider2D> ().bounds.center;
		Vector3 extents = GetComponent <Collider2D> ().bounds.extents;
		
		bool right  = contactPoint.x > center.x;
		bool left  = contactPoint.x < center.x;
		// For a center y of 0 and extents y of 1, the contact must be above y 0.5.
		bool above  = contactPoint.y > center.y + extents.y / 2;
		
		
		// A contact exactly at center.x sets neither flag, so the direction is kept; otherwise the
		// crab turns away from the side that was hit.
		if (right) 
		{
			direction = -1;
		}
		
		if (left) 
		{
			direction = 1;
		}
		
		if (above && collision.gameObject.tag == "Stone") 
		{
			StartCoroutine(flatten());
		}
		
		if (collision.gameObject.tag == "Player" && deadly == true && !collision.gameObject.GetComponent<playerControl>().playerInvincible) 
		{
			gameManager.playerDie ();
		}			
	}
	
	IEnumerator flatten()
	{
		CircleCollider2D col = GetComponent <CircleCollider2D>();
		// Height drops by 1 per second down to 0.1, and the collider radius drops by 5 per second,
		// clamped to between 0 and 2.
		while (transform.localScale.y > .1) 
		{
			transform.localScale -= new Vector3 (0f, Time.deltaTime);
			col.radius = Mathf.Clamp(col.radius - Time.deltaTime * 5f, 0f, 2f);
			yield return new WaitForEndOfFrame();
		}
		Instantiate (diePoof, new Vector3 (transform.position.x + 1.77f, transform.position.y + 1.31f), Quaternion.identity);
		Destroy (gameObject);
	}	
}

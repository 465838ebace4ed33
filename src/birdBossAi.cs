/*
 * Drives a flying boss through scripted waypoint paths with coroutines, chosen through the static
 * currentState field. Start launches an entry sequence, either the full path with intro or a short
 * one after a restart, and that sequence ends by requesting Fly. Update starts the coroutine for
 * any request other than Wait and then resets the state to Wait, so each coroutine runs until it
 * sets the next request itself. fly() watches the static hit flag that collision code raises, and
 * it switches to Die once the static health drops below 1. die() plays a fall, shakes the camera,
 * fades the music, grants achievements, spawns a gem and destroys the boss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class birdBossAi : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so it points at the most recently awoken boss.
	/// </summary>
	public static birdBossAi instance;

	public AudioClip deathShake;
	
	public enum State {
		Fly,
		Taunt,
		Wait,
		Die
	};

	Animator anim;

	public SpriteRenderer cloudsTop;
	public SpriteRenderer cloudsBottom;
	public GameObject playerSpawn;

	/// <summary>
	/// Static fields outlive scene reloads, which is why Awake and Start reset them. hit is raised
	/// by collision code elsewhere and consumed in fly().
	/// </summary>
	public static int direction = -1;
	public static int health = 3;
	public static bool hit;

	public Collider2D headCollider;

	bool mad;

	public GameObject gem;

	/// <summary>
	/// Any value other than Wait is a one-shot request that Update acts on within the same frame.
	/// </summary>
	public static State currentState;

	/// <summary>
	/// fly() reads movementPoints[0..6], entry() reads entryPoints[0..5], die() reads
	/// deathPoints[0..2] and entry() reads introPoint[0..2], so each array needs at least that many
	/// elements.
	/// </summary>
	public Transform[] movementPoints;
	public Transform[] entryPoints;
	public Transform[] deathPoints;
	public Transform[] introPoint;
	/// <summary>
	/// entry() waits in a loop while this is true, so outside code must clear it before the intro
	/// can continue.
	/// </summary>
	public bool displayingIntro;
		
	Transform startMarker;
	Transform endMarker;
 
	float startTime;
	float journeyLength;
	/// <summary>
	/// Movement speed in units per second. isMad doubles it, notMad halves it and adds 10, and die
	/// resets it to 20. For example, 20 becomes 40 after a hit and 30 after calming, then 60 after
	/// the next hit and 40 after calming, so the boss gets faster with each hit.
	/// </summary>
	float maxSpeed = 20f;

	void Awake() {
		instance = this;
		anim = GetComponent<Animator> ();
		health = 3;
		mad = false;
	}

	// Use this for initialization
	void Start () {
		// Wait keeps Update idle until the entry coroutine requests Fly.
		direction = -1;
		currentState = State.Wait;

		if (!sceneManager.levelRestarted) {
			StartCoroutine (entry ());
		} else {
			StartCoroutine (entryWithoutIntro ());
		}
	}

	// Update is called once per frame
	void Update () {
		switch (currentState) {
			case State.Fly:
				// StopAllCoroutines ends every coroutine on this behaviour, including an entry
				// sequence or a shake still running, before the new one starts.
				StopAllCoroutines ();
				StartCoroutine (fly ());
				break;
			case State.Taunt:
				StopAllCoroutines ();
				StartCoroutine (taunt ());
				break;
			case State.Die:
				StopAllCoroutines ();
				StartCoroutine (die ());
				break;
		}
		// Resetting here means a request starts its coroutine only once.
		currentState = State.Wait;
	}

	//PATH RELATED
	IEnumerator entry() {
		touchTools.enableTools (false);
		anim.SetBool("Fast", true);
		// Five legs over entryPoints[0..5], moving at twice maxSpeed (40 units per second at the
		// default speed).
		for(int i = 0; i <= 4; i++) {
			startMarker = entryPoints[i];
			endMarker = entryPoints[i+1];
	 
			startTime = Time.time; // Keep a note of the time the movement started.
			
			// Calculate the journey length.
			journeyLength = Vector3.Distance(startMarker.position, endMarker.position);
		 
			// distCovered is 0 here, so the first loop pass always runs. Vector2.Lerp clamps t to
			// 1, so the last frame lands exactly on the end marker. Converting through Vector2
			// also sets the z position to 0.
			float distCovered = (Time.time - startTime) * maxSpeed;
			float fracJourney = distCovered / journeyLength;

			while (fracJourney <= 1)
			{
				// Distance moved = time * speed.
				distCovered = (Time.time - startTime) * maxSpeed * 2;

				// Fraction of journey completed = current distance divided by total distance.
				fracJourney = distCovered / journeyLength;

				transform.position = Vector2.Lerp(startMarker.position, endMarker.position, fracJourney);
				yield return null;
			}

			float xScale = transform.localScale.x;
			float yScale = transform.localScale.y;
			// Legs 1 and 3 flip the sprite. Those same legs also set the size while keeping its
			// sign and push a cloud layer to sorting order -10.
			if((i+1)%2 == 0) {
				xScale *= -1;
			}

			if (i == 1) {
				xScale = Mathf.Sign(xScale) * 0.23f;
				yScale = 0.23f;
				cloudsTop.sortingOrder = -10;
			}
			if (i == 3) {
				xScale = Mathf.Sign(xScale) * 0.3f;
				yScale = 0.3f;	
				cloudsBottom.sortingOrder = -10;
			}

			transform.localScale = new Vector3(xScale, yScale, 1);


		}

		// The boss jumps to the fly path start before the intro moves, which use plain maxSpeed.
		transform.position = movementPoints[0].position;
		transform.localScale = new Vector3(0.3f,0.3f,1f);

		yield return StartCoroutine (LerpBetweenPoints (introPoint[0], introPoint[1]));
		levelIntro.displayIntro ();

		displayingIntro = true;
		while(displayingIntro) {
			yield return null;
		}

		yield return StartCoroutine (LerpBetweenPoints (introPoint[1], introPoint[2]));
		// The player is activated, and the camera looks for it 0.4 s later.
		this.playerSpawn.SetActive (true);
		yield return new WaitForSeconds (0.4f);
		GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<playerCam> ().findPlayer ();
		touchTools.enableTools (true);

		currentState = State.Fly;

	}

	/// <summary>
	/// The restart path skips all movement. fly() overrides this scale of 1 as soon as it starts.
	/// </summary>
	IEnumerator entryWithoutIntro() {
		anim.SetBool("Fast", true);
		touchTools.enableTools (false);
		this.playerSpawn.SetActive (true);
		yield return new WaitForSeconds (1f);
		GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<playerCam> ().findPlayer ();
		touchTools.enableTools (true);


		this.transform.localScale = new Vector3 (1f, 1f, 1f);
		cloudsTop.sortingOrder = -10;
		cloudsBottom.sortingOrder = -10;
		currentState = State.Fly;
		
	}

	IEnumerator fly() {
		transform.position = movementPoints[0].position;
		transform.localScale = new Vector3(0.3f,0.3f,1f);
		// Six legs, from movementPoints[i] to movementPoints[i+1] for i = 0..5.
		for(int i = 0; i <= 5; i++) {
			//SET START AND END MARKER
			startMarker = movementPoints[i];
			endMarker = movementPoints[i+1];

			startTime = Time.time; // Keep a note of the time the movement started.
			
			// Calculate the journey length.
			journeyLength = Vector3.Distance(startMarker.position, endMarker.position);
		 
			float distCovered = (Time.time - startTime) * maxSpeed;
        	float fracJourney = distCovered / journeyLength;

			while (fracJourney <= 1)
			{
				//WAIT IF BIRD IS HIT
				if(hit) {
					hit = false;
					isMad();
					yield return new WaitForSeconds(1f);
					startMarker = this.transform;
					endMarker = movementPoints[i+1];

					startTime = Time.time;
					journeyLength = Vector3.Distance(startMarker.position, endMarker.position);
				}
				// Distance moved = time * speed.
				distCovered = (Time.time - startTime) * maxSpeed;

				// Fraction of journey completed = current distance divided by total distance.
				fracJourney = distCovered / journeyLength;

				transform.position = Vector2.Lerp(startMarker.position, endMarker.position, fracJourney);

				yield return null;
			}

			//IF AI IS MAD AND NOT BEING TEMPORARILY INVINCIBLE, MAKE HIM CALM (ONLY REACH HERE WHEN LOOP IS OVER)
			if(mad && !bossBirdWeakness.hitTimeOut) {
				notMad();
			}
	
			//CHANGE SIZE WHEN REACHING CENTER
			if(i == 4) {
				this.transform.localScale = new Vector3(-0.3f,0.3f,1);
			} else if((i+1)%2 == 0){
				this.transform.localScale = new Vector3(this.transform.localScale.x * -1, 0.3f, 1);
			}

			//DIE IF HEALTH IS 0
			if(health < 1) {
				currentState = State.Die;
				yield break;
			}

		}

		// After six legs, this request makes Update restart the loop from point 0.
		currentState = State.Fly;
	}

	IEnumerator taunt() {
		float elapsed = 0.0f;
		float duration = 2f;
		float magnitude = 0.3f;
		Vector3 originalCamPos = Camera.main.transform.position;
		
		while (elapsed < duration){
			elapsed += Time.deltaTime;          
			float percentComplete = elapsed / duration;         
			// The shake has full strength for the first 75% of its time and then fades linearly to
			// zero. For example, at 87.5% the value is 4*0.875-3 = 0.5, so the damper is 0.5 and
			// the offsets are at most 0.15.
			float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
			
			// map value to [-1, 1]
			float x = Random.value * 2.0f - 1.0f;
			float y = Random.value * 2.0f - 1.0f;
			x *= magnitude * damper;
			y *= magnitude * damper;
			
			Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
			
			yield return null;
		}

		Camera.main.transform.position = originalCamPos;
	}

	IEnumerator cameraShake(float duration) {
		float elapsed = 0.0f;
		float magnitude = 0.3f;
		Vector3 originalCamPos = Camera.main.transform.position;
		
		while (elapsed < duration){
			// The camera position is read again every frame, so each offset builds on the last
			// one, and ClampCamera runs after each move. The final restore uses the position read
			// on the last frame.
			originalCamPos = Camera.main.transform.position;
			elapsed += Time.deltaTime;          
			float percentComplete = elapsed / duration;         
			float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
			
			// map value to [-1, 1]
			float x = Random.value * 2.0f - 1.0f;
			float y = Random.value * 2.0f - 1.0f;
			x *= magnitude * damper;
			y *= magnitude * damper;
			
			Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
			Camera.main.GetComponent<playerCam>().ClampCamera();

			yield return null;
		}

		Camera.main.transform.position = originalCamPos;
	}

	IEnumerator die() {

		// The player is made invincible for the whole death sequence.
		gameManager.playerInstance.playerInvincible = true;
		anim.SetTrigger("Die");
		anim.SetBool("Fall", true);
		maxSpeed = 20;

		//FALLING
		transform.position = deathPoints[0].position;
		this.transform.localScale = new Vector3(0.3f,0.3f,1f);
		for(int i = 0; i <= 1; i++) {
			//SET START AND END MARKER
			startMarker = deathPoints[i];
			endMarker = deathPoints[i+1];

			startTime = Time.time; // Keep a note of the time the movement started.
			
			// Calculate the journey length.
			journeyLength = Vector3.Distance(startMarker.position, endMarker.position);
		 
			float distCovered = (Time.time - startTime) * maxSpeed;
        	float fracJourney = distCovered / journeyLength;

			while (fracJourney <= 1)
			{
				// Distance moved = time * speed.
				distCovered = (Time.time - startTime) * maxSpeed;

				// Fraction of journey completed = current distance divided by total distance.
				fracJourney = distCovered / journeyLength;

				transform.position = Vector2.Lerp(startMarker.position, endMarker.position, fracJourney);

				yield return null;
			}

			// The second falling leg moves at half speed, 10 units per second.
			maxSpeed /= 2f;

		}
		
		//SHAKE CAMERA IN THE END
		anim.SetBool("Fall", false);
		float timeToDie = 4.5f;		
		// The shake runs alongside this loop, which lowers both music volumes by 0.01 each frame.
		// The fade therefore depends on the frame rate: going from 1 to 0 takes 100 frames.
		StartCoroutine(cameraShake( timeToDie ));

		while(timeToDie > 0) {
			timeToDie -= Time.deltaTime;
			soundManager.playBossDeath(deathShake);
			soundManager.instance.introSource.volume -= 0.01f;
			soundManager.instance.loopSource.volume -= 0.01f;
			yield return new WaitForEndOfFrame();
		}

		//GIVE ACHIEVEMENTS
		AchievementManager.SetAchievement(AchievementManager.ACH.ACH_DEFEAT_SECOND_BOSS);
		touchTools toolsInstance =  GameObject.FindGameObjectWithTag ("UI").GetComponent<touchTools>();
		// The difference between the starting count and the current count of the first tool is the
		// number of that tool used. Using three or fewer earns this achievement.
		if (toolsInstance.originalTools [0] - toolsInstance.numTools [0] <= 3) {
			AchievementManager.SetAchievement(AchievementManager.ACH.ACH_DEFEAT_SECOND_BOSS_XOBJECTS);
		}
		if (gameManager.toolsInstance.umbrella.activeSelf == false) { //BEAT BOSS WITHOUT COLLECTING UMBRELLA
			AchievementManager.SetAchievement(AchievementManager.ACH.ACH_DEFEAT_SECOND_BOSS_NO_UMBRELLA);
		}
				
		//CREATE GEM IN THE WORLD AND DESTROY BOSS
		Instantiate (gem,transform.position, Quaternion.identity);
		Destroy (this.gameObject);

		
	}

	/// <summary>
	/// Uses the shared marker fields and plain maxSpeed, without the doubling used in entry().
	/// </summary>
	IEnumerator LerpBetweenPoints(Transform pointA, Transform pointB) {
		startMarker = pointA;
		endMarker = pointB;

		startTime = Time.time; // Keep a note of the time the movement started.
		
		// Calculate the journey length.
		journeyLength = Vector3.Distance(startMarker.position, endMarker.position);
		
		float distCovered = (Time.time - startTime) * maxSpeed;
		float fracJourney = distCovered / journeyLength;

		while (fracJourney <= 1)
		{
			// Distance moved = time * speed.
			distCovered = (Time.time - startTime) * maxSpeed;

			// Fraction of journey completed = current distance divided by total distance.
			fracJourney = distCovered / journeyLength;

			transform.position = Vector2.Lerp(startMarker.position, endMarker.position, fracJourney);

			yield return null;
		}
	}

	void isMad() {
		anim.SetTrigger("Hit");
		// Every hit fires the Hit trigger. At health below 1, nothing else changes, so the final
		// hit neither speeds the boss up nor disables the head collider.
		if(health < 1) {
		} else {
			maxSpeed *= 2f;
			anim.SetBool("Mad", true);
			mad = true;
			// The head collider stays off until notMad runs at the end of a leg.
			headCollider.enabled = false;
		}
	}

	void notMad() {
		anim.SetBool("Mad", false);
		mad = false;
		maxSpeed /= 2f;
		maxSpeed += 10f;
		headCollider.enabled = true;
	}
}

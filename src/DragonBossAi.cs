/*
 * Runs the dragon boss fight as a state machine: Update turns each write to currentState into
 * exactly one coroutine, then resets the state to Wait. Each coroutine ends by writing the next
 * state, so after entry the loop is Run, Walk, Fire or Pound, OutOfBreath, and back to Run. The
 * dragon takes damage only through doDamage while Tired holds vulnerable true. Three hits drive
 * health below 1, and Update then starts die once. Shared values live in static fields (instance,
 * facing, currentState), which Awake and Start reset on each load.
 */
using UnityEngine;
using System.Collections;


public class DragonBossAi: MonoBehaviour {
	/// <summary>
	/// Static handle to the dragon that last ran Awake; hit reads health and anim through it.
	/// </summary>
	public static DragonBossAi instance;
	public Animator anim;

	public Transform fireOriginLeft;
	public Transform fireOriginRight;
	public Transform fireParent;
	public GameObject fire;

	private bool vulnerable;
	private bool pound;
	private int poundCounter;
	/// <summary>
	/// Set by groundPound so the next Run keeps the current facing instead of heading for the
	/// farther bound; runToOtherSide clears it again.
	/// </summary>
	private bool sameDirection;
	public GameObject entryBound;
	public GameObject otherBound;
	public GameObject playerSpawn;
	public GameObject rubble;


	private float maxSpeed = 4.0f;
	private float fireSpeed = 8.0f;
	private int numFire = 4;
	public GameObject gem;

	/// <summary>
	/// A value of -1 moves and fires toward negative x, and 1 toward positive x. Because it is
	/// static, Start resets it, and runToOtherSide flips it together with the sprite's x scale.
	/// </summary>
	public static int facing = -1;
	private int health = 3;
	private bool dying;

	public static State currentState;
	public bool displayingIntro;

	public enum State {
		Fire,
		OutOfBreath,
		Walk,
		Pound,
		Run,
		Wait,
		Entry
	}

	public AudioClip deathShake;
	public AudioClip fireBall;
	public AudioClip crash;

	/// <summary>
	/// Cached hash compared with shortNameHash to detect when the animator is back in its Walk
	/// state.
	/// </summary>
	private static int walkHash = Animator.StringToHash ("Walk");



	void Awake() {
		instance = this;
		health = 3;
	}

  void Start() {
		facing = -1;
		currentState = State.Wait;
		// On a restart, the walk-in delay, the intro and the opening volleys are skipped.
		if (sceneManager.levelRestarted) {
			StartCoroutine(entryWithoutIntro());
			return;
		}
		StartCoroutine (entry ());

  }

	void Update () {
		// While dying, the state is forced to Wait before the switch on every frame. No state
		// written by another coroutine can then reach StopAllCoroutines and cut die short.
		if (health < 1) {
			currentState = State.Wait;
			if (!dying) {
				dying = true;
				StartCoroutine (die ());
			}
		}

		// Each case stops every coroutine this component runs, including unfinished fire growth
		// and shakes, before starting the next one. A phase coroutine therefore sets currentState
		// as its last meaningful step.
		switch (currentState) {
		case State.Entry:
			StopAllCoroutines ();
			StartCoroutine (entry ());
			break;

		case State.Fire:
			StopAllCoroutines ();
			StartCoroutine (attack ());
			break;

		case State.OutOfBreath:
			StopAllCoroutines ();
			StartCoroutine (Tired ());
			break;

		case State.Walk:
			StopAllCoroutines ();
			StartCoroutine (walkOut ());
			break;

		case State.Pound:
			StopAllCoroutines ();
			StartCoroutine (groundPound ());
			break;

		case State.Run:
			StopAllCoroutines ();
			StartCoroutine (runToOtherSide (sameDirection));
			break;

		case State.Wait:
			break;
		}


		// Resetting to Wait makes each state write start its coroutine once, rather than
		// restarting it every frame.
		currentState = State.Wait;
	}

	/// <summary>
	/// Walks in at -maxSpeed/1.5 (about -2.67 units/s) for 4 s, shows the intro and waits each
	/// frame until displayingIntro is false again. It then fires three volleys 1.5 s apart.
	/// </summary>
	IEnumerator entry () {
		
		touchTools.enableTools (false);
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (-maxSpeed / 1.5f, 0.0f);
		anim.SetBool ("Walk", true);
		yield return new WaitForSeconds (4.0f);
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (0.0f, 0.0f);
		levelIntro.displayIntro();
		displayingIntro = true;
		while(displayingIntro) { yield return null; }
		anim.SetTrigger ("Fire");
		yield return new WaitForSeconds (0.5f);
		StartCoroutine (shootFire (facing));
		yield return new WaitForSeconds (1.5f);
		StartCoroutine (shootFire (facing));
		yield return new WaitForSeconds (1.5f);
		StartCoroutine (shootFire (facing));
		// Waits for the animator to reach Walk before moving. It then activates the player spawn
		// and waits for gameManager.playerInstance, so that findPlayer has a player to locate.
		while (anim.GetCurrentAnimatorStateInfo (0).shortNameHash != walkHash) { yield return null; }
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (maxSpeed * facing, 0.0f);
		playerSpawn.SetActive (true);
		while (gameManager.playerInstance == null) { yield return null; }
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<playerCam>().findPlayer();
		touchTools.enableTools (true);
		yield return new WaitForSeconds (2.0f);
		currentState = State.Run;
	}

	/// <summary>
	/// Same as entry, minus the 4 s walk-in, the intro and the volleys.
	/// </summary>
	IEnumerator entryWithoutIntro () {
		
		touchTools.enableTools (false);
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (-maxSpeed / 1.5f, 0.0f);
		anim.SetBool ("Walk", true);
		while (anim.GetCurrentAnimatorStateInfo (0).shortNameHash != walkHash) { yield return null; }
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (maxSpeed * facing, 0.0f);
		playerSpawn.SetActive (true);
		while (gameManager.playerInstance == null) { yield return null; }
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<playerCam>().findPlayer();
		touchTools.enableTools (true);
		yield return new WaitForSeconds (2.0f);
		currentState = State.Run;
	}

	/// <summary>
	/// Fires volleys at 0.5 s, 2 s and 3.5 s after the Fire trigger, then switches to OutOfBreath
	/// one second later.
	/// </summary>
	IEnumerator attack () {
		anim.SetTrigger ("Fire");
		yield return new WaitForSeconds (0.5f);
		StartCoroutine (shootFire (facing));
		yield return new WaitForSeconds (1.5f);
		StartCoroutine (shootFire (facing));
		yield return new WaitForSeconds (1.5f);
		StartCoroutine (shootFire (facing));
		yield return new WaitForSeconds (1f);
		currentState = State.OutOfBreath;
		yield return new WaitForEndOfFrame ();
	}

	/// <summary>
	/// Spawns numFire balls fanned 10 degrees apart at the origin on the facing side. With 4 balls,
	/// the left side uses z angles 25, 15, 5 and -5, and the right side uses their negatives.
	/// </summary>
	IEnumerator shootFire (int direction) {
		float angle = 25.0f;
		float grow = 2.0f;
		GameObject[] balls = new GameObject[numFire];
		for (int i = 0; i < numFire; i++) {
			if (direction < 0) {
				balls [i] = Instantiate (fire, fireOriginLeft.position, Quaternion.Euler(180.0f, 0.0f, angle - (i * 10)), fireParent);
			} else {
				balls [i] = Instantiate (fire, fireOriginRight.position, Quaternion.Euler(180.0f, 0.0f, -angle + (i * 10)), fireParent);
			}

			// Multiplying the x scale by direction mirrors the ball. The impulse along
			// transform.right is scaled by direction too, so a -1 volley is pushed the opposite
			// way.
			balls [i].transform.localScale = new Vector3 (fire.transform.localScale.x * direction, fire.transform.localScale.y, 1.0f);
			balls [i].GetComponent<Rigidbody2D> ().AddForce (balls [i].transform.right * fireSpeed * direction, ForceMode2D.Impulse);
		}
		soundManager.playSound (fireBall);
		// For 2 s of frame time, each ball grows 2% per frame until its absolute x scale reaches
		// 4. The factor is positive, so the mirrored sign is kept.
		while (grow > 0.0f) {
			for (int i = 0; i < balls.Length; ++i) {
				if (Mathf.Abs(balls[i].transform.localScale.x) < 4.0f) {
					balls [i].transform.localScale *= 1.02f;
				}
			}
			grow -= Time.deltaTime;
			yield return null;
		}

	}

	/// <summary>
	/// vulnerable is true only from here until the animator returns to Walk; this is the only
	/// window in which doDamage counts.
	/// </summary>
	IEnumerator Tired () {
		vulnerable = true;
		while (anim.GetCurrentAnimatorStateInfo (0).shortNameHash != walkHash) { yield return null; }
		vulnerable = false;
		currentState = State.Run;
	}

	/// <summary>
	/// When continueInDirection is false, the dragon faces the farther bound; otherwise it keeps
	/// its facing. The distances start as absolute values but are re-read as signed offsets. The
	/// run therefore lasts until x - otherBound.x &lt;= -5 when heading left, or x - entryBound.x
	/// &gt;= 5 when heading right.
	/// </summary>
	IEnumerator runToOtherSide (bool continueInDirection) {
		float distEntry = Mathf.Abs (this.transform.position.x - entryBound.transform.position.x);
		float distOther = Mathf.Abs (this.transform.position.x - otherBound.transform.position.x);
		if (!continueInDirection) {
			if (distOther > distEntry) {
				facing = -1;
			} else {
				facing = 1;
				distEntry = this.transform.position.x - entryBound.transform.position.x;
			}
		} else {
			if (facing == 1) {
				distEntry = this.transform.position.x - entryBound.transform.position.x;

			}
		}
		sameDirection = false;
		anim.SetBool ("Run", true);
		// Runs at three times maxSpeed, which is 12 units/s.
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (maxSpeed * facing * 3.0f, 0.0f);

		if (facing < 0) {
			while (distOther > -5.0f) {
				distOther = this.transform.position.x - otherBound.transform.position.x;
				yield return null;
			}
		} else {
			while (distEntry < 5.0f) {
				distEntry = this.transform.position.x - entryBound.transform.position.x;
				yield return null;
			}
		}
		soundManager.playSound (crash);
		// Waits for the whole half-second shake before stopping, so the dragon keeps its run
		// velocity during the shake.
		yield return StartCoroutine (cameraShake ());
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (0.0f, 0.0f);
		anim.SetBool ("Run", false);
		// Mirrors the sprite and reverses facing together, so the next walk and volleys go the
		// other way; y scale is set to 1.
		transform.localScale = new Vector3 (transform.localScale.x * -1, 1, 1f);
		facing = -facing;
		currentState = State.Walk;
	}

	/// <summary>
	/// Marks the next Run to keep direction and waits 2.6 s after the Pound trigger. It then breaks
	/// all platforms and stones and switches to OutOfBreath.
	/// </summary>
	IEnumerator groundPound () {
		
		sameDirection = true;
		anim.SetTrigger ("Pound");
		// Clears the armed pound so that walkOut counts down again.
		pound = false;
		yield return new WaitForSeconds (2.6f);
		yield return StartCoroutine (breakPlatforms ());
		yield return new WaitForSeconds (0.5f);
		currentState = State.OutOfBreath;

	}

	/// <summary>
	/// Walks for 4 s and then fires, or walks for 11 s and then pounds when pound is armed. Tracing
	/// from poundCounter 0: walk 1 goes to -1, resets to 1, arms pound and fires. Walk 2 pounds.
	/// Walk 3 goes to 0 and fires. Walk 4 arms again and fires, and walk 5 pounds.
	/// </summary>
	IEnumerator walkOut () {
		
		anim.SetBool ("Walk", true);
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (maxSpeed * facing, 0.0f);
		if (pound) {
			yield return new WaitForSeconds (11.0f);
			GetComponent<Rigidbody2D> ().velocity = new Vector2 (0.0f, 0.0f);
			currentState = State.Pound;
		} else {
			poundCounter--;
			if (poundCounter < 0) {
				poundCounter = 1;
				pound = true;
			}
			yield return new WaitForSeconds (4.0f);
			GetComponent<Rigidbody2D> ().velocity = new Vector2 (0.0f, 0.0f);
			currentState = State.Fire;
		}
	}

	/// <summary>
	/// Shakes the main camera for 0.5 s around its starting position, then restores it exactly. The
	/// damper keeps the full 0.3 magnitude for the first 75% and then fades linearly; at 87.5% it
	/// is 1 - (3.5 - 3) = 0.5.
	/// </summary>
	IEnumerator cameraShake() {
		float elapsed = 0.0f;
		float duration =  0.5f;
		float magnitude = 0.3f;
		Vector3 originalCamPos = Camera.main.transform.position;

		while (elapsed < duration) {
			
			elapsed += Time.deltaTime;          

			float percentComplete = elapsed / duration;         
			float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
			float x = Random.value * 2.0f - 1.0f;
			float y = Random.value * 2.0f - 1.0f;
			x *= magnitude * damper;
			y *= magnitude * damper;

			Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
			yield return null;
		}

		Camera.main.transform.position = originalCamPos;
	}
	/// <summary>
	/// Re-reads the camera position every frame and calls ClampCamera, so the shake rides on top of
	/// any camera movement. The final restore uses the last position read.
	/// </summary>
	IEnumerator cameraShake(float duration, float magnitude) {
		float elapsed = 0.0f;
		Vector3 originalCamPos = Camera.main.transform.position;

		while (elapsed < duration) {
			originalCamPos = Camera.main.transform.position;
			elapsed += Time.deltaTime;          

			float percentComplete = elapsed / duration;         
			float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
			float x = Random.value * 2.0f - 1.0f;
			float y = Random.value * 2.0f - 1.0f;
			x *= magnitude * damper;
			y *= magnitude * damper;

			Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
			Camera.main.GetComponent<playerCam> ().ClampCamera();
			yield return null;
		}

		Camera.main.transform.position = originalCamPos;
	}

	/// <summary>
	/// Replaces every object tagged Platform or Stone with 6 to 11 rubble pieces at random points
	/// inside its BoxCollider2D bounds, then destroys it. The integer Random.Range excludes 12, and
	/// each object needs a BoxCollider2D. The shake starts without being awaited.
	/// </summary>
	IEnumerator breakPlatforms () {
		GameObject[] plats = GameObject.FindGameObjectsWithTag ("Platform");
		GameObject[] stones = GameObject.FindGameObjectsWithTag ("Stone");
		soundManager.playSound (crash);
		StartCoroutine (cameraShake ());
		if (plats.Length > 0) {
			for (int i = 0; i < plats.Length; i++) {

				Bounds b = plats [i].GetComponent<BoxCollider2D> ().bounds;
				float minX = b.center.x - b.extents.x;
				float maxX = b.center.x + b.extents.x;
				float minY = b.center.y - b.extents.y;
				float maxY = b.center.y + b.extents.y;
				float nX = 0.0f;
				float nY = 0.0f;
				int amountOfRubble = Random.Range (6, 12);
				for (int j = 0; j < amountOfRubble; j++) {
					nX = Random.Range (minX, maxX);
					nY = Random.Range (minY, maxY);
					Instantiate (rubble, new Vector2 (nX, nY), Quaternion.identity);
				}
				Destroy (plats [i]);
			}
		}
		if (stones.Length > 0) {
			for (int i = 0; i < stones.Length; i++) {
				Bounds b = stones [i].GetComponent<BoxCollider2D> ().bounds;
				float minX = b.center.x - b.extents.x;
				float maxX = b.center.x + b.extents.x;
				float minY = b.center.y - b.extents.y;
				float maxY = b.center.y + b.extents.y;
				float nX = 0.0f;
				float nY = 0.0f;
				int amountOfRubble = Random.Range (6, 12);
				for (int j = 0; j < amountOfRubble; j++) {
					nX = Random.Range (minX, maxX);
					nY = Random.Range (minY, maxY);
					Instantiate (rubble, new Vector2 (nX, nY), Quaternion.identity);
				}
				Destroy (stones [i]);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Makes the player invincible, breaks the arena and shakes for 4.5 s. Meanwhile both music
	/// sources drop by 0.01 per frame, so how far they fade depends on frame rate.
	/// </summary>
	IEnumerator die () {
		gameManager.playerInstance.playerInvincible = true;
		anim.SetTrigger ("Die");
		StartCoroutine(breakPlatforms ());
		float timeToDie = 4.5f;
		StartCoroutine (cameraShake (timeToDie, 0.05f));
		while (timeToDie > 0.0f) {
			timeToDie -= Time.deltaTime;
			soundManager.playBossDeath (deathShake);
			soundManager.instance.introSource.volume -= 0.01f;
			soundManager.instance.loopSource.volume -= 0.01f;
			yield return new WaitForEndOfFrame ();
		}
		AchievementManager.SetAchievement(AchievementManager.ACH.ACH_DEFEAT_THIRD_BOSS);
		touchTools toolsInstance = GameObject.FindGameObjectWithTag ("UI").GetComponent<touchTools> ();
		// Tools used are originalTools minus numTools. The bonus achievement needs at most 5 of
		// tool 0 used and none of tool 2.
		if ((toolsInstance.originalTools[0] - toolsInstance.numTools [0] <= 5) && (toolsInstance.originalTools[2] - toolsInstance.numTools [2] <= 0)) {
			AchievementManager.SetAchievement (AchievementManager.ACH.ACH_DEFEAT_THIRD_BOSS_XOBJECTS);
		}
		Instantiate (gem, transform.position, Quaternion.identity);

		Destroy (gameObject);
	}

	/// <summary>
	/// Takes one health, jumps the animator to OutOfBreath halfway through and triggers Hit twice.
	/// After 3.5 s in total it returns to Run.
	/// </summary>
	IEnumerator hit () {
		
		instance.health--;
		anim.Play ("OutOfBreath", anim.GetLayerIndex("Base") , 0.5f);
		instance.anim.SetTrigger ("Hit");
		yield return new WaitForSeconds (0.5f);
		instance.anim.SetTrigger ("Hit");
		yield return new WaitForSeconds (3f);
		currentState = State.Run;
		yield return null;
	}


	/// <summary>
	/// Only the first call in a vulnerable window counts, because vulnerable is cleared before hit
	/// starts.
	/// </summary>
	public void doDamage () {
		if (vulnerable) {
			vulnerable = false;
			StartCoroutine (hit ());
		}
	}
}

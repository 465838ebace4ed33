/*
 * Runs the crab boss as a per-frame state machine: Update starts one coroutine for each state
 * write and resets the state to Wait. After entry, the cycle is Walk (crossing to the farther
 * bound while guarding), Defend, Shake (breaking platforms and stones), Attack, IdleWalk and back
 * to Walk. The Animator's Vulnerable bool is raised during entry, attack and idle walking.
 * doDamage takes one health on every call. Health and direction are static, so Awake and Start
 * reset them on each load.
 */
using UnityEngine;
using System.Collections;

public class crabBossAi : MonoBehaviour {
	public static crabBossAi instance;
	public bossCrabWeakness crabWeakness;
	public AudioClip deathShake;

	public enum State {
		Attack,
		Defend,
		Walk,
		Shake,
		IdleWalk,
		Wait
	}

	private Animator anim;
	public GameObject brokenArmThing;
	public GameObject entryBound;
	public GameObject otherBound;
	public GameObject playerSpawn;
	public GameObject rubble;
	/// <summary>
	/// Scratch value reused by breakPlatforms for each object's rubble count.
	/// </summary>
	private int amountOfRubble;
	private float maxSpeed = 4.0f;
	public GameObject gem;

	/// <summary>
	/// A value of -1 walks toward negative x, and 1 toward positive x; it is static, so Start
	/// resets it.
	/// </summary>
	public static int direction = -1;
	/// <summary>
	/// Static so that doDamage and Update share it. Awake sets it back to 3 because statics keep
	/// their value across a scene reload.
	/// </summary>
	public static int health = 3;
	private bool dying;

	public static State currentState;
	public bool displayingIntro = false;

	void Awake()
	{
		instance = this;
		anim = GetComponent<Animator>();
		health = 3;
	}

  void Start() {
		direction = -1;
		currentState = State.Wait;
		if (sceneManager.levelRestarted) {
			StartCoroutine(entryWithoutIntro());
			return;
		}
		StartCoroutine(entry());
  }

	/// <summary>
	/// Once health is below 1 the state is held at Wait every frame and die is started once.
	/// </summary>
	void Update () {
		if (health < 1) {
			currentState = State.Wait;
			if (!dying) {
				dying = true;
				StartCoroutine(die());
			}
		}
		
		// Every case stops all coroutines first; die survives only because the state is held at
		// Wait while dying.
		switch (currentState){
		case State.Attack:
			StopAllCoroutines ();
			StartCoroutine(attack());
			break;
		case State.Defend:
			StopAllCoroutines ();
			StartCoroutine(defend());
			break;

		case State.Shake:
			StopAllCoroutines ();
			StartCoroutine(breakPlatforms());
			break;

		case State.Walk:
			StopAllCoroutines ();
			StartCoroutine(walkToOtherSide (true));
			break;

		case State.IdleWalk:
			StopAllCoroutines ();
			StartCoroutine(waitToWalk ());
			break;

		case State.Wait:
			break;
		}


		currentState = State.Wait;
	}

	/// <summary>
	/// Walks in for 4 s with entryBound inactive, reactivates it, shows the intro and waits until
	/// displayingIntro is false. It then attacks with Vulnerable on for 3 s before spawning the
	/// player.
	/// </summary>
	IEnumerator entry () {
		entryBound.SetActive (false);
		touchTools.enableTools (false);
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (-maxSpeed / 1.5f, 0.0f);
		anim.SetBool ("Walk", true);
		yield return new WaitForSeconds (4.0f);
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (0.0f, 0.0f);
		anim.SetBool ("Walk", false);
		entryBound.SetActive (true);
		levelIntro.displayIntro();
		displayingIntro = true;
		while(displayingIntro) { yield return null; }
		anim.SetBool ("Vulnerable", true);
		anim.SetTrigger ("Attack");
		yield return new WaitForSeconds (3.0f);
		anim.SetBool ("Vulnerable", false);
		playerSpawn.SetActive (true);
		yield return new WaitForSeconds (0.4f);
		// Waits 0.4 s after activating the spawn before the camera looks for the player.
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<playerCam>().findPlayer();
		touchTools.enableTools (true);
		currentState = State.Walk;
	}


	/// <summary>
	/// Restart path: the same walk-in, without the intro and the opening attack.
	/// </summary>
	IEnumerator entryWithoutIntro () {
		entryBound.SetActive (false);
		touchTools.enableTools (false);
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (-maxSpeed / 1.5f, 0.0f);
		anim.SetBool ("Walk", true);
		yield return new WaitForSeconds (4.0f);
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (0.0f, 0.0f);
		anim.SetBool ("Walk", false);
		entryBound.SetActive (true);
		playerSpawn.SetActive (true);
		yield return new WaitForSeconds (0.4f);
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<playerCam>().findPlayer();
		touchTools.enableTools (true);
		currentState = State.Walk;
	}

	IEnumerator defend () {
		anim.SetBool ("Defending", true);
		anim.SetTrigger ("Defend");
		// The integer Random.Range excludes its upper bound, so the guard lasts 2, 3 or 4 s.
		yield return new WaitForSeconds (Random.Range (2, 5));
		anim.SetBool ("Defending", false);
		currentState = State.Shake;
	}

	IEnumerator attack () {
		anim.SetTrigger ("Attack");
		// Vulnerable is raised here and cleared by doDamage, or by waitToWalk after its 3 s.
		anim.SetBool ("Vulnerable", true);
		yield return new WaitForSeconds (3.4f);
		currentState = State.IdleWalk;
		yield return new WaitForEndOfFrame ();
	}

	IEnumerator waitToWalk() {
		anim.SetBool ("Walk", true);
		// Vulnerable is raised again only while crabWeakness.hit is false.
		if (!crabWeakness.hit) {
			anim.SetBool ("Vulnerable", true);
		}
		
		yield return new WaitForSeconds (3.0f);
		anim.SetBool ("Walk", false);
		anim.SetBool ("Vulnerable", false);
		currentState = State.Walk;

	}

	/// <summary>
	/// Heads toward the farther bound by straight-line distance. For example, 20 units from
	/// otherBound and 6 from entryBound gives direction -1, and the walk stops within 8 units of
	/// otherBound. With coverHead, the crab first guards for 1.3 s.
	/// </summary>
	IEnumerator walkToOtherSide (bool coverHead) {

		float distEntry = Vector3.Distance (this.transform.position, entryBound.transform.position);
		float distOther = Vector3.Distance (this.transform.position, otherBound.transform.position);
		if (distOther > distEntry) {
			direction = -1;
		} else {
			direction = 1;
		}
		if (coverHead) {
			anim.SetBool ("Defending", true);
			anim.SetTrigger ("Defend");	
			yield return new WaitForSeconds (1.3f);
		}
		anim.SetBool ("Walk", true);
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (maxSpeed * direction, 0.0f);
		if (distOther > distEntry) {
			while (distOther > 8.0f) {
				distOther = Vector3.Distance (this.transform.position, otherBound.transform.position);
				yield return null;
			}
		} else {
			while (distEntry > 8.0f) {
				distEntry = Vector3.Distance (this.transform.position, entryBound.transform.position);
				yield return null;
			}
		}
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (0.0f, 0.0f);
		anim.SetBool ("Walk", false);
		anim.SetBool ("Defending", false);
		// Flips the crab to face back; y scale is also set to 0.3.
		transform.localScale = new Vector3 (transform.localScale.x * -1, 0.3f, 1f);
		currentState = State.Defend;
	}

	/// <summary>
	/// Disables the tools for the whole 2 s break and shakes the camera for 2 s at magnitude 0.3.
	/// Every Platform and Stone becomes 6 to 11 rubble pieces inside its BoxCollider2D bounds
	/// before being destroyed.
	/// </summary>
	IEnumerator breakPlatforms () {
		touchTools.enableTools (false);
		GameObject[] plats = GameObject.FindGameObjectsWithTag ("Platform");
		GameObject[] stones = GameObject.FindGameObjectsWithTag ("Stone");
		anim.SetBool ("Break", true);
		StartCoroutine (cameraShake (2.0f, 0.3f));
		if (plats.Length > 0) {
			for (int i = 0; i < plats.Length; i++) {
				
				Bounds b = plats [i].GetComponent<BoxCollider2D> ().bounds;
				float minX = b.center.x - b.extents.x;
				float maxX = b.center.x + b.extents.x;
				float minY = b.center.y - b.extents.y;
				float maxY = b.center.y + b.extents.y;
				float nX = 0.0f;
				float nY = 0.0f;
				amountOfRubble = Random.Range(6, 12);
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
				amountOfRubble = Random.Range(6, 12);
				for (int j = 0; j < amountOfRubble; j++) {
					nX = Random.Range (minX, maxX);
					nY = Random.Range (minY, maxY);
					Instantiate (rubble, new Vector2 (nX, nY), Quaternion.identity);
				}
				Destroy (stones [i]);
			}
		}
			
		yield return new WaitForSeconds (2.0f);
		anim.SetBool ("Break", false);
		currentState = State.Attack;
		touchTools.enableTools (true);
	}

	/// <summary>
	/// Shakes relative to the camera's current position each frame and re-clamps it. The damper
	/// stays at 1 for the first 75% of duration and then drops to 0; it is 0.5 at 87.5%.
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
	/// Hides brokenArmThing and shakes for 4.5 s while fading both music sources by 0.01 per frame.
	/// It then awards achievements, spawns the gem and destroys the crab.
	/// </summary>
	IEnumerator die () {

		gameManager.playerInstance.playerInvincible = true;
		brokenArmThing.SetActive (false);
		anim.SetTrigger ("Die");
		float timeToDie = 4.5f;
		StartCoroutine (cameraShake (timeToDie, 0.05f));
		while (timeToDie > 0.0f) {
			timeToDie -= Time.deltaTime;
			soundManager.playBossDeath (deathShake);
			soundManager.instance.introSource.volume -= 0.01f;
			soundManager.instance.loopSource.volume -= 0.01f;
			yield return new WaitForEndOfFrame ();
		}
		AchievementManager.SetAchievement(AchievementManager.ACH.ACH_DEFEAT_FIRST_BOSS);
		touchTools toolsInstance = GameObject.FindGameObjectWithTag ("UI").GetComponent<touchTools> ();
		// The bonus needs at most 3 of tool 0 and at most 3 of tool 2 used, measured as
		// originalTools minus numTools.
		if ((toolsInstance.originalTools[0] - toolsInstance.numTools [0] <= 3) && (toolsInstance.originalTools[2] - toolsInstance.numTools [2] <= 3)) {
			AchievementManager.SetAchievement (AchievementManager.ACH.ACH_DEFEAT_FIRST_BOSS_XOBJECTS);
		}
		Instantiate (gem, transform.position, Quaternion.identity);

		Destroy (gameObject);
		yield return null;
	}

	/// <summary>
	/// No vulnerability check is made here: each call stops the crab, clears Vulnerable and takes
	/// one health.
	/// </summary>
	public void doDamage() {
		anim.SetBool ("Vulnerable", false);
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (0.0f, 0.0f);
		health--;
		instance.anim.SetTrigger ("Hit");
	}
}

/*
 * Moves an orthographic camera after the player, kept inside a rectangle formed by four box
 * colliders under the Bounds-tagged object. Awake turns those colliders into minimum and maximum
 * camera-centre limits, shrunk by half the view so the view edge stops at the inner side of each
 * wall, and can snap the camera to a start transform. Each Update on the MainCamera-tagged object
 * eases toward the player only on the axes where it has drifted past the margin, then clamps.
 * Reset reruns Awake and reads the player again from gameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class playerCam : MonoBehaviour {

	public Transform player;
	public Transform start;
	public bool camLow = false;			
	
	public float xMargin = 1f;		
	public float yMargin = 1f;		
	public float xSmooth = 1f;		
	public float ySmooth = 1f;

	private float lowCamHeight;

	[HideInInspector]
	public Vector2 maxXAndY;

	[HideInInspector]
	public Vector2 minXAndY;

	private GameObject bounds;
	private BoxCollider2D left;
	private BoxCollider2D right;
	private BoxCollider2D top;
	private BoxCollider2D bottom;

	void Awake ()
	{

		bounds = GameObject.FindGameObjectWithTag ("Bounds");

		// Colliders are taken by position in GetComponentsInChildren's result, inactive ones
		// included, so that order must be left, right, top, bottom.
		left = bounds.GetComponentsInChildren<BoxCollider2D> (true) [0];
		right = bounds.GetComponentsInChildren<BoxCollider2D> (true) [1];
		top = bounds.GetComponentsInChildren<BoxCollider2D> (true) [2];
		bottom = bounds.GetComponentsInChildren<BoxCollider2D> (true) [3];

		Camera mainCamera = GetComponent<Camera> ();
		float cameraHalfHeight = mainCamera.orthographicSize;
		float cameraHalfWidth = cameraHalfHeight * mainCamera.aspect;

		// For example, with orthographicSize 5 and aspect 1.6, the half width is 8, so a left wall
		// whose inner edge is at x=0 gives a minimum centre x of 8.
		minXAndY.x = (left.bounds.center+left.bounds.extents).x + cameraHalfWidth;
		maxXAndY.x = (right.bounds.center-right.bounds.extents).x - cameraHalfWidth;

		// The offset scales with Camera.main's size: 2.2 units at size 10, 1.1 at size 5. It
		// lowers the minimum y so the view can show that much below the bottom wall's top edge.
		float offSet = 2.2f * (Camera.main.orthographicSize / 10);

		minXAndY.y = (bottom.bounds.center+bottom.bounds.extents).y + cameraHalfHeight - offSet;
		maxXAndY.y = (top.bounds.center-top.bounds.extents).y - cameraHalfHeight;

		// With a controller the offset is dropped, and the view's bottom stops at the bottom
		// wall's top edge.
		if (gameManager.controller) {
			minXAndY.y = (bottom.bounds.center + bottom.bounds.extents).y + cameraHalfHeight;
		}

		// camLow makes the camera aim 3 units below the player; CheckYMargin, TrackPlayer and
		// TrackStart all use this offset.
		if (camLow) {
			lowCamHeight = 3f;
		} else {
			lowCamHeight = 0f;
		}

		if (start != null) {
			// The camera is placed at the start point with z set to -100, then lowered by
			// lowCamHeight and clamped into the limits.
			transform.position = new Vector3 (start.position.x, start.position.y, -100);
			TrackStart ();
		}

    }


	public void findPlayer ()
	{
		player = gameManager.playerInstance.gameObject.transform;
	}
		
	bool CheckXMargin()
	{
		return Mathf.Abs (transform.position.x-player.position.x) > xMargin;
	}

	bool CheckYMargin()
	{
		// Adding lowCamHeight measures from the lowered target. For example, with camLow, camera y
		// 0 and player y 3 give |0 - 3 + 3| = 0, so there is no vertical move.
		return Mathf.Abs (transform.position.y-player.position.y + lowCamHeight) > yMargin;
	}
	
	void Update ()
	{ 
		// Tracking happens only on the MainCamera-tagged object, and only once player is set in
		// the inspector or by findPlayer.
		if (gameObject.tag == "MainCamera" && player != null) {
			TrackPlayer ();
		}

	}

	/// <summary>
	/// Allows more vertical slack with faster vertical easing; dragValues puts back the 1/1/1/1
	/// values the fields start with.
	/// </summary>
	public void defValues()
	{
		xMargin = 1f;		
		yMargin = 3f;		
		xSmooth = 1f;		
		ySmooth = 3f;
	}

	public void dragValues()
	{
			xMargin = 1f;		
			yMargin = 1f;		
			xSmooth = 1f;		
			ySmooth = 1f;
	}
		
	public void TrackPlayer ()
	{
		float targetX = transform.position.x;
		float targetY = transform.position.y;

		if(CheckXMargin ())
			targetX = Mathf.Lerp (transform.position.x, player.position.x, xSmooth * Time.deltaTime);
		if(CheckYMargin ())
			targetY = Mathf.Lerp (transform.position.y, player.position.y - lowCamHeight, ySmooth * Time.deltaTime);

		targetX = Mathf.Clamp (targetX, minXAndY.x, maxXAndY.x);
		targetY = Mathf.Clamp (targetY, minXAndY.y, maxXAndY.y);

		transform.position = new Vector3(targetX, targetY, transform.position.z);
	}


	public void TrackStart()
	{
		float targetX = transform.position.x;
		// Unlike TrackPlayer, this subtracts lowCamHeight from the current y without any margin
		// check.
		float targetY = transform.position.y - lowCamHeight;

		targetX = Mathf.Clamp (targetX, minXAndY.x, maxXAndY.x);
		targetY = Mathf.Clamp (targetY, minXAndY.y, maxXAndY.y);

		transform.position = new Vector3(targetX, targetY, transform.position.z);

	}

	public void ClampCamera ()
	{
		
		float targetX = transform.position.x;
		float targetY = transform.position.y;

		targetX = Mathf.Clamp (targetX, minXAndY.x, maxXAndY.x);
		targetY = Mathf.Clamp (targetY, minXAndY.y, maxXAndY.y);

		transform.position = new Vector3(targetX, targetY, transform.position.z);
	}

	public void Reset()
	{
		// Recomputing the limits also moves the camera back to start when start is set; the player
		// is then bound from gameManager.
		Awake ();
		findPlayer ();
	}

}

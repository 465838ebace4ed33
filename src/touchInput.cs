/*
 * Turns a horizontal swipe of the first touch into a player attack. A touch that begins inside
 * touchZone records its start position. When that touch ends, horizontal travel greater than
 * minSwipeDistX in either direction sets gameManager.playerInstance.attack. Other phases and other
 * touches are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class touchInput : MonoBehaviour {

	public RectTransform touchZone;

	/// <summary>
	/// Swipe threshold is half the screen height in pixels, taken when the component starts.
	/// </summary>
	public float minSwipeDistX;

	private Camera mainCam;

	void Start()
	{
		mainCam = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<Camera> ();
		// Screen.height is an int, so the division truncates; for example, a height of 1081 gives
		// 540.
		minSwipeDistX = Screen.height / 2;

	}

	private bool beginsInZone;
	private Vector2 startPos;
	void Update ()
	{
		if (Input.touchCount > 0) {
			Touch myTouch = Input.touches [0];

			switch (myTouch.phase) {
			case TouchPhase.Began:
				if (RectTransformUtility.RectangleContainsScreenPoint (touchZone, myTouch.position, mainCam)) {
					startPos = myTouch.position;
					beginsInZone = true;
				} else {
					beginsInZone = false;
				}
				break;


			case TouchPhase.Ended:

				// Only x differs between the two vectors, so the magnitude is the absolute
				// horizontal distance; for example, a start at 100 and an end at 700 give 600.
				float deltaX = (new Vector3 (myTouch.position.x, 0, 0) - new Vector3 (startPos.x, 0, 0)).magnitude;
				if (deltaX > minSwipeDistX && beginsInZone) {
					// Both signs set the same flag, so the direction of the swipe does not change
					// the outcome.
					float swipeDirection = Mathf.Sign(myTouch.position.x - startPos.x);
					if (swipeDirection > 0f) {
						gameManager.playerInstance.attack = true;
					}
					else if (swipeDirection < 0f) {
						gameManager.playerInstance.attack = true;
					}

				}


				break;

			}
		}
	}


}

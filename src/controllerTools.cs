/*
 * Drives tool use from gamepad buttons while gameManager.controller is set. Tool presses, drags
 * and releases the selected tool through the touchTools on the UI-tagged object, and ToolLeft and
 * ToolRight change which uiTools entry is active. That active entry marks the selected tool, and
 * currentToolIndex mirrors it. Pause toggles a local flag that blocks tool input and passes the
 * state to sceneManager.hideSelector.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class controllerTools : MonoBehaviour {

	public GameObject[] toolPrefabs;
	public GameObject[] uiTools;

	private touchTools instance;

	private bool paused;
	private int currentToolIndex;

	private int max;

	void Start ()
	{

		instance = GameObject.FindGameObjectWithTag ("UI").GetComponent<touchTools> ();
		paused = false;
		// max is computed once here, so later stock changes do not move the wrap-around point used
		// by nextTool and previousTool.
		max = getMax ();

	}

	void Update()
	{
		if (gameManager.controller) {

			if (!paused) {

				// The stock check uses the index left from the last selection; the index is then
				// refreshed from the active uiTools entry before the press.
				if (Input.GetButtonDown ("Tool") && instance.numTools[currentToolIndex] > 0) {
					currentToolIndex = getActive (uiTools);
					instance.pointerDown (toolPrefabs [currentToolIndex]);
					StartCoroutine (dragTool ());
				}

				if (Input.GetButtonUp ("Tool")) {
					instance.pointerUp ();
				}

				if (Input.GetButtonDown ("Submit")) {
					print ("Submit Pressed");
				}

				// With no tool stocked (max -1) there is nothing to cycle to.
				if (Input.GetButtonDown ("ToolLeft") && max >= 0) {
					previousTool (uiTools);
				}

				if (Input.GetButtonDown ("ToolRight") && max >= 0) {
					nextTool (uiTools);
				}
			}

			// This is read even while paused, so the same button unpauses; it has no effect unless
			// sceneManager.curLevelIndex is above 1.
			if (Input.GetButtonDown ("Pause") && sceneManager.curLevelIndex > 1) {
				paused = !paused;
				sceneManager.hideSelector (paused);
			}


	
		}
	}

	void nextTool(GameObject[] tools)
	{
		int active = getActive (tools);
		tools [active].SetActive (false);

		// Wraps from max back to slot 0; for example, with max 4 and active 4, slot 0 is shown
		// next.
		if (active == max) {
			tools [0].SetActive (true);
			currentToolIndex = 0;
		} else {
			tools [active + 1].SetActive (true);
			currentToolIndex = active + 1;
		}
	}

	void previousTool(GameObject[] tools)
	{
		int active = getActive (tools);
		tools [active].SetActive (false);

		// Stepping back from slot 0 lands on max, not on the last array entry.
		if (active == 0) {
			tools [max].SetActive (true);
			currentToolIndex = max;
		} else {
			tools [active - 1].SetActive (true);
			currentToolIndex = active - 1;
		}
	}

	int getActive(GameObject[] tools)
	{
		for(int i = 0; i < tools.Length; i++) {
		if (tools [i].activeSelf) {
				return i;
			}
		}
		// With no active entry, slot 0 is reported.
		return 0;
	}

	/// <summary>
	/// The index of the last tool with stock, e.g. stock in slots 0 and 4 gives 4; no stocked
	/// tools give -1.
	/// </summary>
	int getMax()
	{
		int max = -1;
		for (int i = 0; i < instance.numTools.Length; i++) {
			if (instance.numTools [i] > 0) {
				max = i;
			}
		}
		return max;
	}

	IEnumerator dragTool()
	{
		// Feeds Drag every frame while Tool is held; the release itself is handled by the
		// GetButtonUp branch in Update.
		while (Input.GetButton ("Tool")) {
			instance.Drag ();
			yield return new WaitForEndOfFrame ();
		}
	}
}

/*
 * Lets number keys work the tool slots of a touchTools component on the same GameObject, so keys 1
 * to 5 (or 6 to 0) press, drag and release a tool the way a touch does. Update starts a
 * pressedButton coroutine for the first matching key pair. The coroutine sets disableInput, so no
 * other key can start a second press until the held key is released.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class buttonInput : MonoBehaviour {

	public GameObject[] tools;

	private touchTools toolsInstance;

	private bool disableInput = false;

	void Start()
	{
		// This touchTools supplies the stock counts, tool objects and pointer calls that
		// pressedButton uses.
		toolsInstance = gameObject.GetComponent<touchTools> ();
	}

	void Update()
	{
		if (!disableInput) {
			if (Input.GetKeyDown (KeyCode.Alpha1) || Input.GetKeyDown (KeyCode.Alpha6)) {
				StartCoroutine(pressedButton (0,KeyCode.Alpha1,KeyCode.Alpha6));
			} else if (Input.GetKeyDown (KeyCode.Alpha2) || Input.GetKeyDown (KeyCode.Alpha7)) {
				StartCoroutine(pressedButton (1,KeyCode.Alpha2,KeyCode.Alpha7));
			} else if (Input.GetKeyDown (KeyCode.Alpha3) || Input.GetKeyDown (KeyCode.Alpha8)) {
				StartCoroutine(pressedButton (2,KeyCode.Alpha3,KeyCode.Alpha8));
			} else if (Input.GetKeyDown (KeyCode.Alpha4) || Input.GetKeyDown (KeyCode.Alpha9)) {
				StartCoroutine(pressedButton (3,KeyCode.Alpha4,KeyCode.Alpha9));
			} else if (Input.GetKeyDown (KeyCode.Alpha5) || Input.GetKeyDown (KeyCode.Alpha0)) {
				StartCoroutine(pressedButton (4,KeyCode.Alpha5,KeyCode.Alpha0));
			}
		}
	}


	IEnumerator pressedButton(int slot, KeyCode key, KeyCode altKey)
	{
		disableInput = true;
		// A slot is pressed only when it has stock left and its tool's EventTrigger is enabled;
		// otherwise the coroutine just re-enables input.
		if (toolsInstance.numTools [slot] > 0 && toolsInstance.tools[slot].GetComponent<EventTrigger>().enabled) {
			toolsInstance.pointerDown (tools [slot]);

			// Drag runs once per frame while either key of the pair is held; releasing both ends
			// the loop, and pointerUp drops the tool.
			while (Input.GetKey (key) || Input.GetKey (altKey)) {
				toolsInstance.Drag ();
				yield return new WaitForEndOfFrame ();
			}

			toolsInstance.pointerUp ();
		}
		disableInput = false;
		yield return null;
	}


}

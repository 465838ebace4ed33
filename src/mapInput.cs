/*
 * When a joystick is present at wake-up, selects the object tagged First in the current
 * EventSystem; navigation builds a local Navigation value whose mode is Automatic or None.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class mapInput : MonoBehaviour {

	public buttonInput[] Selectable;

	void Awake()
	{
		if (Input.GetJoystickNames ().Length > 0) {
			EventSystem.current.SetSelectedGameObject (GameObject.FindGameObjectWithTag ("First"));
		}
	}

	public void navigation(bool enabled)
	{
			Navigation navlevel = new Navigation ();
		if (enabled) {
			navlevel.mode = Navigation.Mode.Automatic;
		} else {
			navlevel.mode = Navigation.Mode.None;
		}
	}

}

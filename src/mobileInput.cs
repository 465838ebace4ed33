/*
 * Static flags set by on-screen button events and readable without an instance. Left and right are
 * exposed through getters, and jump and jumpHeld are public. ButtonJump sets only jumpHeld,
 * ButtonJumpDown sets both, and ButtonJumpUp clears both.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class mobileInput : MonoBehaviour {

	/// <summary>
	/// Static, so every mobileInput instance shares this one set of flags.
	/// </summary>
	public static bool jump = false;
	public static bool jumpHeld = false;
	private static bool left = false;
	private static bool right = false;

	public void ButtonLeft ()
	{
		left = true;
	}

	public void ButtonLeftUp ()
	{
		left = false;
	}

	public void ButtonRight ()
	{
		right = true;
	}

	public void ButtonRightUp ()
	{
		right = false;
	}

	public void ButtonJump ()
	{
		jumpHeld = true;
	}

	public void ButtonJumpDown ()
	{
		jump = true;
		jumpHeld = true;
	}
	public void ButtonJumpUp ()
	{
		jump = false;
		jumpHeld = false;
	}


	public static bool GetButtonRight ()
	{
		return right;
	}

	public static bool GetButtonLeft ()
	{
		return left;
	}


}

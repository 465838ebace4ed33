/*
 * A pressure button that sinks when a Player or Stone lands on its top, then changes the objects
 * in Obj according to sceneManager.curLevelName. A press runs buttonShrink until scale y drops to
 * 0.3, then sets pressed and calls performAction. A release runs buttonGrow back to 0.75, and
 * calls performAction again only if the press had finished. Every coroutine start is preceded by
 * StopAllCoroutines, so shrink and grow never overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class levelButton : MonoBehaviour
{

	public GameObject[] Obj;

	public bool destroyButton;
	GameObject thisStone;

	bool usingStone;
	bool pressed;
	float speed = 1f;

	private void OnCollisionEnter2D(Collision2D collision)
	{
		// vector3 point with collision.contacts[0].point
		Vector3 point = collision.contacts[0].point;

		// vector3 center with GetComponent.collider.bounds.center
		Vector3 center = GetComponent<Collider2D>().bounds.center;

		// vector3 extents with GetComponent<collider>.bounds.extents
		Vector3 extents = GetComponent<Collider2D>().bounds.extents;

		// Only contacts above the centre by more than two thirds of the half-height count; with
		// center.y 0 and extents.y 0.3, point.y must exceed 0.2, so side hits are ignored.
		bool onTop = point.y > center.y + extents.y / 1.5f;

		if(onTop)
		{
			if(collision.gameObject.tag == "Player" && !pressed)
			{
				StopAllCoroutines();
				StartCoroutine(buttonShrink());
			}

			if(collision.gameObject.tag == "Stone" && !pressed)
			{
				thisStone = collision.gameObject;
				usingStone = true;
				StopAllCoroutines();
				StartCoroutine(buttonShrink());
			}
		}
	}

	void Update()
	{
		// Unity reports a destroyed object as null, so a stone removed while on the button
		// releases it.
		if(pressed && usingStone && thisStone == null)
		{
			usingStone = false;
			StopAllCoroutines();
			StartCoroutine(buttonGrow());
		}
	}

	void performAction()
	{
		switch(sceneManager.curLevelName)
		{
			case "B-3":
			Obj[0].SetActive(true);
			break;
			case "B-4":
			// On B-4, release toggles the object back, while B-5 on release reapplies the same
			// fixed states.
			Obj[0].SetActive(!Obj[0].activeSelf);
			break;
			case "B-5":
			Obj[0].SetActive(true);
			Obj[1].SetActive(true);
			Obj[2].SetActive(true);
			Obj[3].SetActive(false);
			break;
			case "B-6":
			for(int i = 0; i < Obj.Length; i++)
			{
				Obj[i].SetActive(!Obj[i].activeSelf);
			}
			break;
		}   
	}

	IEnumerator buttonShrink()
	{
		while(transform.localScale.y > 0.3)
		{
			transform.localScale = new Vector2(transform.localScale.x, transform.localScale.y - Time.deltaTime * speed);
			yield return new WaitForEndOfFrame();
		}
		pressed = true;
		performAction();
		if(destroyButton == true)
		{
			Destroy(this.gameObject);
		}
	}

	IEnumerator buttonGrow()
	{
		while(transform.localScale.y < 0.75f)
		{
			transform.localScale = new Vector2(transform.localScale.x, transform.localScale.y + Time.deltaTime * speed);
			yield return new WaitForEndOfFrame();
		}
		// Snaps away any overshoot, and also sets scale x to 0.75.
		transform.localScale = new Vector2(0.75f, 0.75f);
		if(pressed == true)
		{
			pressed = false;
			performAction();
		}
	}

	public void playerOff()
	{
		// Ignored while a stone is holding the button down.
		if(!usingStone && thisStone == null)
		{
			StopAllCoroutines();
			StartCoroutine(buttonGrow());
		}
	}

	public void stoneOff()
	{
		if(usingStone && thisStone != null)
		{
			usingStone = false;
			thisStone = null;
			StopAllCoroutines();
			StartCoroutine(buttonGrow());
		}
	}

}

/*
 * Declares only fields: a cancel button, first and last objects, two flags, a link to another
 * ControllerInput, and three private references, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class ControllerInput : MonoBehaviour {

	public Button cancel;
	public GameObject first;
	public GameObject last;
	public bool step = false;
	public bool SelectorOn = false;
	public ControllerInput previous;

	private GameObject currentSelected;
	private GameObject selector;
	private RectTransform selectionBox;


}

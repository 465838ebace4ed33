/*
 * Moves a shared selector highlight onto whichever UI object the event system has selected,
 * copying its size and scale. It can also hide the highlight's children or report whether any of
 * them is shown.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class selectorTools : MonoBehaviour
{
    private GameObject selector;
    private RectTransform selectionBox;

    public void Awake()
    {
        selector = sceneManager.staticSelector;
    }

    public void updateSelector()
    {
        // The selector is fetched again here if it was still null at Awake.
        if (selector == null)
            selector = sceneManager.staticSelector;

        if (selectionBox == null && selector != null)
            selectionBox = selector.GetComponent<RectTransform>();

        GameObject selected = EventSystem.current.currentSelectedGameObject;

        // Nothing moves while the application is exiting or while nothing is selected.
        if (!gameManager.applicationExiting && selector != null && selected != null)
        {
            selectionBox.sizeDelta = selected.GetComponent<RectTransform>().sizeDelta;
            selectionBox.localScale = selected.GetComponent<RectTransform>().localScale;

            selector.transform.position = selected.transform.position;
        }
    }

    public void hideSelector(bool hide)
    {
        Transform[] selectors = selector.GetComponentsInChildren<Transform>(true);

        // Starts at 1 because GetComponentsInChildren returns the selector's own Transform first,
        // so only its descendants are toggled and the root stays active.
        for(int i = 1; i < selectors.Length; i++)
        {
            selectors[i].gameObject.SetActive(!hide);
        }
    }

    public bool isVisible()
    {
        Transform[] selectors = selector.GetComponentsInChildren<Transform>(true);

        for (int i = 1; i < selectors.Length; i++)
        {
            // Counts as visible if any descendant is active.
            if (selectors[i].gameObject.activeSelf)
                return true;
        }

        return false;
    }
}

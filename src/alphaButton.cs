/*
 * Makes the button's Image ignore clicks on pixels below 0.5 alpha.
 */
using UnityEngine;

public class alphaButton : MonoBehaviour
{
    void Start()
    {
        this.GetComponent<UnityEngine.UI.Image>().alphaHitTestMinimumThreshold = 0.5f;
    }

}

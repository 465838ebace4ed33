/*
 * Tells the levelButton on a parent object when the player or a stone leaves this trigger, through
 * playerOff or stoneOff.
 */
using UnityEngine;

public class levelButtonExit : MonoBehaviour {

    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            transform.GetComponentInParent<levelButton>().playerOff();
        }
        if (collision.gameObject.tag == "Stone")
        {
            transform.GetComponentInParent<levelButton>().stoneOff();
        }
    }
}

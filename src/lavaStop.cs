/*
 * When a platform enters, forces the plume into hold marked as up, so its next move is falling.
 */
using UnityEngine;

public class lavaStop : MonoBehaviour
{
    public lavaPlume thisPlume;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Platform")
        {
            thisPlume.Lava = lavaPlume.lavaStatus.hold;
            thisPlume.isUp = true;
        }
    }
}

/*
 * When the player touches this item, it reports its own tag to gameManager.pickup, plays the
 * effect sound if one is set, and destroys itself.
 */
using UnityEngine;

public class itemPickup : MonoBehaviour
{
    public AudioClip effect;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            gameManager.pickup(tag);
            if (effect != null)
            {
                soundManager.playSound(effect);
            }
            Destroy(this.gameObject);
        }
    }
}

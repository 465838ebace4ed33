/*
 * Lava trigger that kills the player unless invincible and destroys any other object that enters
 * it, whatever its tag.
 */
using UnityEngine;

public class lavaCollider : MonoBehaviour {

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            if (!collision.gameObject.GetComponent<playerControl>().playerInvincible)
            {
                gameManager.playerDie();
            }
        }
        else
        {
            Destroy(collision.gameObject);
        }
    }
}

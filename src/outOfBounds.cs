/*
 * Kills the player on entry unless the player is invincible. Any other object entering is
 * destroyed.
 */
using UnityEngine;

public class outOfBounds : MonoBehaviour {

    void OnTriggerEnter2D (Collider2D collision) {

        if (collision.gameObject.tag == "Player")
        {
            if (!collision.gameObject.GetComponent<playerControl>().playerInvincible)
            {
                gameManager.playerDie();
            }
        }
        else
        {
            // A stone, dynamite or trampoline falling out also sets the drop achievement before it
            // is removed.
            if (collision.gameObject.tag == "Stone" || collision.gameObject.tag == "Dynamite" || collision.gameObject.tag == "Trampoline")
            {
                AchievementManager.SetAchievement(AchievementManager.ACH.ACH_DROP_1_OBJECT);
            }
            Destroy(collision.gameObject);
        }
    }

}

/*
 * While the player stays inside this trigger, it sets the player's animatorOverride and forces the
 * animator's Grounded flag false; leaving the trigger clears the override.
 */
using UnityEngine;

public class aboveGust : MonoBehaviour
{
    private playerControl Player;
    private Animator playerAnimator;
    private void Update()
    {
        // The player reference is fetched from gameManager once one exists, then cached together
        // with its Animator.
        if (Player == null)
        {
            if (gameManager.playerInstance != null)
            {
                Player = gameManager.playerInstance;
                playerAnimator = Player.GetComponent<Animator>();
            }
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            Player.animatorOverride = true;
            playerAnimator.SetBool("Grounded", false);
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            gameManager.playerInstance.animatorOverride = false;
        }
    }
}

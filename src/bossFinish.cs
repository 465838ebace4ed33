/*
 * When the player reaches this trigger, it reports a pickup under this object's own tag, plays the
 * clear sound through soundManager, stops and destroys the player, spawns the levelFinish object
 * and finally destroys the trigger so it fires once.
 */
using UnityEngine;

public class bossFinish : MonoBehaviour
{
    public AudioClip bossClear;
    public GameObject levelFinish;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            gameManager.pickup(tag);
            soundManager.playFinish(bossClear);

            //Remove player object
            gameManager.playerInstance.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            gameManager.playerInstance.playerInvincible = true;
            Destroy(gameManager.playerInstance.gameObject);

            //Replace button go to main menu
            Instantiate(levelFinish);

            //Destroy boss trigger
            Destroy(this.gameObject);
        }
    }
}

/*
 * A falling stone that kills the player when it lands on them, breaks trampolines, raises dust on
 * ground or obstacles, and plays its drop sound once.
 */
using UnityEngine;

public class stone : MonoBehaviour
{
    private bool playOnce = true;
    public AudioClip drop;
    public GameObject brokenTrampoline;
    public GameObject dust;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Player" && playOnce)
        {
            Vector3 contactPoint = collision.contacts[0].point;
            Vector3 center = GetComponent<Collider2D>().bounds.center;
            Vector3 extents = GetComponent<Collider2D>().bounds.extents;
            // A hit counts as from above only when the contact lies in the stone's lower part. For
            // example, with center y 0 and half-height 1.5, contacts below −1.0 qualify.
            bool bottom = contactPoint.y < center.y - extents.y / 1.5f;
            // Invincible players survive the hit.
            if (bottom && !collision.gameObject.GetComponent<playerControl>().playerInvincible)
            {
                soundManager.playDeath();
                gameManager.playerDie();
            }
                
        }
        //break trampoline
        if (collision.gameObject.tag == "Trampoline" && playOnce)
        {
            Instantiate(brokenTrampoline, collision.gameObject.transform.position, Quaternion.identity);
            Destroy(collision.gameObject);
        }

        if (collision.gameObject.tag == "Ground" || collision.gameObject.tag == "Obstacle")
        {
            dust.SetActive(true);
        }

        // playOnce clears after the first collision of any kind, so later player or trampoline
        // contacts are ignored, while dust can still switch on.
        if (playOnce)
        {
            soundManager.playSound(drop);
            playOnce = false;
        }
    }
}

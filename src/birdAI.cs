/*
 * Drives a simpler flying enemy that only moves at a constant sideways speed and turns around on
 * side collisions. When the animator's Die flag is set, the deadly flag drops, and the bird waits
 * a second, shrinks and is destroyed. While deadly, it kills the player on contact unless the
 * player is invincible.
 */
using UnityEngine;
using System.Collections;

public class birdAI : MonoBehaviour
{
    Animator anim;

    /// <summary>
    /// Sign of the horizontal velocity, switched between 1 and -1 by side collisions.
    /// </summary>
    public int direction = 1;
    float maxSpeed = 6;
    /// <summary>
    /// Cleared as dying starts. After that the bird neither restarts die nor kills the player.
    /// </summary>
    bool deadly = true;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        if (anim.GetBool("Die"))
        {
            // die clears deadly at once, so it is started only once.
            if (deadly)
                StartCoroutine(die());
        }
        else
        {
            lookForPlayer();
        }
    }

    void lookForPlayer()
    {
        // Sets velocity outright every frame, so speed stays exactly maxSpeed and any vertical
        // motion is cancelled.
        GetComponent<Rigidbody2D>().velocity = new Vector2(maxSpeed * direction, 0);
    }

    IEnumerator die()
    {
        deadly = false;
        yield return new WaitForSeconds(1f);

        StartCoroutine(shrink());
    }

    IEnumerator shrink()
    {
        while (transform.localScale.x > 0)
        {
            // Shrinks x and y by 5 units per second until the x scale is no longer positive.
            transform.localScale -= new Vector3(Time.deltaTime * 5, Time.deltaTime * 5, 0);
            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Vector2 contactPoint = collision.contacts[0].point;
        Vector2 center = GetComponent<Collider2D>().bounds.center;
        Vector2 extents = GetComponent<Collider2D>().bounds.extents;
        

        bool right = contactPoint.x > center.x;
        bool left = contactPoint.x < center.x;
        bool above = contactPoint.y > center.y + extents.y/2;
        float scale = Mathf.Abs(transform.localScale.x);

        if (right && collision.gameObject.tag != "Player")
        {
            direction = -1;
            transform.localScale = new Vector3(scale, scale, 1);
        }
        if (left && collision.gameObject.tag != "Player")
        {
            direction = 1;
            transform.localScale = new Vector3(-scale, scale, 1);
        }
        if (above && collision.gameObject.tag == "Stone")
        {
            Destroy(gameObject);
        }

        if (collision.gameObject.tag == "Player" && deadly && !collision.gameObject.GetComponent<playerControl>().playerInvincible)
        {
            gameManager.playerDie();
        }
    }

}

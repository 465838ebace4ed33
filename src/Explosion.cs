/*
 * A short-lived blast that destroys or sets off tagged objects it overlaps while its trigger is
 * live, then removes itself. Start plays the sound and starts the timer coroutine, and
 * OnTriggerEnter2D handles each overlap by tag. Platforms and stones raise the shared
 * destroyed-objects count, which is checked for an achievement.
 */
using System.Collections;
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public GameObject rubble;
    private int amountOfRubble = 15;
    public GameObject brokenTrampoline;
    public GameObject diePoof;
    public AudioClip explosionSound;

    void Start()
    {
        soundManager.playSound(explosionSound);
        StartCoroutine(stopExploding());
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Platform" || collision.tag == "Stone")
        {
            // Rubble is spread at random along the box collider's horizontal span, all at its
            // vertical center. For example, center x 4 with extents x 2 gives x values from 2 to
            // 6.
            Bounds colliderBounds = collision.gameObject.GetComponent<BoxCollider2D>().bounds;
            float minX = colliderBounds.center.x - colliderBounds.extents.x;
            float maxX = colliderBounds.center.x + colliderBounds.extents.x;
            float x = 0.0f;

            // Spawn Rubble
            for (int i = 0; i < amountOfRubble; i++)
            {
                x = Random.Range(minX, maxX);
                Instantiate(rubble, new Vector2(x, colliderBounds.center.y), Quaternion.identity);
            }

            gameManager.destroyedObjects++;
            Destroy(collision.gameObject);
        }
        if (collision.tag == "Trampoline")
        {
            Instantiate(brokenTrampoline, collision.gameObject.transform.position, Quaternion.identity);
            Destroy(collision.gameObject);
        }
        if (collision.tag == "Candle")
        {
            collision.gameObject.GetComponent<candle>().destroy();
        }
        if (collision.tag == "Dynamite")
        {
            collision.gameObject.GetComponent<dynamite>().timeToDetonate = 0;
        }
        if (collision.tag == "Player")
        {
            gameManager.playerDie();
        }
        if (collision.tag == "Enemy")
        {
            Instantiate(diePoof, new Vector3(collision.transform.position.x + 1.77f, collision.transform.position.y + 1.31f), Quaternion.identity);
            Destroy(collision.gameObject);
        }

        // This is an equality test run after every overlap, so the achievement is requested on any
        // hit while the count stands at exactly 20.
        if (gameManager.destroyedObjects == 20)
            AchievementManager.SetAchievement(AchievementManager.ACH.ACH_DESTROY_20_OBJECTS);
    }

    private IEnumerator stopExploding()
    {
        // The trigger and the push effector stay on for 0.2 seconds and then switch off, so later
        // arrivals are untouched. The object lives 0.4 seconds more before being destroyed, 0.6
        // seconds in all.
        yield return new WaitForSeconds(0.2f);
        gameObject.GetComponent<CircleCollider2D>().enabled = false;
        gameObject.GetComponent<PointEffector2D>().enabled = false;
        yield return new WaitForSeconds(0.4f);
        Destroy(gameObject);
    }
}

/*
 * Handles a falling spike ball. Touching a non-invincible player kills them. Hitting a stone or
 * platform breaks that object into rubble scattered across its box.
 */
using UnityEngine;

public class spikeBall : MonoBehaviour {
    public GameObject rubble;
    public GameObject Parent;

    public bool hit = false;
    private int amountOfRubble;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            if (!collision.gameObject.GetComponent<playerControl>().playerInvincible)
            {

                gameManager.playerDie();
            }
        }
        else if (collision.gameObject.tag == "Stone" || collision.gameObject.tag == "Platform")
        {
            Bounds platformBounds = collision.gameObject.GetComponent<BoxCollider2D>().bounds;
            // With int arguments the maximum is excluded, so this gives 6 to 11 pieces.
            amountOfRubble = Random.Range(6, 12);

            // These are the corners of the collider's world-space box. Example: centre x 2 with
            // extent 1.5 gives x from 0.5 to 3.5.
            float xMin = platformBounds.center.x - platformBounds.extents.x;
            float xMax = platformBounds.center.x + platformBounds.extents.x;
            float yMax = platformBounds.center.y + platformBounds.extents.y;
            float yMin = platformBounds.center.y - platformBounds.extents.y;
            float xSpawn = 0;
            float ySpawn = 0;

            for (int i = 0; i < amountOfRubble; i++)
            {
                xSpawn = Random.Range(xMin, xMax);
                ySpawn = Random.Range(yMin, yMax);
                Instantiate(rubble, new Vector2(xSpawn, ySpawn), Quaternion.identity);
            }
            // The bounds were read first, so destroying the object now does not affect where the
            // rubble spawned.
            Destroy(collision.gameObject);
        }
    }
    void Update()
    {
        // Destroys Parent, not just this object, once the ball falls below y -100.
        if (this.transform.position.y < -100)
        {
            Destroy(Parent);
        }
    }


}

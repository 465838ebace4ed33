/*
 * Fireball that kills a non-invincible player on contact, halts on stone, and fades away after its
 * burn timer runs out.
 */
using UnityEngine;

public class fireball : MonoBehaviour
{
    public SpriteRenderer Image;

    private Color fade;
    private float burnOut = 8;

    void Start()
    {
        fade = new Color(1f, 1f, 1f, 1);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Stone")
        {
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);

            // Stone cuts the remaining burn time, up to 8 s, down to 0.9 s; a timer that is
            // already shorter is kept.
            if (burnOut > 1)
            {
                burnOut = 0.9f;
            }

        }
        if (col.tag == "Player" && !col.gameObject.GetComponent<playerControl>().playerInvincible)
        {
            gameManager.playerDie();
        }
    }

    private void Update()
    {
        burnOut -= Time.deltaTime;
        if (burnOut < 0f)
        {
            // Alpha falls by 1 per second, so the fade lasts about a second.
            fade.a -= Time.deltaTime;
            Image.color = fade;
            if (Image.color.a <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }

}

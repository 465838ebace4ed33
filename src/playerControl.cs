using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the player from mobileInput's on-screen buttons and turns attack into a sword swing.
/// gameManager.playerDie disables it, which stops the movement.
/// </summary>
public class playerControl : MonoBehaviour
{
    public bool hasSword;
    public bool hasUmbrella;
    public bool hasSpringBoots;
    public string hasTool;
    public bool playerInvincible;
    public bool attack;
    public bool animatorOverride;
    public Animator anim;

    public float speed = 5f;
    public float jumpSpeed = 10f;
    public float umbrellaFallSpeed = 2f;
    public float swingTime = 0.3f;
    /// <summary>
    /// Inactive child with the trigger collider and swordCollision; it is active only during a swing.
    /// </summary>
    public GameObject sword;

    private Rigidbody2D body;
    private bool grounded;
    private bool jumping;

    void Awake()
    {
        anim = GetComponent<Animator>();
        body = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        checkGround();
        if (!animatorOverride)
        {
            anim.SetBool("Grounded", grounded);
        }

        float move = 0;
        if (mobileInput.GetButtonLeft())
        {
            move -= 1;
        }
        if (mobileInput.GetButtonRight())
        {
            move += 1;
        }
        if (move != 0)
        {
            // Facing follows the last direction moved, so the sword swings that way.
            transform.localScale = new Vector3(move * Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
        Vector2 velocity = new Vector2(move * speed, body.velocity.y);

        if (grounded)
        {
            jumping = false;
        }
        if (mobileInput.jump && grounded)
        {
            // jump is one press, so it is used up here; holding the button does not jump again.
            mobileInput.jump = false;
            jumping = true;
            // Height grows with the square of the take-off speed, so spring boots multiply it by
            // the square root of 2 to jump twice as high.
            velocity.y = hasSpringBoots ? jumpSpeed * 1.414f : jumpSpeed;
        }
        else if (jumping && !mobileInput.jumpHeld && velocity.y > 0)
        {
            // Letting go of jump while rising cuts the jump short.
            jumping = false;
            velocity.y = velocity.y / 2;
        }

        // The umbrella slows the fall.
        if (hasUmbrella && velocity.y < -umbrellaFallSpeed)
        {
            velocity.y = -umbrellaFallSpeed;
        }
        body.velocity = velocity;

        // attack is used up even without the sword, so an old swipe does not swing later.
        if (attack)
        {
            attack = false;
            if (hasSword && !sword.activeSelf)
            {
                StartCoroutine(swing());
            }
        }
    }

    /// <summary>
    /// Grounded when a solid collider other than the player's own lies in a thin strip under the
    /// box collider, kept inside its sides so that a wall flush with a side is not ground.
    /// </summary>
    void checkGround()
    {
        Bounds feet = GetComponent<BoxCollider2D>().bounds;
        Collider2D[] hits = Physics2D.OverlapAreaAll(new Vector2(feet.min.x + 0.01f, feet.min.y), new Vector2(feet.max.x - 0.01f, feet.min.y - 0.1f));
        grounded = false;
        foreach (Collider2D hit in hits)
        {
            if (hit.gameObject != gameObject && !hit.isTrigger)
            {
                grounded = true;
            }
        }
    }

    IEnumerator swing()
    {
        anim.SetTrigger("Attack");
        sword.SetActive(true);
        yield return new WaitForSeconds(swingTime);
        sword.SetActive(false);
    }
}

/*
 * Drives a flying enemy that patrols sideways, swoops at the player along a curve, and shrinks
 * away once its animator's Die flag is set. Each Update finds the player and then chooses to die,
 * attack or patrol. The animator's Attack bool starts a swoop, and Update clears it again when the
 * curved path ends. Collisions turn the bird around, destroy it when a stone hits it from above,
 * or kill the player.
 */
using UnityEngine;
using System.Collections;

public class bird2AI : MonoBehaviour
{
    private Transform player;

    private float distance;
    private float playerX, enemyX;

    int direction = 1;
    float maxSpeed = 6;

    Vector3 startPos, endPos, controlPoint;
    float currentDuration = 0;
    float duration = 1.5f;

    /// <summary>
    /// Grows only on frames outside a swoop, and attackPlayer needs it above 2 seconds, so swoops
    /// start at least 2 seconds apart.
    /// </summary>
    float timeSinceLastAttack = 0;

    Animator anim;
    bool dying;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;

        playerX = player.position.x;
        enemyX = transform.position.x;

        distance = playerX - enemyX;

        if (anim.GetBool("Die"))
        {
            // The dying flag keeps the death coroutine from starting again while Die stays true.
            if (!dying)
                StartCoroutine(die());
            dying = true;
        }
        else if ((Mathf.Abs(distance) < 5) && (playerX * -direction < (enemyX * -direction)))
        {
            // Reached when the player is under 5 units away and ahead in the travel direction.
            // With direction 1 the product test reduces to playerX > enemyX, and with -1 to
            // playerX < enemyX.
            attackPlayer();
        }
        else
        {
            lookForPlayer();
        }

        if(anim.GetBool("Attack"))
        {
            // A zero duration marks the first frame of a swoop, so the path is fixed once: 10
            // units ahead at the same height, bending toward a point 2 below the player.
            if (currentDuration == 0)
            {
                startPos = transform.position;
                endPos = new Vector3(startPos.x + (direction * 10), startPos.y, startPos.z);
                controlPoint = player.position + new Vector3(0, -2, 0);
            }

            transform.position = CalculateBezierPoint(currentDuration / duration, startPos, endPos, controlPoint);

            currentDuration += Time.deltaTime;

            if(currentDuration > duration)
            {
                currentDuration = 0;
                anim.SetBool("Attack", false);
            }
        }
        else
        {
            timeSinceLastAttack += Time.deltaTime;
        }
    }

    void attackPlayer()
    {
        if(!anim.GetBool("Attack") && timeSinceLastAttack > 2.0f)
        {
            anim.SetBool("Attack", true);
            timeSinceLastAttack = 0;
        }
    }

    void lookForPlayer()
    {
        // Pushes with force 3 while speed along direction is under maxSpeed, then pins velocity at
        // exactly maxSpeed with no vertical part.
        if (direction * GetComponent<Rigidbody2D>().velocity.x < maxSpeed)
            GetComponent<Rigidbody2D>().AddForce(Vector2.right * direction * 3);
        else
            GetComponent<Rigidbody2D>().velocity = new Vector2(maxSpeed * direction, 0);
    }

    IEnumerator die()
    {
        yield return new WaitForSeconds(1f);

        StartCoroutine(shrink());
    }

    IEnumerator shrink()
    {
        while (transform.localScale.x > 0)
        {
            transform.localScale -= new Vector3(Time.deltaTime * 5, Time.deltaTime * 5, 0);
            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Quadratic Bezier. At t = 0.5 the result is 0.25 start + 0.5 control + 0.25 end, so with
    /// start and end at y 0 and control at y -4, the midpoint dips to y -2.
    /// </summary>
    Vector3 CalculateBezierPoint(float t, Vector3 startPosition, Vector3 endPosition, Vector3 controlPoint)
    {
        //vector3 equation for lerping in a bezier
        float u = 1 - t;
        float uu = u * u;
        float tt = t * t;

        Vector3 point = uu * startPosition;
        point += 2 * u * t * controlPoint;
        point += tt * endPosition;

        return point;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Vector2 contactPoint = collision.contacts[0].point;
        Vector2 center = GetComponent<Collider2D>().bounds.center;
        Vector2 extents = GetComponent<Collider2D>().bounds.extents;


        bool right = contactPoint.x > center.x;
        bool left = contactPoint.x < center.x;
        // Extents are half the bounds size, so above means the contact lies in the collider's top
        // quarter.
        bool above = contactPoint.y > center.y + extents.y/2;
        float scale = Mathf.Abs(transform.localScale.x);

        // A hit on the right sends the bird left with positive x scale, and a hit on the left does
        // the reverse. Player contacts never turn it.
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

        if (collision.gameObject.tag == "Player")
        {
            gameManager.playerDie();
        }
    }

}

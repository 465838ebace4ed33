/*
 * Keeps three spike balls hanging from three ceiling points and respawns all three after every one
 * has been destroyed. Each ball is created under its ceiling transform and tied to its hinge
 * rigidbody through joints in both directions.
 */
using UnityEngine;
using System.Collections;

public class spawnSpikeBalls : MonoBehaviour {
    public GameObject SpikeBall;
    public Transform ceiling1;
    public Transform ceiling2;
    public Transform ceiling3;

    public GameObject ballObject1;
    public GameObject ballObject2;
    public GameObject ballObject3;

    public Rigidbody2D hinge1;
    public Rigidbody2D hinge2;
    public Rigidbody2D hinge3;

    private float startHeight = -7.5f;

    void Update()
    {
        // StartCoroutine runs spawnNewBalls up to its first yield straight away. All three fields
        // are therefore set within this call, so only one respawn starts.
        if (ballObject1 == null && ballObject2 == null && ballObject3 == null)
        {
            StartCoroutine(spawnNewBalls());
        }
    }

    IEnumerator spawnNewBalls()
    {

        
        // The position is given in world space, so each ball starts at its ceiling's x and at y
        // 30, and it is parented to that ceiling.
        ballObject1 = Instantiate(SpikeBall, new Vector2(ceiling1.position.x, 30), Quaternion.identity, ceiling1);
        ballObject2 = Instantiate(SpikeBall, new Vector2(ceiling2.position.x, 30), Quaternion.identity, ceiling2);
        ballObject3 = Instantiate(SpikeBall, new Vector2(ceiling3.position.x, 30), Quaternion.identity, ceiling3);
        // The prefab's first child must carry a Rigidbody2D and a DistanceJoint2D, because the
        // joints are wired to that child.
        hinge1.GetComponent<FixedJoint2D>().connectedBody = ballObject1.transform.GetChild(0).GetComponent<Rigidbody2D>();
        hinge2.GetComponent<FixedJoint2D>().connectedBody = ballObject2.transform.GetChild(0).GetComponent<Rigidbody2D>();
        hinge3.GetComponent<FixedJoint2D>().connectedBody = ballObject3.transform.GetChild(0).GetComponent<Rigidbody2D>();
        ballObject1.transform.GetChild(0).gameObject.GetComponent<DistanceJoint2D>().connectedBody = hinge1;
        ballObject2.transform.GetChild(0).gameObject.GetComponent<DistanceJoint2D>().connectedBody = hinge2;
        ballObject3.transform.GetChild(0).gameObject.GetComponent<DistanceJoint2D>().connectedBody = hinge3;
        yield return null;
    }

    IEnumerator dropBall(GameObject ball)
    {
        // Lowers the ball by 10 units per second until it reaches y -7.5 or below.
        while (ball.transform.position.y > startHeight)
        {
            ball.transform.position = new Vector2(ball.transform.position.x, ball.transform.position.y - (Time.deltaTime * 10));
            print("Lowering " + ball.name);
            yield return null;
        }
        yield return new WaitForEndOfFrame();
    }
}

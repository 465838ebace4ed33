/*
 * Scrolls this cloud left at speed units per second and wraps it forward once its right edge
 * passes the left bound's right edge. length is the collider's world width times magnitude,
 * measured once at Start.
 */
using UnityEngine;

public class cloudsRoll : MonoBehaviour {

    public float speed = 1;
    public float magnitude = 1;

    private float overlap = 0.2f;

    private float length;
    private BoxCollider2D cloudBounds;
    public BoxCollider2D leftBound;

    private void Start()
    {
        cloudBounds = this.GetComponent<BoxCollider2D>();
        length = cloudBounds.bounds.size.x*magnitude;
    }

    private void Update()
    {
        this.transform.position -= new Vector3(Time.deltaTime * speed, 0);

        if (cloudBounds.bounds.center.x + cloudBounds.bounds.extents.x < leftBound.bounds.center.x + leftBound.bounds.extents.x)
        {
            // E.g. width 10 and magnitude 1 give a jump of 20 - 0.2 = 19.8 units.
            this.transform.position = new Vector3(this.transform.position.x + length*2 - overlap, this.transform.position.y);
        }
    }

}

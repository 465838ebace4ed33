/*
 * Bobs the object: it rises for one second, sinks for one second, then snaps back to its starting
 * height and repeats.
 */
using UnityEngine;

public class objectFloat : MonoBehaviour
{
    private Vector3 position;
    private float hoverTime = 1.0f;
    private float speed = 2.0f;
    private float startHeight;
    void Start()
    {
        startHeight = transform.position.y;
    }
    void Update()
    {
        position = transform.position; //The current position
        
        hoverTime-= Time.deltaTime;

        if (hoverTime >= 0)
            transform.position = position + new Vector3(0, Time.deltaTime / speed, 0);
        if (hoverTime < 0)
            transform.position = position - new Vector3(0, Time.deltaTime / speed, 0);
        if (hoverTime < -1)
        {
            // The snap removes drift left by uneven frame times.
            transform.position = new Vector3(transform.position.x, startHeight);
            hoverTime = 1.0f;
        }
    }
}

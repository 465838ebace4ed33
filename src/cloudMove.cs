/*
 * Sets every cloud moving left at 1.5 units per second through its Rigidbody2D. Then, each frame,
 * it moves any cloud that has passed left of endZone back to startZone's x, keeping its height, so
 * the set loops for as long as the coroutine runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cloudMove : MonoBehaviour
{
    public GameObject[] cloud;
    public Transform endZone;
    public Transform startZone;
    private float speed = -1.5f;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(Spawn());
    }

    private IEnumerator Spawn()
    {
        for (int i = 0; i < cloud.Length; i++)
        {
            cloud[i].GetComponent<Rigidbody2D>().velocity = new Vector2(speed, 0);
        }

        while (true)
        {
            for (int i = 0; i < cloud.Length; i++)
            {
                if (cloud[i].transform.position.x < endZone.position.x)
                {
                    cloud[i].transform.position = new Vector3(startZone.position.x, cloud[i].transform.position.y, 0);
                }
            }
            yield return null;
        }
    }
}

/*
 * A rubble piece that waits a random time, then shrinks and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class rubble : MonoBehaviour
{
    private float maxTime = 2.0f;
    private float minTime;
    private float realTime;
    private float t;
    void Start()
    {
        // minTime keeps its default of 0, so the delay falls between 0 and 2 seconds.
        realTime = Random.Range(minTime, maxTime);
    }

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime;
        if (t > realTime)
        {
            StartCoroutine(shrink());
            // Disabling stops Update from starting the shrink again on every frame, while the
            // coroutine keeps running.
            enabled = false;
        }
    }

    private IEnumerator shrink()
    {
        while (transform.localScale.x > 0.0f)
        {
            // Scale falls by 2 per second, so a unit-scale piece is gone in about half a second.
            transform.localScale -= new Vector3(Time.deltaTime * 2, Time.deltaTime * 2, 0.0f);
            yield return new WaitForEndOfFrame();
        }
        Destroy(transform.gameObject);
    }
}

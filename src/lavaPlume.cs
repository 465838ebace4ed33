/*
 * Cycles a lava cap between the local heights min and max, pausing holdTime seconds at each end.
 * Update acts as a dispatcher: when Lava is rising, falling or hold, it starts the matching
 * coroutine and parks the state in waiting. The coroutine writes the next state when it ends.
 * Other code can redirect the cycle by writing Lava, since the next Update stops all running
 * coroutines first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class lavaPlume : MonoBehaviour
{
    public enum lavaStatus
    {
        rising,
        falling,
        waiting,
        hold
    }
    public GameObject cap;
    public float min;
    public float max;
    public float speed;
    public float holdTime;
    public bool isUp;

    public lavaStatus Lava;

    private void Awake()
    {
        cap.transform.localPosition = new Vector2(cap.transform.localPosition.x, min);
        isUp = false;
        Lava = lavaStatus.hold;
    }

    // Update is called once per frame
    void Update () {
		
        switch(Lava)
        {
            case lavaStatus.rising:
                StopAllCoroutines();
                Lava = lavaStatus.waiting;
                StartCoroutine(plumeRise());
                break;
            case lavaStatus.falling:
                StopAllCoroutines();
                Lava = lavaStatus.waiting;
                StartCoroutine(plumeFall());
                break;
            case lavaStatus.hold:
                StopAllCoroutines();
                Lava = lavaStatus.waiting;
                StartCoroutine(hold());
                break;
            default:
                break;
        }
	}

    IEnumerator hold()
    {
        float timeToHold = holdTime;

        while(timeToHold > 0)
        {
            timeToHold -= Time.deltaTime;
            yield return null;
        }
        // isUp picks the direction after a hold, so setting it together with Lava decides where
        // the cap goes next.
        if(isUp)
        {
            Lava = lavaStatus.falling;
        }
        else
        {
            Lava = lavaStatus.rising;
        }
    }


    IEnumerator plumeRise()
    {
        // The last step can carry the cap past max by up to one frame's speed*deltaTime; plumeFall
        // does the same at min.
        while(cap.transform.localPosition.y < max)
        {
            cap.transform.localPosition = new Vector2(cap.transform.localPosition.x, cap.transform.localPosition.y + (Time.deltaTime * speed));
            yield return null;
        }
        isUp = true;
        Lava = lavaStatus.hold;
    }

    IEnumerator plumeFall()
    {
        while (cap.transform.localPosition.y > min)
        {
            cap.transform.localPosition = new Vector2(cap.transform.localPosition.x, cap.transform.localPosition.y - (Time.deltaTime * speed));
            yield return null;
        }
        isUp = false;
        Lava = lavaStatus.hold;
    }
}

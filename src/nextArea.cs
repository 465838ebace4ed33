using UnityEngine;

public class nextArea : MonoBehaviour {

    public GameObject startBounds;
    public GameObject nextBounds;
    public GameObject nextGround;

    /// <summary>
    /// When the player enters, the camera bounds are swapped and the player is pushed 5 units right
    /// so they land past the trigger.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            startBounds.SetActive(false);
            nextBounds.SetActive(true);
            collision.gameObject.transform.position += new Vector3(5, 0, 0);
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<playerCam>().Reset();
            // Disabling the component stops later trigger callbacks, so the area change happens
            // only once.
            this.enabled = false;
        }
    }

}

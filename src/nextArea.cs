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
        if (collision.gameObject.tag == "Player" && this.enabled)
        {
            startBounds.SetActive(false);
            nextBounds.SetActive(true);
            collision.gameObject.transform.position += new Vector3(5, 0, 0);
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<playerCam>().Reset();
            // Trigger callbacks still reach a disabled component, so the check above keeps the area
            // change to once.
            this.enabled = false;
        }
    }

}

using UnityEngine;

public class windGust : MonoBehaviour {

    /// <summary>
    /// While a player with an umbrella stays inside, pushes them along this object's up direction
    /// with a force of 45.
    /// </summary>
    int force = 45;

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player" && gameManager.playerInstance.hasUmbrella)
        {
            collision.gameObject.GetComponent<Rigidbody2D>().AddForce(transform.up * force);
        }
    }

}

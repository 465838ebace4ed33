using UnityEngine;

/// <summary>
/// Dynamite tool: explodes where it lies once its timer runs out. The timer counts scaled time, so
/// it stands still while a drag holds time at 0; Explosion sets it to 0 to chain.
/// </summary>
public class dynamite : MonoBehaviour
{
    public float timeToDetonate = 3f;
    public GameObject explosion;

    void Update()
    {
        timeToDetonate -= Time.deltaTime;
        if (timeToDetonate <= 0)
        {
            Instantiate(explosion, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}

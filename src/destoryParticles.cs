/*
 * Destroys this particle object after its start-lifetime multiplier, in seconds.
 */
using UnityEngine;

public class destoryParticles : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Destroy(this.gameObject, this.GetComponent<ParticleSystem>().main.startLifetimeMultiplier);
    }
}

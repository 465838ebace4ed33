/*
 * Plays the jump sound whenever a collider tagged Player hits the trampoline.
 */
using UnityEngine;

public class trampoline : MonoBehaviour
{
    public AudioClip jumpSound;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == "Player")
        {
            soundManager.playSound(jumpSound);
        }
    }
}

/*
 * Grows a bomb to size on its first enemy contact, then destroys it once lenght seconds of scaled
 * time have passed.
 */
using UnityEngine;

// Script for bomb
public class Bomb : MonoBehaviour
{
    float time;
    public float size = 10;
    public float lenght = 5;
    bool attach;

    private void FixedUpdate()
    {
        // Destroy after 5 second
        if (attach == true)
        {
            // Later enemy contacts only reset the scale, and the countdown keeps running from the
            // first contact.
            if (time > lenght)
            {
                Destroy(gameObject);
            } else
            {
                time += 1f * Time.deltaTime;
            }
        }
    }

    // If enemy hit
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Add size
        if (collision.gameObject.CompareTag("Enemy") == true)
        {
            gameObject.transform.localScale = new Vector3(size, size);
            attach = true;
        }
    }
}

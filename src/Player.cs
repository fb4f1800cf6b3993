/*
 * Moves the player from axis input on each physics step and runs two abilities that Power unlocks:
 * a sprint on Left Shift and a half-speed slow time on Backspace. Each ability uses one slot of
 * the time array for a 6-second cycle, acting for the first 2 seconds and blocking reuse until the
 * cycle ends. Escape opens the pause panel, and touching an enemy freezes time until contact ends.
 */
using UnityEngine;

// Script for player
public class Player : MonoBehaviour
{
    Rigidbody2D rb;
    public float speed = 5;
    private float[] time = new float[2];
    public GameObject pause;
    public Power power;
    bool run;

    public GameObject showrun;
    bool cooldown;

    public Score score;

    public GameObject showSlowTime;
    bool slowCooldown;
    bool slowing;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        // Check if power avaliable

        // Check if player run
        if (power.canRun == true && cooldown != true)
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                run = true;
            }
        }

        // Check if player slow time
        if (power.canSlowTime == true && slowCooldown != true)
        {
            if (Input.GetKey(KeyCode.Backspace))
            {
                slowing = true;
            }
        }

        float x = Input.GetAxis("Horizontal");
        float y = Input.GetAxis("Vertical");
        Vector2 dir = new Vector2(x, y);
        // Normalizing keeps diagonal input from moving faster than straight input.
        dir.Normalize();

        // When running state
        if (run == true)
        {
            showrun.SetActive(false);
            // For example, at 1.5 the direction is doubled; from 2 to 6 the player moves at normal
            // speed, but run stays true, so Shift does nothing until the reset at 6.
            time[0] += 1f * Time.deltaTime;
            if (time[0] < 2f)
            {
                dir *= new Vector2(2f, 2f);
                cooldown = true;
            }
            if (time[0] > 6f)
            {
                time[0] = 0;
                run = false;
                cooldown = false;
            }
        } else
        {
            // Show when not run
            if (power.canRun == true)
            {
                showrun.SetActive(true);
            }
        }

        // In FixedUpdate, Time.deltaTime is the fixed step, so with a 0.02 s step this comes to
        // speed units per second.
        rb.velocity = dir * speed * Time.deltaTime * 50;

        // Input in slowing time state
        if (slowing == true)
        {
            showSlowTime.SetActive(false);
            // Counts unscaled time so that the halved timeScale does not stretch this ability's
            // own timer.
            time[1] += 1f * Time.unscaledDeltaTime;
            if (time[1] < 2f)
            {
                Time.timeScale = 0.5f;
                slowCooldown = true;
            }
            else
            {
                Time.timeScale = 1;
            }
            if (time[1] > 6f)
            {
                Time.timeScale = 1;
                time[1] = 0;
                slowing = false;
                slowCooldown = false;
            }
        }
        else
        {
            if (power.canSlowTime == true)
            {
                showSlowTime.SetActive(true);
            }
        }

        // Show pause when press Esc
        if (Input.GetKey(KeyCode.Escape))
        {
            // Pauses only while time is running, so the panel never opens over a frozen prompt.
            if (Time.timeScale > 0)
            {
                pause.SetActive(true);
                Time.timeScale = 0;
            }
        }
    }

    // Stop time when collapse with enemy
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Enemy") == true)
        {
            Time.timeScale = 0f;
        }
    }

    // if collapse with enemy, slow time and check press key
    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Enemy") == true)
        {
            Time.timeScale = 0f;
        }
    }

    // Time back to normal
    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Enemy") == true)
        {
            // Leaving the enemy restores normal speed; Battle's OnDestroy also does this when the
            // enemy dies.
            Time.timeScale = 1;
        }
    }
}

using UnityEngine;
using TMPro;

// Script for skill of player
public class Power : MonoBehaviour
{
    /// <summary>
    /// Indices: 0 aura, 1 spike, 2 shield, 3 auto aura, 4 auto bomb, 5 invisible; speed sets each
    /// fill rate, 0 disables.
    /// </summary>
    public float[] time = new float[7];
    public float[] speed = new float[7];

    // Circle size of aura
    public float size = 3;
    // Circle show time
    public float auratime = 10;
    // Circle out time
    public float auraout = 2;

    public GameObject circle;

    // Song check first time call aura in each show time
    bool auraFirstSong = true;

    public GameObject spike;
    int spikes;
    public int numSpike;

    public GameObject shield;
    GameObject protect;

    public bool autoAura;
    public bool haveAura;
    public bool haveSpike;

    public GameObject bomb;
    public bool autoBomb;
    public bool haveBomb;

    public bool cankill;
    public bool canRun;
    public int numShield;
    public int maxShield;
    public TMP_Text shieldtext;
    public GameObject shieldshow;
    SpriteRenderer renderSprite;
    public bool haveInvisible;
    public float invisibleTime = 2;
    BoxCollider2D boxCollider2D;

    public bool canSlowTime;

    public AudioSource[] source;
    public AudioClip[] clip;
    bool invisible;

    // Start is called before the first frame update
    void Start()
    {
        renderSprite = GetComponent<SpriteRenderer>();
        boxCollider2D = GetComponent<BoxCollider2D>();

        // Setup for song
        for (int i = 0; i < 4; i++)
        {
            source[i].clip = clip[i];
            source[i].playOnAwake = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Check shield
        if (maxShield > 0)
        {
            if (numShield < 0)
            {
                numShield = 0;
            }
            shieldshow.SetActive(true);
            shieldtext.text = numShield.ToString();
        }

        // Time calculate on each skill
        if (time[0] <= auratime)
        {
            // Unscaled, so timers keep filling while time is frozen during prompts.
            time[0] += speed[0] * Time.unscaledDeltaTime * 10;
        }
        if (time[1] <= 10)
        {
            time[1] += speed[1] * Time.unscaledDeltaTime * 10;
        }
        if (time[2] <= 10)
        {
            // Max is max shield
            if (numShield < maxShield)
            {
                time[2] += speed[2] * Time.unscaledDeltaTime * 10;
            }
        }
        if (autoAura == true)
        {
            if (time[3] <= 15)
            {
                time[3] += speed[3] * Time.unscaledDeltaTime * 10;
            }
        }
        if (autoBomb == true)
        {
            if (time[4] <= 15)
            {
                time[4] += speed[4] * Time.unscaledDeltaTime * 10;
            }
        }
        if (haveInvisible == true)
        {
            if (time[5] <= 15)
            {
                time[5] += speed[5] * Time.unscaledDeltaTime * 10;
            }
        }
    }

    private void FixedUpdate()
    {
        // For size circle
        circle.transform.localScale = new Vector3(size, size);
        // Past auratime the aura shows, then hides after auraout more at two per scaled second and
        // the timer restarts.
        if (time[0] > auratime)
        {
            if (auraFirstSong == true)
            {
                source[0].Play();

                // Disable this after call song
                auraFirstSong = false;
            }

            // Unhide circle
            circle.SetActive(true);
            // But stay a while and hide
            if (time[0] > auratime + auraout)
            {
                circle.SetActive(false);
                time[0] = 0;
            }
            // Advance aura timer
            time[0] += Time.deltaTime * 2;
        }
        else // Enable song call when aura is not shown
        {
            auraFirstSong = true;
        }
        

        // Drops one spike per physics step until numSpike are placed, then resets the timer.
        if (time[1] > 10)
        {
            // If call less one unit will create
            if (spikes < numSpike)
            {
                spikes++;
                // Drop at player position
                Instantiate(spike, gameObject.transform.position, Quaternion.identity);
            }
            else
            {
                time[1] = 0;
                spikes = 0;
                source[1].Play();
            }
        }

        if (time[2] > 10)
        {
            // Increase shield
            numShield++;
            // One shield object is shared by all charges and made only when none exists.
            if (protect == null)
            {
                protect = Instantiate(shield, transform);
            }
            time[2] = 0;
            source[2].Play();
        }

        // Check how long invisible works
        if (invisible == true)
        {
            // Invisibility lasts until time[5] passes 15 + invisibleTime; as a trigger with no
            // tag, enemies neither collide nor freeze time.
            if (time[5] > 15 + invisibleTime)
            {
                gameObject.tag = "Player";
                renderSprite.color = Color.blue;
                boxCollider2D.isTrigger = false;
                time[5] = 0;
                invisible = false;
            }
            else
            {
                gameObject.tag = "Untagged";
                time[5] += Time.deltaTime * 2;
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        // Check auto aura when exit from collision with enemy
        if (collision.gameObject.CompareTag("Enemy") == true)
        {
            // Condition meet
            if (time[3] > 15 )
            {
                source[0].Play();
                // Pushes the aura timer just past its threshold so the next FixedUpdate shows the
                // aura.
                time[0] = auratime + 0.01f;
                time[3] = 0;
            }

            // Condition meet
            if (time[4] > 15)
            {
                source[1].Play();
                Vector3 bombPos = gameObject.transform.position;
                Instantiate(bomb, bombPos, Quaternion.identity);
                time[4] = 0;
            }

            // Condition meet
            if (time[5] > 15)
            {
                source[3].Play();
                gameObject.tag = "Untagged";
                renderSprite.color = Color.white;
                boxCollider2D.isTrigger = true;
                invisible = true;
            }
        }
    }
}

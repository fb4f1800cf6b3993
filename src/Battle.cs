/*
 * Turns an enemy into a typed-key prompt. When it touches the player, or a battle enemy touches an
 * aura or spike, it freezes time, picks a random letter, spawns the prompt object, and Update
 * watches typed input for that letter. Pressing the letter, or the prompt's Duration setting
 * suicide after spending an extra life, awards score and destroys the enemy. OnDestroy then
 * restores time, removes the prompts and raises the shared shrink rate. Immu enemies also show a
 * second letter whose press costs a life or shows the death screen, while killable enemies die
 * straight away on aura, spike or shield contact.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

// Script for enemys
public class Battle : MonoBehaviour
{
    // List of songs
    public AudioClip[] clip;
    /// <summary>
    /// Roles by index: source[0] plays when a prompt opens and is stopped in OnDestroy, source[1]
    /// plays on a shield hit, and source[2] plays on a die-letter press.
    /// </summary>
    public AudioSource[] source;

    /// <summary>
    /// Pairs the first three clips with the first three sources, so both arrays need at least three
    /// entries or this throws.
    /// </summary>
    private void Start()
    {
        // Set up songs
        for (int i = 0; i < 3; i++)
        {
            source[i].clip = clip[i];
            source[i].playOnAwake = false;
        }
    }

    public GameObject show;
    public TMP_Text text;
    GameObject word;
    public Score score;
    public bool immu;
    public bool battle;
    Duration duration;
    public Power power;
    public Duration dura;

    public GameObject dieWord;
    public TMP_Text dieText;
    GameObject dieWordShown;
    /// <summary>
    /// '}' is the idle value for both letters; opening a prompt replaces them with a lowercase
    /// letter, and a shrunk prompt, the death path or OnDestroy puts it back.
    /// </summary>
    char key = '}';
    char dieKey = '}';
    public GameObject death;
    public GameObject showtext;

    // Update is called once per frame
    void Update()
    {
        // Check if player input key
        if (Input.inputString.Contains(key.ToString().ToLower()) || Input.inputString.Contains(key.ToString().ToUpper()))
        {
            // Add score and check if current score > 1000 score
            score.score += 10 + score.extraScore;
            // Past 1000 points, each award adds a further 2 per 100 points held, plus extraScore
            // again. For example, from 1990 with extraScore 0, the +10 gives 2000, then 2000 / 100
            // * 2 adds 40, ending at 2040.
            if (score.score > 1000)
            {
                score.score += score.score / 100 * 2 + score.extraScore;
            }
            Destroy(gameObject);
        } else if (duration != null)
        {
            // If word is disappear, set fail key tobe '}'
            if (duration.multi <= 0)
            {
                // Once the prompt has shrunk to zero the letter is cleared, so a late press no
                // longer kills the enemy; Duration then handles the life loss or the death screen.
                key = '}';
            }
        }

        // If word is dissapear fast then add score and destroy enemy
        if (word != null && duration.suicide)
        {
            // Duration sets suicide when it spends an extra life on a shrunk prompt; the enemy is
            // then removed with the same award as a correct press.
            score.score += 10 + score.extraScore;
            if (score.score > 1000)
            {
                score.score += score.score / 100 * 2 + score.extraScore;
            }
            Destroy(gameObject);
        }

        // Only immu enemies set dieKey to a letter; pressing it spends an extra life or ends the
        // run.
        if (Input.inputString.Contains(dieKey.ToString().ToLower()) || Input.inputString.Contains(dieKey.ToString().ToUpper()))
        {
            // Plays before the branch, so the sound is started whether a life is spent or the run
            // ends.
            source[2].Play();

            // Check extra life and remove
            // Else setup death scene
            if (score.extralife > 0)
            {
                // Spending a life only removes this enemy; its OnDestroy then unfreezes time and
                // clears both prompts.
                score.extralife--;
                Destroy(gameObject);
            }
            else
            {
                // With no life left, the enemy is not destroyed here, so OnDestroy does not run
                // and time stays frozen behind the death screen; clearing both letters makes
                // further presses do nothing.
                death.SetActive(true);
                showtext.SetActive(false);
                key = '}';
                dieKey = '}';
                // Throws if dieWordShown was never created; only reachable when dieKey was set, which
                // also creates dieWordShown.
                Destroy(dieWordShown.gameObject);
            }
        }
    }

    /// <summary>
    /// Set by the first prompt start and never cleared, so each enemy opens at most one prompt, and
    /// the Stay and trigger paths cannot reopen it.
    /// </summary>
    bool hitplayer;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // if player hit
        if (collision.gameObject.CompareTag("Player") && hitplayer == false)
        {
            // Freezing time stops physics and scaled timers, while Duration keeps shrinking the
            // prompt on unscaled time.
            Time.timeScale = 0;
            // Random.Range with ints excludes the upper bound, so rand runs from 97 to 122, which
            // the cast turns into a lowercase letter; the label shows it upper-case.
            int rand = Random.Range(97, 123);
            key = (char)rand;
            text.text = key.ToString().ToUpper();

            // The prompt starts at the enemy's position; Duration moves it to a random spot around
            // the camera on its first Update.
            word = Instantiate(show, transform.position, Quaternion.identity);
            duration = word.GetComponent<Duration>();
            word.SetActive(true);

            // if this enemy have immu
            hitplayer = true;
            if (immu == true)
            {
                // Redraws until the die letter differs from key and from four fixed codes, so one
                // press can never both kill the enemy and cost a life.
                int randNum;
                do
                {
                    randNum = Random.Range(97, 123);
                } while (rand == randNum || randNum == 97 || randNum == 100 || randNum == 115 || randNum == 119);
                dieKey = (char)randNum;
                dieText.text = dieKey.ToString().ToUpper();

                dieWordShown = Instantiate(dieWord, transform.position, Quaternion.identity);
                dieWordShown.SetActive(true);
            }
            source[0].Play();
        }
    }

    /// <summary>
    /// Repeats the Enter setup for an enemy already touching the player whose prompt has not opened
    /// yet; unlike Enter, it plays no sound.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision)
    {
        // Same as at the top
        if (collision.gameObject.CompareTag("Player") && hitplayer == false)
        {
            Time.timeScale = 0;
            int rand = Random.Range(97, 123);
            key = (char)rand;
            text.text = key.ToString().ToUpper();

            word = Instantiate(show, transform.position, Quaternion.identity);
            duration = word.GetComponent<Duration>();
            word.SetActive(true);

            hitplayer = true;
            if (immu == true)
            {
                int randNum;
                do
                {
                    randNum = Random.Range(97, 123);
                } while (rand == randNum || randNum == 97 || randNum == 100 || randNum == 115 || randNum == 119);
                dieKey = (char)randNum;
                dieText.text = dieKey.ToString().ToUpper();

                dieWordShown = Instantiate(dieWord, transform.position, Quaternion.identity);
                dieWordShown.SetActive(true);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // If enemy hit object in game
        if ((immu == true && power.cankill == true) || immu == false)
        {
            // if hit aura or spike
            if (collision.gameObject.CompareTag("Aurakill") || collision.gameObject.CompareTag("Spike"))
            {
                // Add score
                score.score += 10 + score.extraScore;
                if (score.score > 1000)
                {
                    score.score += score.score / 100 * 2 + score.extraScore;
                }
                // Destroy spike and its self
                if (collision.gameObject.CompareTag("Spike"))
                {
                    // A spike is used up along with the enemy, while an aura stays in place.
                    Destroy(collision.gameObject);
                }

                Destroy(gameObject);
            }

            // if hit shield
            if (collision.gameObject.CompareTag("Shield"))
            {
                // Add score and destroy if shield is 0
                score.score += 10 + score.extraScore;
                if (score.score > 1000)
                {
                    score.score += score.score / 100 * 2 + score.extraScore;
                }
                // Each shield hit uses one charge, and the shield object is removed only when the
                // count reaches zero; Power clamps negatives and regrows charges on its own timer.
                power.numShield--;
                source[1].Play();
                if (power.numShield <= 0)
                {
                    Destroy(collision.gameObject);
                }
                Destroy(gameObject);
            }
        }

        // This run with enemy that start a battle
        else if (battle == true)
        {
            // Do the same where the requirement above is not met
            if ((collision.gameObject.CompareTag("Aurakill") || collision.gameObject.CompareTag("Spike")) && hitplayer == false)
            {

                // A battle enemy that cannot be killed treats aura or spike contact like touching
                // the player and opens its prompt instead of dying.
                Time.timeScale = 0;
                int rand = Random.Range(97, 123);
                key = (char)rand;
                text.text = key.ToString();

                word = Instantiate(show, transform.position, Quaternion.identity);
                duration = word.GetComponent<Duration>();
                word.SetActive(true);

                hitplayer = true;
                if (immu == true)
                {
                    int randNum;
                    do
                    {
                        randNum = Random.Range(97, 123);
                    } while (rand == randNum || randNum == 97 || randNum == 100 || randNum == 115 || randNum == 119);
                    dieKey = (char)randNum;
                    dieText.text = dieKey.ToString().ToUpper();

                    dieWordShown = Instantiate(dieWord, transform.position, Quaternion.identity);
                    dieWordShown.SetActive(true);
                }
                source[0].Play();
            }

            if (collision.gameObject.CompareTag("Shield"))
            {
                // Shield contact is handled the same way in both branches, so a shield always
                // removes the enemy at the cost of a charge.
                score.score += 10 + score.extraScore;
                if (score.score > 1000)
                {
                    score.score += score.score / 100 * 2 + score.extraScore;
                }
                power.numShield--;
                source[1].Play();
                if (power.numShield <= 0)
                {
                    Destroy(collision.gameObject);
                }
                Destroy(gameObject);
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // A killable enemy that stays inside an aura or on a spike dies as it would in
        // OnTriggerEnter2D; the shield and battle cases are handled only on enter.
        if ((immu == true && power.cankill == true) || immu == false)
        {
            if (collision.gameObject.CompareTag("Aurakill") || collision.gameObject.CompareTag("Spike"))
            {
                score.score += 10 + score.extraScore;
                if (score.score > 1000)
                {
                    score.score += score.score / 100 * 2 + score.extraScore;
                }
                if (collision.gameObject.CompareTag("Spike"))
                {
                    Destroy(collision.gameObject);
                }
                Destroy(gameObject);
            }
        }
    }

    private void OnDestroy()
    {
        // This ends the freeze started by the prompt and runs whenever the enemy is destroyed,
        // whether or not a prompt was open.
        Time.timeScale = 1;

        key = '}';
        if (word != null)
        {
            Destroy(word);
        }
        dieKey = '}';
        if (dieWordShown != null)
        {
            Destroy(dieWordShown);
        }

        // Speed up skill check and add exp
        dura.decre += score.score / 1000 * 0.01f;
        score.scroll.size += 0.04f + score.extraPoint;

        // Stops the prompt sound in case the enemy dies before the sound has finished.
        source[0].Stop();
    }
}

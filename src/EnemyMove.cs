using UnityEngine;

// Script for enemy move
public class EnemyMove : MonoBehaviour
{
    Rigidbody2D rb;
    public Transform player;
    /// <summary>
    /// Speed is multiplied by deltaTime * 50, so at the default 0.02 s step it acts as units per
    /// second.
    /// </summary>
    float speed = 8;
    float time;
    public int type = 1;
    public Score score;
    long countedScore;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        // Speeds up by 0.1 each time the score passes another 1000, one step a physics step until it
        // has caught up.
        if (score.score - countedScore > 1000)
        {
            speed += 0.1f;
            countedScore += 1000;
        }

        // type 1 move direct to player
        if (player.tag == "Player")
        {
            if (type == 1)
            {
                float x = player.position.x - rb.position.x;
                float y = player.position.y - rb.position.y;
                Vector2 dir = new Vector2(x, y);
                dir.Normalize();
                rb.velocity = dir * speed * Time.deltaTime * 50;
            }

            // type 2 random teleport around player
            else if (type == 2)
            {
                // dont move
                rb.velocity = Vector2.zero;
                // Random teleport around player
                if (time > 2)
                {
                    // around 5 unit
                    float randX = Random.Range(player.position.x - 5, player.position.x + 5);
                    float randY = Random.Range(player.position.y - 5, player.position.y + 5);
                    transform.position = new Vector2(randX, randY);
                    time = 0;
                }
                // Time
                else
                {
                    time += 1f * Time.deltaTime;
                }
            }

            // type 3 increase direct to player size
            else if (type == 3)
            {
                // Random size and move
                float x = player.position.x - rb.position.x;
                float y = player.position.y - rb.position.y;
                Vector2 dir = new Vector2(x, y);
                dir.Normalize();

                // Smaller enemies move faster: scale 0.5 gives 2.5x, scale 3 gives zero speed.
                float size = 3 - transform.localScale.x;
                
                rb.velocity = dir * speed * Time.deltaTime * 50 * size;

                if (time > 2)
                {
                    // Random small and big
                    float sizeRand = Random.Range(0.5f, 3f);
                    transform.localScale = new Vector2(sizeRand, sizeRand);
                    time = 0;
                }
                else
                {
                    time += 1f * Time.deltaTime;
                }
            }
        } else
        {
            // Freeze when level up
            rb.velocity = Vector2.zero;
        }
    }

    private void Update()
    {
        // Type 4 only snaps onto the player during frozen time, the prompt or pause.
        if (type == 4)
        {
            // Move on top of player when time is frozen
            if (Time.timeScale == 0)
            {
                transform.position = player.position;
            }
        }
    }

    // increase speed
    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Enemy") == true)
        {
            // Touching another enemy raises speed every physics step while the contact lasts.
            speed += 0.1f;
        }
    }
}

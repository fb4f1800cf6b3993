using UnityEngine;

// Script for enemy time
public class Duration : MonoBehaviour
{
    /// <summary>
    /// Prompt size and remaining time in one value: at decre 4 it starts at 5 and hits 0 in 1.25
    /// real seconds.
    /// </summary>
    public float multi = 5;
    Transform tra;
    bool first = true;
    public Camera cam;
    public float decre = 4;
    public GameObject death;
    public GameObject show;
    public Score score;
    float time;
    public bool suicide;
    public Transform player;

    // Start is called before the first frame update
    void Start()
    {
        tra = GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        // Random spawn X axis and Y axis
        if (first == true)
        {
            first = false;
            // Placed within the camera view, half as far vertically as horizontally.
            float randX = Random.Range(-cam.orthographicSize, cam.orthographicSize);
            float randY = Random.Range(-cam.orthographicSize / 2, cam.orthographicSize / 2);
            tra.transform.position = new Vector2(randX + cam.gameObject.transform.position.x, randY + cam.gameObject.transform.position.y);
        }

        // Decrease number of size
        multi -= decre * Time.unscaledDeltaTime;
        multi = Mathf.Max(0, multi);

        // The size is time, and destroy when size is 0
        Vector3 v = new Vector3(multi, multi, 1);
        tra.transform.localScale = v;

        if (score.score > 6000)
        {
            if (time > 2f)
            {
                if (Random.Range(0, 50) >= 49)
                {
                    float randX = Random.Range(-cam.orthographicSize, cam.orthographicSize);
                    float randY = Random.Range(-cam.orthographicSize / 2, cam.orthographicSize / 2);
                    tra.transform.position = new Vector2(randX + cam.gameObject.transform.position.x, randY + cam.gameObject.transform.position.y);
                }
                time = 0;
            } else
            {
                // At 200 per real second the 2 threshold passes about every 0.01 s, each time a
                // 1-in-50 chance to jump the prompt elsewhere.
                time += 200f * Time.unscaledDeltaTime;
            }
        }

        // Check if collasp then player die
        // But can be revive
        // suicide is set once: the enemy removes itself and this prompt on its next Update.
        if (multi <= 0 && suicide == false)
        {
            if (score.extralife > 0)
            {
                suicide = true;
                score.extralife--;
            }
            else
            {
                death.SetActive(true);
                show.SetActive(false);
                // Untagging the player stops enemies chasing, since EnemyMove only moves while the
                // tag is "Player".
                player.tag = "Untagged";
            }
        }
        else if (multi > 0)
        {
            // Re-asserted every frame so nothing else resumes time while the prompt is shown.
            Time.timeScale = 0;
        }
    }
}

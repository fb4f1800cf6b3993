/*
 * Spawns waves of enemy prefabs just outside the camera's view, and both the wave size and the
 * range of prefabs grow with the score. Each FixedUpdate works out the wave size from the score.
 * Once the timer passes 2, it places each enemy at a random point around the camera. The component
 * must sit on a camera, and score must be assigned.
 */
using UnityEngine;

public class SpawnEnemies : MonoBehaviour
{
    private Camera cam;
    private float time;
    private float rate = 0.1f;
    public Transform player;
    public GameObject[] enemy;
    private int num = 1;
    public Score score;
    
    void Start()
    {
        cam = this.GetComponent<Camera>();
    }


    void FixedUpdate()
    {
        int count = 0;

        if (score.score < 10000)
        {
            num = 1;
        } else if(score.score < 100000)
        {
            num = 2;
        }
        else
        {
            // At 250000 points, integer division gives 2 + 2 * 2 = 6 enemies per wave.
            num = 2 + (int)((score.score/100000)*2);
        }

        if (time > 2)
        {
            
            // rate is set inside this loop, so the spawn interval follows the score reached at
            // the last wave.
            for (int i = 0; i < num; i++)
            {
                
                float x, y;
                // Redraws while the point lies inside the box of ±2.5 by ±1.5 orthographic sizes.
                // With size 5, a point is kept when |x| is at least 12.5 or |y| is at least 7.5,
                // within ±15 by ±10.
                do
                {
                    x = UnityEngine.Random.Range(-cam.orthographicSize * 3, cam.orthographicSize * 3);
                    y = UnityEngine.Random.Range(-cam.orthographicSize * 2, cam.orthographicSize * 2);
                } while (x < cam.orthographicSize * 2.5f && x > -cam.orthographicSize * 2.5f && y < cam.orthographicSize * 1.5f && y > -cam.orthographicSize * 1.5f);

                Vector3 position = new Vector3(x + cam.transform.position.x, y + cam.transform.position.y, 0);
                if(score.score < 2000)
                {
                    count = 1;
                    rate = 0.1f;

                } else if (score.score < 3000)
                {
                    count = 2;
                    rate = 0.1f;
                }
                else if (score.score < 4000)
                {
                    count = 3;
                    rate = 0.12f;
                }
                else if (score.score < 6000)
                {
                    count = 4;
                    rate = 0.13f;
                }
                else if (score.score < 8000)
                {
                    count = 5;
                    rate = 0.15f;
                }
                else if (score.score < 10000)
                {
                    count = 6;
                    rate = 0.17f;
                }
                else if (score.score < 30000)
                {
                    count = 7;
                    rate = 0.20f;
                }
                else if (score.score < 40000)
                {
                    count = 8;
                    rate = 0.23f;
                }
                else if (score.score < 50000)
                {
                    count = 9;
                    rate = 0.25f;
                } else
                {
                    count = 10;
                    rate = 0.29f;
                }
                // Picks uniformly among the first count prefabs, so the enemy array needs at least
                // 10 entries once the score reaches 50000.
                int rand = UnityEngine.Random.Range(0, count);
                Instantiate(enemy[rand], position, Quaternion.identity);
            }
            time = 0;
        }

        // Waves fire when time passes 2. With rate 0.1 that is every 4 s; with 0.29 it is about
        // every 1.4 s.
        time += Time.deltaTime * rate * 5;
    }
}

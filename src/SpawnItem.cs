/*
 * Each time the timer passes 1, drops one item prefab at a random point within two orthographic
 * sizes of the camera. The component must sit on a camera.
 */
using UnityEngine;

public class SpawnItem : MonoBehaviour
{
    private Camera cam;
    private float time;
    private float rate = 4;
    public GameObject item;
    public Transform player;
    void Start()
    {
        cam = this.GetComponent<Camera>();
    }

    void FixedUpdate()
    {
        if (time > 1)
        {
            Vector3 pos = Vector3.zero;
            do
            {
                float x = UnityEngine.Random.Range(-cam.orthographicSize * 2, cam.orthographicSize * 2);
                float y = UnityEngine.Random.Range(-cam.orthographicSize * 2, cam.orthographicSize * 2);
                pos = new Vector3(x + cam.transform.position.x, y + cam.transform.position.y, 0);
            } while (pos.x < player.position.x + 2 && pos.x > player.position.x - 2);

            Instantiate(item, pos, Quaternion.identity);
            time = 0;
        }

        // With rate 4 and a threshold of 1, an item spawns about every 0.25 s of game time.
        time += Time.deltaTime * rate;
    }
}

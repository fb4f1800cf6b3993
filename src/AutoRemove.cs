using UnityEngine;

// Script for spike
public class AutoRemove : MonoBehaviour
{
    /// <summary>
    /// Counts up at three times the physics step, so the 60 threshold is reached after about 20
    /// seconds of scaled time.
    /// </summary>
    private float time;

    void FixedUpdate()
    {
        // After a while will destroy itself
        if (time > 60f)
        {
            Destroy(gameObject);
            time = 0;
        }
        time += Time.deltaTime * 3;
    }
}

using UnityEngine;

// Script for camera
public class CameraMove : MonoBehaviour
{
    private Transform gameob;
    public Transform player;
    public AudioSource source;
    public AudioClip clip;

    void Start()
    {
        // Cached transform of the camera itself.
        gameob = GetComponent<Transform>();

        if (source != null && clip != null)
        {
            // Music in game scene
            source.clip = clip;
            source.Play();
            source.loop = true;
        }
    }

    void Update()
    {
        // Attach camera to player
        Vector3 v = new Vector3(player.position.x, player.position.y, gameob.position.z);
        gameob.position = v;
    }
}

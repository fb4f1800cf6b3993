/*
 * Plays looping music if both a source and a clip are assigned, and each frame moves the camera to
 * the player's x and y while keeping its own z.
 */
using UnityEngine;

// Script for camera
public class CameraMove : MonoBehaviour
{
    private Transform cameraTransform;
    public Transform player;
    public AudioSource source;
    public AudioClip clip;

    void Start()
    {
        cameraTransform = GetComponent<Transform>();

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
        Vector3 v = new Vector3(player.position.x, player.position.y, cameraTransform.position.z);
        cameraTransform.position = v;
    }
}

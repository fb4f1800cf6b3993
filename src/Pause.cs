using UnityEngine;
using UnityEngine.SceneManagement;

// Script for pause button
public class Pause : MonoBehaviour
{
    public GameObject pause;

    // Continue button
    public void Continue()
    {
        // Resumes full speed even if slow time was active.
        Time.timeScale = 1;
        pause.SetActive(false);
    }

    // Exit button
    public void Exit()
    {
        // Returns to scene 0 without restoring timeScale.
        SceneManager.LoadSceneAsync(0);
    }
}

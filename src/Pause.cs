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
        // Restores timeScale: with no enemy left to reset it in OnDestroy, a game started from the
        // menu would stay frozen.
        Time.timeScale = 1;
        SceneManager.LoadSceneAsync(0);
    }
}

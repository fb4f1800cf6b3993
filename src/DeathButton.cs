using UnityEngine;
using UnityEngine.SceneManagement;

// Button for when death
public class DeathButton : MonoBehaviour
{
    // Load replay this scene button (around building index 1)
    public void Play()
    {
        // Reloads whatever scene is active, so it works regardless of build index.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    // Load menu scene (around building index 0)
    public void Menu()
    {
        // Assumes the menu is scene 0 in build settings.
        SceneManager.LoadSceneAsync(0);
    }
}

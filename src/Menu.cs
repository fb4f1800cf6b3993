using UnityEngine;
using UnityEngine.SceneManagement;

// Script for menu
public class Menu : MonoBehaviour
{
    // Play to game
    public void Play()
    {
        // Assumes the game scene is build index 1.
        SceneManager.LoadSceneAsync(1);
    }

    // Close game
    public void Exit()
    {
        // Does nothing in the editor.
        Application.Quit();
    }
}

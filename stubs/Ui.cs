// Stand-in for Unity's API (UnityEngine.UI, UnityEngine.SceneManagement and TMPro), not Unity itself:
// only the members that src/ calls. Nothing is drawn; the start prints texts and values.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Scrollbar : MonoBehaviour
    {
        public float value;
        [SerializeField] float fill;
        public float size { get => fill; set => fill = Math.Clamp(value, 0, 1); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    // Loads take effect at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.next = sceneBuildIndex;
        public static void LoadSceneAsync(int sceneBuildIndex) => Engine.next = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };
    }
}

namespace TMPro
{
    public abstract class TMP_Text : MonoBehaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : MonoBehaviour
    {
        public int value;
    }
}

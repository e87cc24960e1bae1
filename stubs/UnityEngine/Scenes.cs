// Stand-in for the Unity engine: scene loading and UI.

namespace UnityEngine.SceneManagement
{
    public record struct Scene(int buildIndex);

    public static class SceneManager
    {
        public static readonly Dictionary<int, Action> builders = new();
        static int active;
        public static Scene GetActiveScene() => new(active);

        /// <summary>
        /// Runs the builder at once; Unity loads the scene next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            GameObject.scene.Clear();
            active = sceneBuildIndex;
            builders[active]();
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float maxValue, value;
    }

    public class Text : Component
    {
        public string text;
    }
}

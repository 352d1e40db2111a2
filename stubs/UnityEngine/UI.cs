// Stand-in for Unity's UI text and scene loading, written from the calls in src/; not Unity's code.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;

        /// <summary>
        /// Raised on each load; the host builds the scene's objects on it.
        /// </summary>
        public static event Action<Scene> sceneLoaded;

        public static Scene GetActiveScene() => active;

        // The old scene's objects go at once.
        public static void LoadScene(string sceneName)
        {
            Engine.Clear();
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active);
        }
    }
}

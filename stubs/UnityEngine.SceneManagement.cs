// Stand-in for Unity's scene manager, not Unity itself: scenes are not files here but code
// registered under each scene's name, which builds the scene's objects when it loads.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static string activeScene = "", pendingScene;

        public static Scene GetActiveScene() => new Scene { name = activeScene };

        // Takes effect at the end of the frame (Engine.Frame).
        public static void LoadScene(string sceneName)
        {
            pendingScene = sceneName;
        }
    }
}

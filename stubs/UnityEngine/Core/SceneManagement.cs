// Stand-in for Unity's UnityEngine.SceneManagement: a scene is what the builder that a host registered for its name creates.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string activeScene = "";
        static string pendingScene;
        static AsyncOperation pendingOperation;

        public static void RegisterScene(string sceneName, Action builder) => builders[sceneName] = builder;

        public static Scene GetActiveScene() => new Scene { name = activeScene };

        // As in Unity, the scene changes at the end of the current frame.
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pendingScene = sceneName;
            return pendingOperation = new AsyncOperation();
        }

        internal static void LoadPending()
        {
            if (pendingScene == null) return;
            string sceneName = pendingScene;
            AsyncOperation operation = pendingOperation;
            pendingScene = null;
            PlayerLoop.UnloadScene();
            activeScene = sceneName;
            if (builders.TryGetValue(sceneName, out Action build)) build();
            operation.isDone = true;
        }

        internal static void Reset()
        {
            builders.Clear();
            activeScene = "";
            pendingScene = null;
        }
    }
}

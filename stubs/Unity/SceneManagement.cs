// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and AsyncOperation.
// Scenes are built in code: the host registers a builder per scene name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal AsyncOperation() { }

        public bool isDone => true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public bool isLoaded { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> loaded = new List<string>();
        internal static string building;

        public static int sceneCount => loaded.Count;

        /// <summary>
        /// Host side (not Unity's): the action that creates the scene's objects. Every GameObject created
        /// while it runs belongs to the scene.
        /// </summary>
        public static void RegisterScene(string name, Action build) => builders[name] = build;

        /// <summary>Builds the scene at once; Single first unloads every other scene.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (string scene in loaded.ToArray()) Unload(scene);
            }
            loaded.Add(sceneName);
            string outer = building;
            building = sceneName;
            try
            {
                build();
            }
            finally
            {
                building = outer;
            }
        }

        /// <summary>Destroys the scene's objects at once; the operation is already done.</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Unload(sceneName);
            return new AsyncOperation();
        }

        public static Scene GetSceneByName(string name) => new Scene { isLoaded = loaded.Contains(name) };

        static void Unload(string sceneName)
        {
            loaded.RemoveAll(s => s == sceneName);
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (go.SceneName == sceneName && go) Object.Destroy(go);
            }
        }
    }
}

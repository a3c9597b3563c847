// Stand-in for the Unity engine: scenes. The host registers a builder for each scene of the
// build; loading destroys the loaded scene's objects and builds the new one.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
        public bool IsValid() => name != null;
        public bool isLoaded => name != null && name == Engine.loadedScene;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset() => sceneLoaded = null;

        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);

        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.CheckScene(sceneName);
            return Engine.asyncLoad = new AsyncOperation(sceneName);
        }

        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        public static Scene GetSceneByName(string name) => name == Engine.loadedScene ? new Scene(name) : default;

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Engine.activeScene = scene.name;
            return true;
        }
    }
}

namespace UnityEngine
{
    /// <summary>An asynchronous scene load: progress rises to 0.9 and holds there until
    /// allowSceneActivation; the scene then loads on the next frame.</summary>
    public class AsyncOperation
    {
        readonly string scene;
        internal AsyncOperation(string scene) { this.scene = scene; }

        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;

        internal void Tick()
        {
            if (progress < 0.9f) { progress = Math.Min(0.9f, progress + 0.15f); return; }
            if (!allowSceneActivation) return;
            Engine.asyncLoad = null;
            Engine.LoadSceneNow(scene);
            progress = 1;
            isDone = true;
        }
    }
}

// Plain stand-in for the Unity engine's SceneManager: loading the active scene (at the end of the
// frame) destroys every object not kept by DontDestroyOnLoad, has the host build the scene again
// (the builder given to EngineHost.LoadScene), then raises sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get { return 0; } }
        public bool isLoaded { get { return true; } }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene { name = EngineHost.SceneName }; }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

        public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(EngineHost.SceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            EngineHost.RequestLoad(op);
            return op;
        }

        internal static void RaiseLoaded() { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }

        internal static void ClearHandlers() { sceneLoaded = null; }
    }
}

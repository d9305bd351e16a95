// Stand-in for the Unity engine: UnityEngine.SceneManagement. Scenes come from the scene list the start hands to Engine.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return true; } }
        public bool IsValid() { return buildIndex >= 0; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCountInBuildSettings { get { return Engine.Scenes.Count; } }

        public static Scene GetActiveScene() { return new Scene { name = Engine.CurrentScene, buildIndex = Engine.CurrentSceneIndex }; }
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(Engine.Scenes[sceneBuildIndex].Key); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Async(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Async(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Async(Engine.Scenes[sceneBuildIndex].Key); }

        private static AsyncOperation pending;
        private static AsyncOperation Async(string sceneName)
        {
            pending = new AsyncOperation();
            Engine.RequestScene(sceneName);
            return pending;
        }

        internal static void SceneLoaded(string name, int index)
        {
            Time.LevelLoaded();
            AsyncOperation op = pending;
            pending = null;
            op?.Complete();
            sceneLoaded?.Invoke(new Scene { name = name, buildIndex = index }, LoadSceneMode.Single);
        }
    }
}

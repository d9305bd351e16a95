// Stand-in for the Unity engine: UnityEngine.SceneManagement. Scenes come from the scene list the start hands to Engine.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene { name = Engine.CurrentScene, buildIndex = Engine.CurrentSceneIndex }; }
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }

        internal static void SceneLoaded(string name, int index)
        {
            sceneLoaded?.Invoke(new Scene { name = name, buildIndex = index }, LoadSceneMode.Single);
        }
    }
}

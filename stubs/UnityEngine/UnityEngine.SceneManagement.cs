// Stand-in for UnityEngine (UnityEngine.SceneManagement): a plain replacement written from its callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public struct Scene
    {
        public string name { get; set; }
        public IEnumerable<GameObject> GetRootGameObjects() { throw new NotImplementedException(); }
        public bool IsValid() { throw new NotImplementedException(); }
        public bool isLoaded { get; set; }
    }

    public class SceneManager
    {
        public static Scene GetActiveScene() { throw new NotImplementedException(); }
        public static Scene GetSceneByName(string sceneName) { throw new NotImplementedException(); }
        public static void UnloadSceneAsync(string sceneName) { throw new NotImplementedException(); }
        public static int sceneCount { get; set; }
        public static event Action<Scene> sceneUnloaded;
        public static void LoadScene(string levelName, LoadSceneMode single) { throw new NotImplementedException(); }
        public static object LoadSceneAsync(string sceneName, LoadSceneMode additive) { throw new NotImplementedException(); }
        public static void SetActiveScene(Scene scene) { throw new NotImplementedException(); }
    }
}

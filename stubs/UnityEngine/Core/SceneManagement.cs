// Stand-in for UnityEngine.SceneManagement: scenes are builders registered by the host, loaded at the end of the frame.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        internal static Scene active = new Scene("");
        internal static string pending;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => pending = sceneName;
        /// <summary>There is one scene; moving an object into it takes away its DontDestroyOnLoad mark.</summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.dontDestroyOnLoad = false;

        internal static void RaiseActiveSceneChanged(Scene old, Scene now) => activeSceneChanged?.Invoke(old, now);
        internal static void Reset() { active = new Scene(""); pending = null; activeSceneChanged = null; }
    }
}

// Stand-in for the Unity engine: scenes, loaded from builders the host registers (Engine.RegisterScene).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal int handle;
        string sceneName;

        internal Scene(int handle, string name)
        {
            this.handle = handle;
            sceneName = name;
        }

        public string name { get { return sceneName; } }

        /// <summary>
        /// True only for the active scene; in Unity every loaded scene, additive ones included,
        /// reports isLoaded.
        /// </summary>
        public bool isLoaded { get { return handle == Engine.activeScene.handle; } }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.gameObjects)
                if (!go.destroyed && go.transform.parentTransform == null && go.sceneHandle == handle) roots.Add(go);
            return roots.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.handle == rhs.handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.handle != rhs.handle; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Inside a frame the load is carried out at the end of that frame; outside a frame at once.
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }

        public static Scene GetActiveScene() { return Engine.activeScene; }

        internal static void RaiseSceneLoaded(Scene scene)
        {
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try
                {
                    // The mode is always Single here; Unity passes the mode the scene was loaded
                    // with.
                    handler(scene, LoadSceneMode.Single);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}

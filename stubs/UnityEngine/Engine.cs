// Stand-in for the Unity engine: the host side that runs frames, scenes and messages (Unity's player loop, not Unity's API).
//
// Host API:
//   Engine.Reset()                                  destroy everything, forget scenes, assets, builders, input, coroutines, tweens; time 0
//   Engine.Frame(float step = 0.02f)                one frame: Start, mouse messages, Update, tweens, coroutines, LateUpdate,
//                                                   end-of-frame waits, pending Destroy, pending LoadScene; then Time advances
//   Engine.Run(float seconds, float step = 0.02f)   frames until that much unscaled time has passed
//   Engine.RegisterScene(string name, Action build) the builder SceneManager.LoadScene(name) runs (stands for the scene file)
//   Engine.RegisterAsset(string path, Object asset) what Resources.Load(path) returns
//   Engine.ResourcesPath                            folder Resources.Load reads files from (default <program>/Resources)
//   Engine.Errors                                   exceptions thrown by messages and coroutines (logged, then the frame goes on)
//   Engine.OnFrameUpdate, Engine.OnReset            hooks for DOTween (called right after Update / on Reset)
//   Input.SetMousePosition, Input.SetMouseButton, Input.SetKey; Application.persistentDataPath setter;
//   Animator.IsTriggerSet, Animator.playedStateHash, playedNormalizedTime; AnimationClip.AddKey; ScriptableObject.CreateInstance.
// While a builder runs, Awake/OnEnable of what it makes wait until it returns (then in creation order). A prefab is an
// object under an inactive holder: it never wakes; Instantiate gives an active clone named name + "(Clone)".
// Reset runs OnDisable/OnDestroy of the live objects first (like leaving play mode); SceneManager.sceneLoaded keeps
// its subscribers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        internal static int deferDepth;
        internal static bool inFrame;
        internal static string pendingScene;
        internal static Scene activeScene = new Scene(1, "");
        static int lastSceneHandle = 1;

        public static readonly List<Exception> Errors = new List<Exception>();
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static event Action OnFrameUpdate;
        public static event Action OnReset;

        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }

        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed && go.transform.parentTransform == null) Life.DestroyNow(go);
            gameObjects.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            builders.Clear();
            assets.Clear();
            deferred.Clear();
            deferDepth = 0;
            inFrame = false;
            pendingScene = null;
            // Each Reset reseeds Random with 0, so runs draw the same numbers, whereas Unity seeds
            // it differently each session.
            Coroutines.all.Clear();
            Resources.cache.Clear();
            Input.Reset();
            Time.Reset();
            Random.InitState(0);
            Camera.current = null;
            activeScene = new Scene(++lastSceneHandle, "");
            Errors.Clear();
            if (OnReset != null) OnReset();
        }

        public static void Run(float seconds, float step = 0.02f)
        {
            double end = Time.unscaledTimeD + seconds - 1e-6;
            while (Time.unscaledTimeD < end) Frame(step);
        }

        public static void Frame(float step = 0.02f)
        {
            inFrame = true;
            Time.frameCount++;
            Time.deltaTime = step * Time.timeScale;
            Time.unscaledDeltaTime = step;
            Input.BeginFrame();

            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started || !b.awoken || b.destroyed || !b.isActiveAndEnabled) continue;
                b.started = true;
                object r = Messages.Send(b, "Start");
                if (r is System.Collections.IEnumerator && b.isActiveAndEnabled) b.StartCoroutine((System.Collections.IEnumerator)r);
            }
            Input.SendMouseMessages();
            // No FixedUpdate or physics step is ever sent, unlike Unity's player loop.
            CallStarted("Update");
            if (OnFrameUpdate != null) OnFrameUpdate();
            Coroutines.Resume();
            CallStarted("LateUpdate");
            Coroutines.EndOfFrame();

            double now = Time.timeD + Time.deltaTime + 1e-6;
            foreach (KeyValuePair<Object, double> p in pendingDestroy.ToArray())
            {
                if (p.Value > now) continue;
                pendingDestroy.Remove(p);
                Life.DestroyNow(p.Key);
            }
            gameObjects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            inFrame = false;
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
            Time.timeD += Time.deltaTime;
            Time.unscaledTimeD += step;
        }

        static void CallStarted(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Messages.Send(b, message);
        }

        internal static Scene SceneOf(int handle)
        {
            return handle == activeScene.handle ? activeScene : new Scene(handle, "");
        }

        internal static void LoadScene(string name)
        {
            if (inFrame)
            {
                pendingScene = name;
                return;
            }
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed && go.transform.parentTransform == null) Life.DestroyNow(go);
            gameObjects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            activeScene = new Scene(++lastSceneHandle, name);
            Action build;
            // A missing builder still leaves the old objects destroyed and raises sceneLoaded for
            // an empty scene, whereas Unity logs an error and keeps the current scene.
            if (!builders.TryGetValue(name, out build)) Debug.LogError("Scene '" + name + "' has no registered builder");
            deferDepth++;
            try
            {
                if (build != null) build();
            }
            finally
            {
                deferDepth--;
            }
            Life.FlushDeferred();
            SceneManager.RaiseSceneLoaded(activeScene);
        }
    }

    // Awake/OnEnable/OnDisable/OnDestroy as objects are added, activated, enabled and destroyed.
    internal static class Life
    {
        internal static void Wake(MonoBehaviour b)
        {
            if (Engine.deferDepth > 0) Engine.deferred.Add(b);
            else DoWake(b);
        }

        internal static void FlushDeferred()
        {
            if (Engine.deferDepth > 0) return;
            MonoBehaviour[] list = Engine.deferred.ToArray();
            Engine.deferred.Clear();
            foreach (MonoBehaviour b in list) DoWake(b);
        }

        static void DoWake(MonoBehaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Send(b, "Awake");
            }
            if (b.isEnabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Messages.Send(b, "OnEnable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.isEnabled)
            {
                if (b.awoken && b.gameObject.activeInHierarchy) Wake(b);
            }
            else if (b.enableCalled)
            {
                b.enableCalled = false;
                Messages.Send(b, "OnDisable");
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool before)
        {
            bool after = go.activeInHierarchy;
            if (before == after) return;
            if (after) Activate(go);
            else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null) Wake(b);
            }
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null) continue;
                Coroutines.StopOwnedBy(b);
                if (b.enableCalled)
                {
                    b.enableCalled = false;
                    Messages.Send(b, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                SendDestroy(go);
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                go.transform.parentTransform = null;
                return;
            }
            MonoBehaviour b = obj as MonoBehaviour;
            if (b != null)
            {
                Coroutines.StopOwnedBy(b);
                if (b.enableCalled)
                {
                    b.enableCalled = false;
                    Messages.Send(b, "OnDisable");
                }
                if (b.awoken) Messages.Send(b, "OnDestroy");
            }
            Component c = obj as Component;
            if (c != null)
            {
                // A Transform is skipped silently, whereas Unity refuses to destroy one with a
                // logged error.
                if (c is Transform) return;
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.components)
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.awoken && !b.destroyed) Messages.Send(b, "OnDestroy");
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children.ToArray()) SendDestroy(child.gameObject);
            go.destroyed = true;
        }
    }

    // Unity messages found by name on the object's type (any access level, the most derived declaration).
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            (Type, string) key = (type, name);
            MethodInfo m;
            if (cache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                // Only parameterless methods are found, so Unity messages that take an argument
                // are never matched; the search stops at this assembly's own classes.
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            cache[key] = m;
            return m;
        }

        internal static object Send(Object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}

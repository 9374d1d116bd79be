// Stand-in for the Unity engine: GameObject (components, activation, lookups, scene membership).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each object's components in a list whose first entry is its Transform, registers new
    /// objects in Engine.gameObjects and new behaviours in Engine.behaviours, and answers component
    /// lookups by walking that list and the transform tree. Before adding, AddComponent may swap
    /// the plain Transform for a RectTransform through ReplaceTransform, and it wakes a new
    /// MonoBehaviour only when the object is active in the hierarchy. Find scans every registered
    /// object and skips destroyed or inactive ones.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal int sceneHandle;
        Transform ownTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            sceneHandle = Engine.activeScene.handle;
            ownTransform = new Transform();
            ownTransform.gameObject = this;
            components.Add(ownTransform);
            Engine.gameObjects.Add(this);
        }

        // The components are added in order (typeof(RectTransform) gives the object a RectTransform from the start).
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (ownTransform.parentTransform == null || ownTransform.parentTransform.gameObject.activeInHierarchy); }
        }

        public Scene scene
        {
            get
            {
                Transform t = ownTransform;
                while (t.parentTransform != null) t = t.parentTransform;
                return Engine.SceneOf(t.gameObject.sceneHandle);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            Life.HierarchyActiveChanged(this, before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // A RectTransform, or a UI component (UIBehaviour, Canvas), replaces the plain Transform by a RectTransform:
        // its parent, children and local values move over, the old Transform counts as destroyed.
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType) || typeof(EventSystems.UIBehaviour).IsAssignableFrom(componentType) || componentType == typeof(Canvas))
            {
                if (!(ownTransform is RectTransform)) ReplaceTransform(new RectTransform());
                if (typeof(Transform).IsAssignableFrom(componentType)) return ownTransform;
            }
            Component c = AddComponentQuiet(componentType);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && activeInHierarchy) Life.Wake(b);
            return c;
        }

        internal Component AddComponentQuiet(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null) Engine.behaviours.Add(b);
            return c;
        }

        internal void ReplaceTransform(Transform t)
        {
            Transform old = ownTransform;
            t.gameObject = this;
            t.localPosition = old.localPosition;
            t.localRotation = old.localRotation;
            t.localScale = old.localScale;
            t.parentTransform = old.parentTransform;
            if (old.parentTransform != null)
                old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = t;
            t.children.AddRange(old.children);
            foreach (Transform child in t.children) child.parentTransform = t;
            old.children.Clear();
            old.destroyed = true;
            components[0] = t;
            ownTransform = t;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (c is T) found.Add((T)(object)c);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        // The object itself first, active or not, then its children depth-first in sibling order.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, true, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool self, bool includeInactive, List<T> found)
        {
            if (!self && !includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T) found.Add((T)(object)c);
            foreach (Transform child in go.ownTransform.children)
                CollectInChildren(child.gameObject, false, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            T[] all = GetComponentsInParent<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

        // The object itself, active or not, then its parents upwards.
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            for (Transform t = ownTransform; t != null; t = t.parentTransform)
            {
                if ((object)t != ownTransform && !includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components)
                    if (c is T) found.Add((T)(object)c);
            }
            return found.ToArray();
        }

        // Active objects only; "a/b" matches an object b whose parent is named a ("/a/b": a is a root).
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            foreach (GameObject go in Engine.gameObjects)
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.ownTransform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    if (i == 0 && rooted) { match = t.parentTransform == null; break; }
                    t = t.parentTransform;
                    match = t != null && t.gameObject.name == parts[i];
                }
                if (match) return go;
            }
            return null;
        }
    }
}

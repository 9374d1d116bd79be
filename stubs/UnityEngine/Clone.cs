// Stand-in for the Unity engine: Instantiate's copy of objects, done the Unity serialization way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            GameObject sourceObject = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null) sourceObject = sourceComponent.gameObject;
            if (sourceObject == null) return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> sources = new List<Component>();
            GameObject clone = CloneTree(sourceObject, map, sources);
            clone.name = sourceObject.name + "(Clone)";
            foreach (Component source in sources)
            {
                Component copy = (Component)map[source];
                ISerializationCallbackReceiver receiver = source as ISerializationCallbackReceiver;
                if (receiver != null) receiver.OnBeforeSerialize();
                CopyFields(source, copy, map, 0);
                Behaviour b = source as Behaviour;
                if (b != null) ((Behaviour)copy).isEnabled = b.isEnabled;
                receiver = copy as ISerializationCallbackReceiver;
                if (receiver != null) receiver.OnAfterDeserialize();
            }

            Transform t = clone.transform;
            if (parent != null) t.Attach(parent);
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent == null)
            {
                t.localPosition = sourceObject.transform.position;
                t.localRotation = sourceObject.transform.rotation;
            }
            if (clone.activeInHierarchy) WakeTree(clone);
            return sourceComponent != null ? map[sourceComponent] : clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject go = new GameObject(source.name);
            go.active = source.active;
            map[source] = go;
            Transform st = source.transform;
            if (st is RectTransform)
            {
                RectTransform srt = (RectTransform)st;
                RectTransform rt = new RectTransform();
                go.ReplaceTransform(rt);
                rt.sizeDelta = srt.sizeDelta;
                rt.pivot = srt.pivot;
            }
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            map[st] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                map[c] = go.AddComponentQuiet(c.GetType());
                sources.Add(c);
            }
            foreach (Transform child in st.children)
                CloneTree(child.gameObject, map, sources).transform.Attach(go.transform);
            return go;
        }

        static void WakeTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null) Life.Wake(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active) WakeTree(child.gameObject);
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Create(original.GetType());
            CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject)
            {
                Messages.Send(copy, "Awake");
                Messages.Send(copy, "OnEnable");
            }
            return copy;
        }

        static object Create(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // Engine types copy all their fields; game types their public and [SerializeField] fields.
        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(ScriptableObject) || t == typeof(Object)) break;
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!engineType && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
                    object value;
                    if (TryCopy(f.GetValue(source), map, depth, out value)) f.SetValue(target, value);
                }
            }
        }

        static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null) return true;
            Type type = value.GetType();
            Object o = value as Object;
            if (o != null)
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped)) result = mapped;
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal) return true;
            UnityEventBase ev = value as UnityEventBase;
            if (ev != null)
            {
                result = ev.CloneWith(map);
                return true;
            }
            if (type.Assembly == typeof(Object).Assembly && type.IsValueType) return true;
            if (depth > 10) return false;
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object item;
                    if (TryCopy(source.GetValue(i), map, depth + 1, out item)) copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList source = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object element in source)
                {
                    object item;
                    if (TryCopy(element, map, depth + 1, out item)) copy.Add(item);
                }
                result = copy;
                return true;
            }
            string assembly = type.Assembly.GetName().Name;
            if (!type.IsDefined(typeof(SerializableAttribute), false) || assembly.StartsWith("System") || assembly == "mscorlib" || typeof(Delegate).IsAssignableFrom(type))
                return false;
            object target = Create(type);
            ISerializationCallbackReceiver receiver = value as ISerializationCallbackReceiver;
            if (receiver != null) receiver.OnBeforeSerialize();
            CopyFields(value, target, map, depth + 1);
            receiver = target as ISerializationCallbackReceiver;
            if (receiver != null) receiver.OnAfterDeserialize();
            result = target;
            return true;
        }
    }
}

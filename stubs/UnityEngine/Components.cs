// Stand-in for the Unity engine: camera, canvas, colliders, renderers, animator, audio and particles; they keep their values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal static Camera current;

        // The camera made current by SetupCurrent, else the first active one named "Main Camera", else the first active one.
        public static Camera main
        {
            get
            {
                if (current != null && current.isActiveAndEnabled) return current;
                Camera first = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.gameObject.name == "Main Camera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public static void SetupCurrent(Camera cur) { current = cur; }

        // One world unit per screen unit; screen (0,0) is at the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + position.x, p.y + position.y, 0f);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    // A box around the transform's position (rotation ignored).
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal abstract Rect LocalBox();

        public Bounds bounds
        {
            get
            {
                Rect box = LocalBox();
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + Vector3.Scale(new Vector3(box.center.x + offset.x, box.center.y + offset.y, 0f), scale);
                Vector3 size = new Vector3(Mathf.Abs(box.width * scale.x), Mathf.Abs(box.height * scale.y), 0f);
                return new Bounds(center, size);
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            Vector3 lo = b.min, hi = b.max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 boxSize = Vector2.one;

        public Vector2 size
        {
            get { return boxSize; }
            set { boxSize = value; }
        }

        internal override Rect LocalBox() { return new Rect(-boxSize.x / 2f, -boxSize.y / 2f, boxSize.x, boxSize.y); }
    }

    // Counts as the box around its points.
    public class PolygonCollider2D : Collider2D
    {
        Vector2[] polygon = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        public Vector2[] points
        {
            get { return polygon; }
            set { polygon = value; }
        }

        internal override Rect LocalBox()
        {
            if (polygon == null || polygon.Length == 0) return new Rect(0, 0, 0, 0);
            float xMin = polygon[0].x, xMax = polygon[0].x, yMin = polygon[0].y, yMax = polygon[0].y;
            foreach (Vector2 p in polygon)
            {
                xMin = Mathf.Min(xMin, p.x);
                xMax = Mathf.Max(xMax, p.x);
                yMin = Mathf.Min(yMin, p.y);
                yMax = Mathf.Max(yMax, p.y);
            }
            return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        Sprite rendererSprite;
        Color rendererColor = Color.white;
        Vector2 rendererSize = Vector2.one;

        public Sprite sprite
        {
            get { return rendererSprite; }
            set { rendererSprite = value; }
        }

        public Color color
        {
            get { return rendererColor; }
            set { rendererColor = value; }
        }

        public Vector2 size
        {
            get { return rendererSize; }
            set { rendererSize = value; }
        }
    }

    // Keeps parameters, set triggers and the last state played; no state machine runs.
    public class Animator : Behaviour
    {
        Dictionary<int, bool> bools = new Dictionary<int, bool>();
        Dictionary<int, float> floats = new Dictionary<int, float>();
        HashSet<int> triggers = new HashSet<int>();

        // Host API: the hash of the state last given to Play (0 if none).
        public int playedStateHash { get; private set; }
        // Host API: the normalized time last given to Play.
        public float playedNormalizedTime { get; private set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char ch in name) hash = (hash ^ ch) * 16777619;
                return hash;
            }
        }

        public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) && v; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetTrigger(int id) { triggers.Add(id); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { triggers.Remove(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }

        // Host API.
        public bool IsTriggerSet(string name) { return triggers.Contains(StringToHash(name)); }

        public void Play(string stateName) { playedStateHash = StringToHash(stateName); }
        public void Play(int stateNameHash) { playedStateHash = stateNameHash; }
        /// <summary>
        /// The layer argument is ignored.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { playedStateHash = stateNameHash; playedNormalizedTime = normalizedTime; }

        /// <summary>
        /// Empty, whereas Unity's Animator.Update steps the state machine by deltaTime; here
        /// nothing advances and set triggers are never consumed.
        /// </summary>
        public void Update(float deltaTime)
        {
        }
    }

    // Nothing is heard; Play, Pause and Stop only change isPlaying.
    public class AudioSource : Behaviour
    {
        AudioClip sourceClip;
        float sourceVolume = 1f;
        bool sourceLoop;
        bool playing;
        bool paused;

        public AudioClip clip
        {
            get { return sourceClip; }
            set { sourceClip = value; }
        }

        public float volume
        {
            get { return sourceVolume; }
            set { sourceVolume = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return sourceLoop; }
            set { sourceLoop = value; }
        }

        public bool isPlaying { get { return playing; } }

        /// <summary>
        /// No clip is needed and a clip that does not loop never ends, so isPlaying stays true
        /// until Stop or Pause, whereas in Unity it turns false when the clip finishes.
        /// </summary>
        public void Play() { playing = true; paused = false; }
        public void Stop() { playing = false; paused = false; }

        public void Pause()
        {
            if (!playing) return;
            playing = false;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            playing = true;
            paused = false;
        }
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }
        }

        MinMaxGradient startColor = new MinMaxGradient(Color.white);
        bool playing;

        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}

// Stand-in for the Unity engine: Input (state set by the host) and the mouse messages sent to colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The host sets pointer and key state through SetMousePosition, SetMouseButton and SetKey; the
    /// code does not read devices. BeginFrame snapshots the held sets, so the Down and Up queries
    /// compare this frame with the one before, and SendMouseMessages picks a single collider under
    /// the pointer and sends it the mouse messages. KeyCode members count up from 0 here, unlike
    /// Unity, where they have fixed values such as Space = 32, so integer casts of keys differ.
    /// </summary>
    public enum KeyCode
    {
        None,
        Backspace, Tab, Return, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPlus, KeypadMinus, KeypadEnter,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        LeftShift, RightShift, LeftControl, RightControl,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static Vector3 mouse;
        static readonly HashSet<int> buttonsHeld = new HashSet<int>();
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        static HashSet<int> buttonsNow = new HashSet<int>();
        static HashSet<int> buttonsBefore = new HashSet<int>();
        static HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        static Collider2D hovered;
        static Collider2D pressed;

        // Host API: the state for the next frames.
        public static void SetMousePosition(Vector3 screen) { mouse = screen; }

        public static void SetMouseButton(int button, bool held)
        {
            if (held) buttonsHeld.Add(button);
            else buttonsHeld.Remove(button);
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) keysHeld.Add(key);
            else keysHeld.Remove(key);
        }

        public static Vector3 mousePosition { get { return mouse; } }

        public static bool GetMouseButtonDown(int button) { return buttonsNow.Contains(button) && !buttonsBefore.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return !buttonsNow.Contains(button) && buttonsBefore.Contains(button); }
        public static bool GetKeyUp(KeyCode key) { return !keysNow.Contains(key) && keysBefore.Contains(key); }

        internal static void Reset()
        {
            mouse = Vector3.zero;
            buttonsHeld.Clear();
            keysHeld.Clear();
            buttonsNow = new HashSet<int>();
            buttonsBefore = new HashSet<int>();
            keysNow = new HashSet<KeyCode>();
            keysBefore = new HashSet<KeyCode>();
            hovered = null;
            pressed = null;
        }

        internal static void BeginFrame()
        {
            buttonsBefore = buttonsNow;
            buttonsNow = new HashSet<int>(buttonsHeld);
            keysBefore = keysNow;
            keysNow = new HashSet<KeyCode>(keysHeld);
        }

        // OnMouseEnter/Exit/Over/Down/Up for the nearest collider under the pointer (smallest z; ties: the last created).
        internal static void SendMouseMessages()
        {
            Camera cam = Camera.main;
            Vector3 world = cam != null ? cam.ScreenToWorldPoint(mouse) : mouse;
            Collider2D hit = null;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || !c.OverlapPoint(world)) continue;
                if (hit == null || c.transform.position.z <= hit.transform.position.z) hit = c;
            }
            if (hit != hovered)
            {
                if (hovered != null) Send(hovered, "OnMouseExit");
                hovered = hit;
                if (hit != null) Send(hit, "OnMouseEnter");
            }
            if (hit != null) Send(hit, "OnMouseOver");
            if (GetMouseButtonDown(0) && hit != null)
            {
                pressed = hit;
                Send(hit, "OnMouseDown");
            }
            if (GetMouseButtonUp(0))
            {
                if (pressed != null) Send(pressed, "OnMouseUp");
                pressed = null;
            }
        }

        // As in Unity, disabled behaviours get these messages too.
        static void Send(Collider2D collider, string message)
        {
            foreach (Component c in collider.gameObject.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.destroyed) Messages.Send(b, message);
            }
        }
    }
}

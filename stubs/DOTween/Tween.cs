// A replacement of DOTween: tweens advanced in scaled time by the Unity stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal bool active = true;
        internal bool playing = true;

        internal abstract void Advance(float dt);
    }

    // Moves a value from its value at the first update to the end value; the last step sets the end value exactly.
    // Eased like DOTween's default (OutQuad).
    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 endValue;
        readonly float duration;
        readonly bool snapping;
        bool begun;
        Vector3 startValue;
        float elapsed;

        internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.snapping = snapping;
            TweenManager.Add(this);
        }

        internal override void Advance(float dt)
        {
            if (target == null)
            {
                TweenManager.Kill(this);
                return;
            }
            if (!begun)
            {
                begun = true;
                startValue = getter();
            }
            elapsed += dt;
            if (elapsed >= duration)
            {
                setter(endValue);
                active = false;
                playing = false;
                return;
            }
            float t = elapsed / duration;
            t = t * (2f - t);
            Vector3 v = startValue + (endValue - startValue) * t;
            if (snapping) v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
            setter(v);
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.OnFrameUpdate += Update;
                Engine.OnReset += KillAll;
            }
            tweens.Add(t);
        }

        internal static void Kill(Tween t)
        {
            t.active = false;
            t.playing = false;
        }

        static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                try
                {
                    t.Advance(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        static void KillAll()
        {
            foreach (Tween t in tweens) Kill(t);
            tweens.Clear();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration, false);
        }
    }

    public static class TweenExtensions
    {
        // True until the tween completes or is killed.
        public static bool IsActive(this Tween t) { return t != null && t.active; }

        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.playing; }
    }
}

// Stand-in for the Unity engine: MonoBehaviour, ScriptableObject, coroutines and the wait objects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines.Start runs a routine at once up to its first yield and records what it waits for.
    /// A yielded IEnumerator starts a nested coroutine, and a yielded Coroutine parks the caller in
    /// that coroutine's waiters until Finish steps it. Resume steps coroutines waiting for a later
    /// frame or for scaled or real time. EndOfFrame steps those waiting for the end of the frame
    /// and drops finished ones. A coroutine stops once its owner is destroyed or inactive in the
    /// hierarchy.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Coroutines.all)
                if (c.owner == this && c.routine == routine) c.Stop();
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Coroutines.all)
                if (c.owner == this) c.Stop();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T so = (T)System.Activator.CreateInstance(typeof(T), true);
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, ScaledTime, RealTime, EndOfFrame, Other }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal Wait wait;
        internal int waitFrame;
        internal double resumeAt;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }

        internal void Stop()
        {
            done = true;
        }

        // Runs the routine up to its next yield; a yielded routine starts at once and is waited for.
        internal void Step()
        {
            while (!done)
            {
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (done) return;
                if (!more)
                {
                    Finish();
                    return;
                }
                object y = routine.Current;
                waitFrame = Time.frameCount;
                IEnumerator nested = y as IEnumerator;
                Coroutine other = y as Coroutine;
                if (nested != null)
                    other = Coroutines.Start(owner, nested);
                if (other != null)
                {
                    if (other.done)
                    {
                        if (nested != null) continue;
                        wait = Wait.NextFrame;
                        return;
                    }
                    wait = Wait.Other;
                    other.waiters.Add(this);
                    return;
                }
                if (y is WaitForSeconds)
                {
                    wait = Wait.ScaledTime;
                    resumeAt = Time.timeD + ((WaitForSeconds)y).seconds;
                }
                else if (y is WaitForSecondsRealtime)
                {
                    wait = Wait.RealTime;
                    resumeAt = Time.unscaledTimeD + ((WaitForSecondsRealtime)y).seconds;
                }
                else if (y is WaitForEndOfFrame)
                    wait = Wait.EndOfFrame;
                else
                    wait = Wait.NextFrame;
                return;
            }
        }

        void Finish()
        {
            done = true;
            List<Coroutine> list = new List<Coroutine>(waiters);
            waiters.Clear();
            foreach (Coroutine w in list)
                if (!w.done && w.wait == Wait.Other && w.OwnerAlive()) w.Step();
        }

        internal bool OwnerAlive()
        {
            return !owner.destroyed && owner.gameObject.activeInHierarchy;
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.routine = routine;
            all.Add(c);
            c.Step();
            return c;
        }

        internal static void StopOwnedBy(MonoBehaviour owner)
        {
            foreach (Coroutine c in all)
                if (c.owner == (object)owner) c.Stop();
        }

        // The coroutine step of a frame: waits for a frame or for time.
        internal static void Resume()
        {
            foreach (Coroutine c in all.ToArray())
            {
                if (c.done) continue;
                if (!c.OwnerAlive()) { c.Stop(); continue; }
                if (c.waitFrame >= Time.frameCount) continue;
                if (c.wait == Coroutine.Wait.NextFrame
                    || (c.wait == Coroutine.Wait.ScaledTime && Time.timeD >= c.resumeAt - 1e-6)
                    || (c.wait == Coroutine.Wait.RealTime && Time.unscaledTimeD >= c.resumeAt - 1e-6))
                    c.Step();
            }
        }

        internal static void EndOfFrame()
        {
            foreach (Coroutine c in all.ToArray())
            {
                if (c.done || c.wait != Coroutine.Wait.EndOfFrame) continue;
                if (!c.OwnerAlive()) { c.Stop(); continue; }
                c.Step();
            }
            all.RemoveAll(c => c.done);
        }
    }
}

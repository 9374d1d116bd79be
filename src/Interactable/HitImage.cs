using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// The object's picture: it swells on a click, on a state change and when resources come out,
    /// and passes every effect on to the child pictures added to it.
    /// </summary>
    public class HitImage : MonoBehaviour
    {
        private readonly List<HitImage> Childs = new List<HitImage>();
        private Vector3 baseScale;
        private Coroutine punch;

        /// <summary>
        /// Progress of the state shown by the picture, 0 to 1.
        /// </summary>
        public float Progress { get; private set; }

        protected void Awake()
        {
            baseScale = transform.localScale;
        }

        public virtual void JumpEffect()
        {
            Punch(0.1f, 0.25f);
            Childs.ForEach(c => c.JumpEffect());
        }

        internal virtual void StateProgress(EventInfo info)
        {
            Progress = info.progress;
            Childs.ForEach(c => c.StateProgress(info));
        }

        internal virtual void NextState(EventInfo info)
        {
            Progress = 0f;
            Punch(0.1f, 0.25f);
            Childs.ForEach(c => c.NextState(info));
        }

        /// <summary>
        /// Lasts half a second; BuildIncomController drops the piles after it.
        /// </summary>
        public void GenerateResourcesEffect()
        {
            Punch(0.25f, 0.5f);
        }

        public void AddChild(HitImage child)
        {
            Childs.Add(child);
        }

        public void RemoveChild(HitImage child)
        {
            Childs.Remove(child);
        }

        public IEnumerable<HitImage> GetAllChildHolders()
        {
            return Childs;
        }

        private void Punch(float strength, float time)
        {
            if (!isActiveAndEnabled) return;
            if (punch != null) StopCoroutine(punch);
            punch = StartCoroutine(PunchScale(strength, time));
        }

        private IEnumerator PunchScale(float strength, float time)
        {
            for (float t = 0; t < 1f; t += Time.deltaTime / time)
            {
                transform.localScale = baseScale * (1f + strength * Mathf.Sin(t * Mathf.PI));
                yield return null;
            }
            transform.localScale = baseScale;
            punch = null;
        }
    }
}

/*
 * Drives an Animator from the hit image's state events and passes each event on to child animation
 * images, so a whole nested group animates together. Clicks and state changes fire animator
 * triggers, while progress scrubs the current state directly. The child images are collected on
 * first use and then cached.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;

namespace Interactable
{
    [RequireComponent(typeof(Animator))]
    public class AnimationHitImage : HitImage
    {
        private Animator _animator;
        private List<AnimationHitImage> Childs;

        private static readonly int  trigerClick = Animator.StringToHash("Click");
        private static readonly int  trigerNext = Animator.StringToHash("Next");

        private static readonly int progressLayer = 0;
        private static readonly int currentState = 0;

        new protected void Awake()
        {
            _animator = GetComponent<Animator>();

            base.Awake();
        }

        public override void JumpEffect()
        {
            InitChild();
            _animator.SetTrigger(trigerClick);
            Childs.ForEach(c => c.JumpEffect());
        }

        internal override void StateProgress(EventInfo info)
        {
            InitChild();
            // Passing state hash 0 makes Animator.Play set the time of the current state. Progress
            // is clamped to just below 1, so full progress lands on the last frame instead of
            // normalized time 1.
            _animator.Play(currentState, progressLayer, Mathf.Clamp(info.progress, 0f, 1f - 1e-7f));
            Childs.ForEach(c => c.StateProgress(info));
        }

        internal override void NextState(EventInfo info)
        {
            InitChild();
            _animator.SetTrigger(trigerNext);
            _animator.Update(0f);
            Childs.ForEach(c => c.NextState(info));
        }

        void InitChild()
        {
            if (Childs != null)
                return;

            Childs = new List<AnimationHitImage>(GetAllChildHolders().Select(c=>c as AnimationHitImage).Where((a)=> a != null));
        }
    }
}

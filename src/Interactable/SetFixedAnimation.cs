/*
 * Holds an AnimationHitImage at the end of its current animation by reporting full progress once
 * on Start, after Awake has cached the component.
 */
using UnityEngine;
using game;

namespace Interactable
{
    [RequireComponent(typeof(AnimationHitImage))]
    public class SetFixedAnimation : MonoBehaviour
    {
        private AnimationHitImage _animationHitImage;

        protected void Awake()
        {
            _animationHitImage = GetComponent<AnimationHitImage>();
        }

        void Start()
        {
            _animationHitImage.StateProgress(new EventInfo(){progress = 1f});
        }
    }
}

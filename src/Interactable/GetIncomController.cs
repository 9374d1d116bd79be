/*
 * Collects a dropped pile when its state is about to change. It flies toward the UI slot of its
 * first resource while shrinking to half scale, then adds its income to the level and hides
 * itself. If LiveTime is not negative, the pile triggers its own interaction after that many
 * seconds, so it is collected even if nobody touches it.
 */
using DG.Tweening;
using game;
using System.Collections;
using UnityEngine;

namespace Interactable {
    public class GetIncomController : MonoBehaviour
    {
        [SerializeField] private float LiveTime = 5f;
        [SerializeField] private float _flyAnimationTime = 1f;
        private InteractableObject self;
        private Coroutine _collectCoroutine;

        internal void Awake()
        {
            self = GetComponent<InteractableObject>();
            self.BeforStateChange.AddListener(BeforeStateChange);
            if (LiveTime >= 0) StartCoroutine(Live(LiveTime));
        }

        IEnumerator Live(float liveTime)
        {
            yield return new WaitForSeconds(liveTime);
            self.HandleInteraction();
        }

        void BeforeStateChange(EventInfo info)
        {
            // Only one collection runs; later state changes are ignored.
            if (_collectCoroutine != null) return;
            // Stopping the Live timer keeps it from firing the interaction again after collection
            // has begun.
            StopAllCoroutines();
            _collectCoroutine = StartCoroutine(CollectAnimationCoroutine());
        }

        IEnumerator CollectAnimationCoroutine()
        {
            var resources = self.CurrentState.Incom.Resources;
            var sprite = resources.GetFirstResource();
            // With no resources the coroutine ends without adding anything or hiding the object,
            // and the handle stays set, so later triggers are still ignored.
            if (sprite == null) yield break;
            var resourcePosition = CLevelController.Instance.GetResUiPos(sprite);

            transform.DOScale(0.5f, _flyAnimationTime);
            Tween moveTween = transform.DOMove(resourcePosition, _flyAnimationTime);

            // Waits until the move tween finishes or is killed; the resources are credited only
            // after that.
            while (moveTween.IsActive() && moveTween.IsPlaying())
            {
                 yield return null;
            }

            CLevelController.Instance.AddResource(resources, false);
            gameObject.SetActive(false);
        }
    }
}

/*
 * Credits a peasant's income at once when its state is about to change. It shows floating income
 * text at the object's position and adds the resources, with no flight or hiding. If LiveTime is
 * not negative, the timer advances the object's stage to full after that many seconds.
 */
using DG.Tweening;
using game;
using System.Collections;
using UnityEngine;

namespace Interactable
{
    public class GetIncomControllerForPeasants : MonoBehaviour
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
            self.StageProgress(1f);
        }

        void BeforeStateChange(EventInfo info)
        {
            // Only the first trigger runs; repeats are ignored.
            if (_collectCoroutine != null) return;
            // Stops the Live timer so the stage is not pushed again after collecting.
            StopAllCoroutines();
            _collectCoroutine = StartCoroutine(CollectAnimationCoroutine());
        }

        IEnumerator CollectAnimationCoroutine()
        {
            ResourceList resources = self.CurrentState.Incom.Resources;
            var sprite = resources.GetFirstResource();
            // Empty income adds nothing and shows no text.
            if (sprite == null) yield break;

            CLevelController.Instance.ShowIncomeText(sprite, resources[sprite], self.transform.position, false, 0);
            CLevelController.Instance.AddResource(resources, false);
        }
    }
}

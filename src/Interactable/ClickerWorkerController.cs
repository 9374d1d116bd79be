/*
 * Replaces worker staffing with clicking. The worker hooks are empty and CheckWorkerInteraction
 * always reports failure, so progress comes only from OnClick. The first click of a cycle pays the
 * state price and starts overriding bubble updates. Each click advances progress and plays the
 * click effect, and the final click resets the count and starts the timed work.
 */
using UnityEngine;
using game;

namespace Interactable
{
    public class ClickerWorkerController : WorkerController
    {
        private int ClickCount;
        protected int clickLeft;
        protected ParticleSystem ClickFX;

        internal override void OnStartObject()
        {
            base.OnStartObject();

            ClickFX = transform.Find("ClickFX").GetComponent<ParticleSystem>();
        }

        internal override void AddBubbleInfo(BubbleInfo info)
        {
            base.AddBubbleInfo(info);
        }

        internal override void CheckWorkerInteraction(EventInfo info)
        {
            info.isAllTrue = false;
        }

        internal override void AddWorkerTarget(EventInfo info)
        {

        }

        public override void StartWorking(IUniversalWorker worker)
        {

        }

        public override void CancelInteraction()
        {

        }

        public void OnClick()
        {
            if(self.CurrentState == null || self.CurrentState.Price.SpecialRequirementsSprite != null)
                return;

            // The price is paid only on the first click of a cycle, and the click is ignored if
            // payment fails.
            if (ClickCount == 0 && !game.CLevelController.Instance.PayPrice(self.CurrentState.Price.Resources))
                return;

            if (ClickCount == 0)
            {
                self.OnBubbleInfoUpdate.AddListener(BlockBubble);
            }

            ClickCount++;

            // WorkTime acts as a click count here. With WorkTime 4 each click adds 0.2, so the
            // fifth click reaches 1.
            var progress = ClickCount / (self.CurrentState.WorkTime + 1f);

            if (progress >= 1f)
            {
                progress = 1f;
                ClickCount = 0;
                self.OnBubbleInfoUpdate.RemoveListener(BlockBubble);
            }

            self.OnStateProgress.Invoke(new EventInfo() { progress = progress });
            
            PlayClickFX();

            if (progress >= 1f)
            {
                TryStartTimeWork();
            }
        }

        protected virtual void BlockBubble(BubbleInfo Info)
        {
            // While a click cycle is running, this listener pushes the bubble's time value far
            // out.
            Info.deltaTime = 100000f;
        }

        protected void PlayClickFX()
        {
            ClickFX.Play();
        }

        public override Vector3 GetWorkersOffset()
        {
            return Vector3.zero;
        }
    }

}

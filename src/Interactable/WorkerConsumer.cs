using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    /// <summary>
    /// Fires OnWorkerConsume when the work of its object begins with a worker in it.
    /// </summary>
    public class WorkerConsumer : ObjectComponent
    {
        public UnityEvent OnWorkerConsume = new UnityEvent();

        private InteractableObject self;

        public override void OnStartObject()
        {
            self = GetComponentInParent<InteractableObject>();
            self.OnStateProgress.AddListener(OnStateProgress);
        }

        private void OnStateProgress(EventInfo info)
        {
            // Progress 0 is the start of the work; time-only work has no worker in its slots.
            if (info.progress == 0 && self.CurrentState != null && self.CurrentState.RequiredWorkers.Exists(w => w.Worker != null))
                OnWorkerConsume.Invoke();
        }
    }
}

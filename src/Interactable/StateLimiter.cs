/*
 * Counts how often the object leaves the state named StateName. On the Count-th time it lengthens
 * the step and resets the controller's cycle index, and any later exit raises OnLimitReach.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    public class StateLimiter : ObjectComponent
    {
        [SerializeField]
        int Count = 1;

        [SerializeField]
        UnityEvent OnLimitReach = new UnityEvent();

        [SerializeField]
        string StateName = "Limited";

        private InteractableObject self;

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            self.BeforStateChange.AddListener(BeforStateChange);
        }

        private void BeforStateChange(EventInfo info)
        {
            // Only changes that leave the limited state are counted.
            if (self.stateController.CurrentState.StateName != StateName)
                return;

            Count--;

            if (Count == 0)
            {
                // With Count 1, the first exit reaches 0 and adds the full state count to the
                // step; the second exit goes to -1 and fires the event.
                info.step += self.stateController.GetStates.Count;
                self.stateController.CycleIndex = -1;
            }
            if (Count < 0)
                OnLimitReach.Invoke();

        }
    }
}

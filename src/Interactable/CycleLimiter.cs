/*
 * Counts finished stage cycles for its object and reacts when they run out. The handler also runs
 * once at start, showing the current count on the holder sprite. With Count 1, the start call
 * drops it to 0 and sets CycleIndex to -1, and the next completion drops it below zero and fires
 * OnLimitReach.
 */
using UnityEngine;
using game;

namespace Interactable
{
    public class CycleLimiter : ObjectComponent
    {
        [SerializeField]
        int Count = 1;
        [SerializeField]
        UnityEngine.Events.UnityEvent OnLimitReach = new UnityEngine.Events.UnityEvent();

        InteractableObject self;
        CImageHolder Holder;

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();

            Holder = GetComponentInChildren<CImageHolder>();
            OnObjectStagesComplete(null);

            self.OnObjectStagesComplete.AddListener(OnObjectStagesComplete);
        }

        void OnObjectStagesComplete(EventInfo info)
        {
            if (Holder)
            {
                Holder.SetSpriteBy(Count);
            }

            Count--;

            if (Count == 0)
            {
                self.GetComponent<StateController>().CycleIndex = -1;
            }

            if (Count < 0)
            {
                OnLimitReach.Invoke();
            }
        }
    }
}

/*
 * Doubles the current state's work time while the object is cut off from water, and shows a
 * "Water" child as the marker. Towers call SlowdownObject and SpeedupObject. A negative BlockCount
 * means blocked, and WorkTime holds the unslowed time read at start.
 */
using game;
using UnityEngine;

namespace Interactable
{
    public class WaterNeed : ObjectComponent
    {
        InteractableObject self;
        int BlockCount;
        float WorkTime;

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            transform.Find("Water").gameObject.SetActive(true);
            // The base time is taken from the state current at start-up and then applied to
            // whichever state is current.
            WorkTime = self.CurrentState.WorkTime;
            SetObjectSpeed();
        }

        public void SlowdownObject()
        {
            // Clamping before subtracting keeps the count at -1 or above: from 1 a slowdown gives
            // 0 and no block, and repeated slowdowns from 0 stay at -1.
            BlockCount = Mathf.Max(0, BlockCount) - 1;
            SetObjectSpeed();
        }

        public void SpeedupObject()
        {
            BlockCount += 1;
            SetObjectSpeed();
        }

        void SetObjectSpeed()
        {
            // Calls made before OnStartObject only change the count; the speed is applied once
            // self is set.
            if (self == null) return;

            bool isBlocked = BlockCount < 0;
            transform.Find("Water").gameObject.SetActive(isBlocked);
            self.CurrentState.WorkTime = isBlocked ? WorkTime * 2f : WorkTime;
        }
    }
}

/*
 * Copies the last progress value reported by another object into this object's bubble as a load
 * bar.
 */
using game;
using UnityEngine;

namespace Interactable
{
    public class GiveBubbleProgresbar : ObjectComponent
    {
        [SerializeField]
        InteractableObject targetObject;

        private InteractableObject self;
        /// <summary>
        /// A value of -1 means no progress has been reported yet, so no bar is attached.
        /// </summary>
        private float progres = -1;

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            self.OnBubbleInfoUpdate.AddListener(OnBubbleInfoUpdate);

            // The listener overwrites the field, so the bar always reflects the latest report.
            targetObject.OnStateProgress.AddListener((i) => progres = i.progress);
        }

        private void OnBubbleInfoUpdate(BubbleInfo info)
        {
            // The delegate reads the field each time it is called, not a value captured at attach
            // time.
            if (progres >= 0)
                info.getLoad = () => progres;
        }
    }
}

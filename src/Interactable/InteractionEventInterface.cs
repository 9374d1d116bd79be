/*
 * Raises a serialized event when the object handles an interaction whose event info reports every
 * check as true.
 */
using UnityEngine;

namespace Interactable
{
    public class InteractionEventInterface : ObjectComponent
    {
        [SerializeField]
        UnityEngine.Events.UnityEvent OnInteractionStart = new UnityEngine.Events.UnityEvent();

        private InteractableObject self;

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            self.OnHandleInteraction.AddListener(OnHandleInteraction);
        }

        private void OnHandleInteraction(EventInfo info)
        {
            if (info.isAllTrue)
                OnInteractionStart.Invoke();
        }
    }
}

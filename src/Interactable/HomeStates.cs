/*
 * Base for helper components that drive the home object, which is the first child of this object's
 * parent. It plays the home's animator and toggles its interaction, and it exposes an event raised
 * when the start states end.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    public class HomeStates : MonoBehaviour
    {
        [SerializeField]
        public UnityEvent OnStartStatesEnd = new UnityEvent();

        protected InteractableObject Home { get; private set; }

        public void Awake()
        {
            // Relies on the home always being child 0 of the shared parent.
            Home = transform.parent.GetChild(0).GetComponent<InteractableObject>();
        }

        public void SetAnimationTrigger(string id)
        {
            Home.mainImage.GetComponent<Animator>().SetTrigger(id);
        }

        public void SetAnimation(string name)
        {
            var anim = Home.mainImage.GetComponent<Animator>();
            anim.Play(name);
            // Updating by zero time applies the new animation pose at once, instead of on the next
            // animator tick.
            anim.Update(0);
        }

        public void DisableInteraction(bool isDisable)
        {
            Home.GetComponent<InteractionController>().IsInteractionDisabled = isDisable;
        }
    }
}

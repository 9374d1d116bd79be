using game;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    /// <summary>
    /// Takes the clicks on the object and passes them to OnClick (right clicks to OnRightClick)
    /// while the object may be used and no UI panel is open.
    /// </summary>
    public class InteractionController : MonoBehaviour
    {
        public UnityEvent OnClick = new UnityEvent();
        public UnityEvent OnRightClick = new UnityEvent();
        /// <summary>
        /// A click runs the object's HandleInteraction; a scene that wires its own click handler
        /// (BuildingWorkerController.Click, Forest.Click, ...) clears this.
        /// </summary>
        public bool DefaultClick = true;

        public InteractableObject self { get; private set; }

        public bool IsInteractionDisabled { get; set; }

        public bool IsClickActive { get; set; } = true;

        /// <summary>
        /// InteractableObjectsCooperator may call this before the object starts; it works once.
        /// </summary>
        public void OnStartObject()
        {
            if (self) return;
            self = GetComponent<InteractableObject>();
            if (DefaultClick) OnClick.AddListener(self.HandleInteraction);
        }

        private bool IsClickable => !IsInteractionDisabled && IsClickActive && !CLevelController.Instance.IsUIPanelVisible();

        private void OnMouseDown()
        {
            if (IsClickable) OnClick.Invoke();
        }

        private void OnMouseOver()
        {
            if (Input.GetMouseButtonDown(1) && IsClickable) OnRightClick.Invoke();
        }
    }
}

/*
 * Locks an object until the player holds enough of the resource its blocker objects give. At
 * start, the incomes of all blockers are summed into the needed resources and added to this
 * object's price. A counter text shows held against needed, and the check reruns on every resource
 * count change. Once the condition is met, the listener is removed, the special requirement sprite
 * is cleared, the counter is hidden and the icon, gold effect and arrow are shown. On state change
 * the arrow hides and the build effect plays.
 */
using game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Interactable
{
    public class InteractableBlocker : ObjectComponent
    {
        [SerializeField] private Sprite blockSprite;
        [SerializeField] protected List<InteractableObject> Blockers;
        protected InteractableObject Self;
        protected ResourceList NeedRes = new ResourceList();
        protected Text text;

        public override void OnStartObject()
        {
            Self = GetComponent<InteractableObject>();
            foreach (var blocker in Blockers)
            {
                NeedRes.AddResourceList(blocker.CurrentState.Incom.Resources);
            }
            Self.CurrentState.Price.Resources.AddResourceList(NeedRes);
            text = GetComponentInChildren<Text>();
            // Adds zero of the first needed resource to the level, which changes no count.
            CLevelController.Instance.AddResource(new ResourceList(NeedRes.GetFirstResource(), 0), false);
            CLevelController.Instance.OnResourceCountChange.AddListener(BlockCheck);
            // Runs once now so the counter and unlock state are right before any resource changes.
            BlockCheck();
            Self.OnStateChange.AddListener(OnStateChange);
        }

        private void OnStateChange(EventInfo info)
        {
            transform.Find("Arrow").gameObject.SetActive(false);
            transform.Find("fx-build-up").gameObject.SetActive(true);
        }

        private void BlockCheck()
        {
            var count = CLevelController.Instance.GetInventoryObjectCount(NeedRes.GetFirstResource());
            text.text = count + "/" + NeedRes[NeedRes.GetFirstResource()];
            // Unlocks when the held count reaches the number of blockers. Three blockers giving 2
            // each show "x/6", but the unlock happens at 3.
            if (Blockers.Count <= count)
            {
                CLevelController.Instance.OnResourceCountChange.RemoveListener(BlockCheck);
                Self.CurrentState.Price.SpecialRequirementsSprite = null;
                text.transform.parent.gameObject.SetActive(false);
                transform.Find("icon").gameObject.SetActive(true);
                transform.Find("GoldFX").gameObject.SetActive(true);
                transform.Find("Arrow").gameObject.SetActive(true);
            }
        }
    }
}

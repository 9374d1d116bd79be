/*
 * Lets one state, the one named by OverrideStateName, stand in for several choosable cases. On
 * start that state is found and snapshotted into CopyTargetState. ShowBuildingPanel lists the
 * cases on the building panel, and Choice copies the picked case into the target state and runs
 * the interaction. The defaults are restored one frame after a case finishes or when the choice
 * did not start work. The target state object itself is edited in place, so anything holding it
 * sees the case values.
 */
using game;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    [RequireComponent(typeof(StateController))]
    public class MultipleStateChoice : ObjectComponent, IBuildingPanelUser
    {
        [SerializeField]
        public List<State> Cases = new List<State>();
        [SerializeField]
        private string OverrideStateName = "override";
        [SerializeField]
        private bool isIncomShow;

        private State TargetState;
        private InteractableObject self;
        /// <summary>
        /// Holds the override state's own values so they can be copied back after a case has been
        /// applied.
        /// </summary>
        State CopyTargetState = new State();
        /// <summary>
        /// Makes the cheapest-price adjustment happen once.
        /// </summary>
        bool targetStateCorrected;

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();

            foreach (State state in GetComponent<StateController>().GetStates)
            {
                if (state.StateName == OverrideStateName)
                {
                    TargetState = state;
                    CopyTargetState.OverrideState(TargetState);
                    break;
                }
            }

            // When any case's interaction ends, the defaults are restored on the next frame.
            foreach (var state in Cases)
                state.interaction.EndInteraction.AddListener(()=>StartCoroutine(OnTargetStateEnd()));
        }

        public void SetCheapestPriceToTargetState()
        {
            if (TargetState != null && !targetStateCorrected)
            {
                targetStateCorrected = true;
                // Only the first price value is replaced; with an empty Cases list it becomes
                // 10000000.
                TargetState.Price.Resources.SetFirstValuse(GetCheapestPrice());
            }
        }

        private int GetCheapestPrice()
        {
            int minPrice = 10000000;
            foreach (var state in Cases)
            {
                int price = state.Price.Resources.GetFirstValue();
                if (price < minPrice)
                    minPrice = price;
            }

            return minPrice;
        }

        public void ShowBuildingPanel()
        {
            // States other than the override state are handled as a plain interaction, without the
            // panel.
            if (self.stateController.CurrentState.StateName != OverrideStateName)
            {
                self.HandleInteraction();
            }
            else
            {
                // Offers no choice while work is pending or running, so a running case is not
                // overwritten.
                if (self.IsWorkTarget || self.IsWorkInProgress)
                    return;

                // Backs up the defaults before listing cases: this branch runs only while the
                // override state holds them, as a stored case carries its own name.
                CopyTargetState.OverrideState(TargetState);

                var infos = new List<BubbleInfo>();
                foreach (var state in Cases)
                {
                    Sprite sprite = isIncomShow ? state.Incom.Resources.GetFirstResource() : state.Price.Resources.GetFirstResource();

                    BubbleInfo info = new BubbleInfo(
                        TextReplaceController.GetTextByKey(state.StateName),
                        transform.position + new Vector3(0, 0.6f), state.Price.Resources,
                        state.Incom.Resources, E_PEOPLE_TYPE.E_TIME, sprite);

                    infos.Add(info);
                }

                // The panel is given this component as its user and is expected to call Choice
                // with the picked index.
                BuildingPanel.Instance.ShowPanel(infos, this);
            }
        }

        public void Choice(int i)
        {
            // The case is copied into the target state whether or not that state is current.
            TargetState.OverrideState(Cases[i]);

            if (self.CurrentState == TargetState)
            {
                self.HandleInteraction();

                // If the interaction did not take, the defaults are restored on the next frame.
                if (!self.IsWorkTarget)
                    RevertShowedStateToDefault();
            }
        }

        public void RevertShowedStateToDefault()
        {
            StartCoroutine(OnTargetStateEnd());
        }

        internal IEnumerator OnTargetStateEnd()
        {
            // Waiting one frame lets other handlers of the same event still see the case values.
            yield return null;
            TargetState.OverrideState(CopyTargetState);
        }
    }
}

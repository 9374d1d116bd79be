/*
 * Trims an object's states to a base count plus the number of upgrades the level config grants for
 * its type. It then appends a final state, or adds the final income to the last state, or pays
 * that income to the player when no states are left. It runs once and removes itself.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;

namespace Interactable
{
    public class UpgradeLimiter : ObjectComponent
    {
        [SerializeField]
        game.E_UPGRADE_TYPE type;

        [SerializeField]
        bool IsAddFinalState = true;

        [SerializeField]
        State FinalState;

        [SerializeField]
        public int BaseLevelCount = 1;

        public override void OnStartObject()
        {
            // With base 1 and 2 upgrades for this type the target is 3, so a five-state list loses
            // its last two.
            var targetLevel = BaseLevelCount + CLevelConfig.Instance.GetUprgadeCountByType(type);
            List<State> stateList = GetComponent<StateController>().GetStates;

            // A list shorter than the target is left as it is.
            if (stateList.Count >= targetLevel)
                stateList.RemoveRange(targetLevel, stateList.Count - targetLevel);
            
            if (IsAddFinalState)
                stateList.Add(FinalState);
            else if (stateList.Count > 0)
                stateList[stateList.Count - 1].Incom.Resources += FinalState.Incom.Resources;
            else
                CLevelController.Instance.PlayersResources.AddResourceList(FinalState.Incom.Resources);

            // Если в объекте не осталось ступеней до улучшения
            if (stateList.Count <= (IsAddFinalState ? 1 : 0))
                GetComponent<InteractableObject>().StageProgress(1);

            // The component is removed after its single run, so others must set BaseLevelCount
            // before this point.
            Destroy(this);
        }

        public ResourceList GetIncomResources()
        {
            return FinalState.Incom.Resources.Copy();
        }
    }
}

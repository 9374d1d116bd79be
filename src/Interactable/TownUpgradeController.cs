/*
 * Sets up a town building from saved progress and reports achievement progress. After a one-frame
 * delay it clears worker needs from every state and, outside collector mode, drops one state. It
 * locks clicks until a set level has a medal, then replays the saved number of upgrades. Each
 * state change stores the new count under upgradeKey, and stage events feed two achievement
 * counters.
 */
using System.Collections;
using System.Linq;
using game;
using UnityEngine;

namespace Interactable
{
    public class TownUpgradeController : ObjectComponent
    {
        [SerializeField]
        int blockLevel = 0;

        [SerializeField]
        string upgradeKey;

        private int _curentStateIndex = 0;
        private void Awake()
        {
            // Zeroes the upgrade achievement counter before any start logic runs.
            ProfileManager.SetProperty(AchivmentUpgradeName, 0);
        }

        private void OnValidate()
        {
            if (string.IsNullOrEmpty(upgradeKey))
            {
                // In the editor, a missing key defaults to "Town_" plus the object's name.
                upgradeKey = "Town_" + name;
            }
        }

        public override void OnStartObject()
        {
            ResetAchivmentValue();
            StartCoroutine(DelayStart());
            
        }

        void ResetAchivmentValue()
        {
            ProfileManager.SetProperty(AchivmentBuildName, 0);
            ProfileManager.SetProperty(AchivmentUpgradeName, 0);
        }

        IEnumerator DelayStart()
        {
            // Waits until the end of the frame, after the other components have run their start
            // code.
            yield return new WaitForEndOfFrame();
            DelayedStart();
        }

        [SerializeField]
        int ceOnlyState = 3;
        const string AchivmentUpgradeName = "ach_exhibition_c";
        const string AchivmentBuildName = "ach_exhibition";
        public void DelayedStart()
        {
            var self = GetComponent<InteractableObject>();

            foreach (var state in self.stateController.GetStates)
            {
                // Building needs no workers in this mode, for every state.
                state.RequiredWorkers.Clear();
            }

            if (!GameController.IsCollectorMode)
            {
                var states = self.stateController.GetStates;
                // The state at index ceOnlyState (3 by default) is kept only in collector mode.
                if (states.Count > ceOnlyState)
                    states.RemoveAt(ceOnlyState);
            }

            // Clickable with map cheats, with no block level, or once that level has a medal.
            bool isActive = GameController.IsMapCheats || blockLevel <= 0 || ProfileManager.GetLevelMedal(blockLevel) > 0;
            GetComponent<InteractionController>().IsClickActive = isActive;

            // Cuts the title back to its first line, so the lock note is never added twice.
            if (self.NameTitle.Contains('\n'))
                self.NameTitle = self.NameTitle.Remove(self.NameTitle.IndexOf('\n')).TrimEnd('\r');

            if (!isActive)
                self.NameTitle += $"\r\n{TextReplaceController.GetTextWithParameter("AfterLevel", blockLevel)}";

            int curentState = ProfileManager.GetProperty(upgradeKey);
            // Listeners are attached before the replay so each replayed step also counts in
            // _curentStateIndex and is saved again.
            self.CurrentState.interaction.EndInteraction.AddListener(OnObjectFirstStageComplete);
            self.OnStateChange.AddListener(OnStateChange);
            self.OnObjectStagesComplete.AddListener(OnObjectStagesComplete);
            // With a saved value of 2, two prices are paid and two stages advanced, and the saved
            // value ends at 2; a failed payment only logs and still advances.
            for (int i = 0; i < curentState; i++)
            {
                if (!CLevelController.Instance.PayPrice(self.stateController.CurrentState.Price.Resources))
                    Debug.Log("Not enoth stars " + self.name);
                self.StageProgress(1);
            }

        }

        private void OnObjectFirstStageComplete()
        {
            CInGameAwards.Instance.AddProgress(AchivmentBuildName, 1);
            CInGameAwards.Instance.SaveResults();
        }

        private void OnObjectStagesComplete(EventInfo arg0)
        {
            CInGameAwards.Instance.AddProgress(AchivmentUpgradeName, 1);
            CInGameAwards.Instance.SaveResults();
        }

        private void OnStateChange(EventInfo info)
        {
            _curentStateIndex++;
            ProfileManager.SetProperty(upgradeKey, _curentStateIndex);
        }
    }

}

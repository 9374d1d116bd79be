/*
 * Tracks a score that never falls below zero and shows silver and gold stars. Gold is at
 * NeedToGold, and silver is 10 below it. The first time gold is reached, OnGoldMedalReach is
 * invoked one second later. The number shown is the distance from _revertScore, so a game can
 * display a countdown instead of the raw score.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGame {
    public class StarScore : MonoBehaviour {
        public int NeedToGold;
        public System.Action OnGoldMedalReach;
        private int _revertScore;
        private static readonly int IsActiveId = Animator.StringToHash("IsActive");
        private int curentScore;
        private int NeedToSilver;
        private Animator SilverStar;
        private Animator GoldStar;
        private Animator GoldDuck;
        private Text Count;
        private int deltaSilverGold = 10;

        public void SetRevertScore(int revertScore) {
            _revertScore = revertScore;
            NeedToGold = revertScore;
            // The gold threshold becomes the revert value, so reaching it means the shown count
            // has dropped to zero.
            NeedToSilver = NeedToGold - deltaSilverGold;
        }

        private void Awake() {
            NeedToSilver = NeedToGold - deltaSilverGold;
            if (NeedToSilver < 0) {
                NeedToSilver = 0;
            }

            // Inactive children are included. The stars are taken by index: 1 is silver, 2 is gold
            // and 3 is the duck.
            Animator[] anims = GetComponentsInChildren<Animator>(true);
            SilverStar = anims[1];
            GoldStar = anims[2];
            GoldDuck = anims[3];
            Count = GetComponentInChildren<Text>();
        }

        private void Start() {
            // Showing a score change of 0 draws the initial count and star states.
            ChangeScore(0);
        }

        /// <summary>
        /// Add single score.
        /// </summary>
        public void AddScore() {
            ChangeScore(1);
        }

        public void ChangeScore(int delta) {
            curentScore += delta;
            if (curentScore < 0) curentScore = 0;
            // The gold flag is read before it is updated, so the callback is scheduled only when
            // the score crosses the threshold, not on every later change.
            if (GoldStar.GetBool(IsActiveId) == false && NeedToGold <= curentScore) {
                StartCoroutine(DelayOnGoldMedalReach());
            }
            GoldStar.SetBool(IsActiveId, NeedToGold <= curentScore);
            SilverStar.SetBool(IsActiveId, NeedToSilver <= curentScore);
            // Any gain larger than 1 restarts the duck by turning its object off and on.
            if (delta > 1) {
                GoldDuck.gameObject.SetActive(false);
                GoldDuck.gameObject.SetActive(true);
            }
            var score = Mathf.Abs(_revertScore - curentScore);
            // The digits are spaced out: with revert 20 and score 8, the display reads "1  2".
            Count.text = string.Join("  ", score.ToString().ToCharArray());
        }

        private IEnumerator DelayOnGoldMedalReach() {
            yield return new WaitForSeconds(1);
            OnGoldMedalReach();
        }

        /// <summary>
        /// Returns 2 for gold, 1 for silver and 0 otherwise.
        /// </summary>
        public int getCurenResult() {
            if (NeedToGold <= curentScore) {
                return 2;
            } else if (NeedToSilver <= curentScore) {
                return 1;
            }

            return 0;
        }
    }
}

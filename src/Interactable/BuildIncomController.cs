/*
 * Drops a building's income once for each arrived worker just before its state changes. It plays
 * the building's resource effect, waits briefly, and then hands off to the inherited drop routine,
 * which also drops the level bonus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Interactable {
    public class BuildIncomController : DropIncomController
    {
        [SerializeField] private HitImage BuidingImage;

        internal override void BeforStateChange(EventInfo info)
        {
            var incom = self.CurrentState.Incom.Resources.Copy();
            // Starts from one copy and adds one more for each extra worker, so three workers give
            // three times the income and zero or one gives it once; the base multiplier is not
            // applied here.
            for (int i = GetComponent<BuildingWorkerController>().arrivedWorkersCount - 1; i > 0; i--)
            {
                incom += self.CurrentState.Incom.Resources;
            }
            StartCoroutine(DropAllIncomAndEffect(incom));
        }

        protected IEnumerator DropAllIncomAndEffect(game.ResourceList incom)
        {
            if (BuidingImage) BuidingImage.GenerateResourcesEffect();
            yield return new WaitForSeconds(0.55f);
            yield return DropAllIncomPlusBonus(incom);
        }
    }
}

/*
 * A train that stays idle until LevelEnd, which sends every train under the same parent, this one
 * included, to the end or edge of the path. Stopping coroutines right after Start cuts LiveCycle
 * off at its first yield.
 */
using UnityEngine;

namespace Interactable
{
    public class TrainEnd : Train
    {
        new void Start()
        {
            base.Start();
            StopAllCoroutines();
        }

        public void LevelEnd()
        {
            var trains = transform.parent.GetComponentsInChildren<Train>();

            foreach (var train in trains)
            {
                train.MoveToEdge();
            }
        }

        public override void MoveToEdge()
        {
            StopAllCoroutines();
            var railroad = GetComponentInParent<Railroad>();
            var destIndex = railroad.GetPathEndIndex();
            StartCoroutine(MoveToStation(destIndex, railroad, true));
        }
    }
}

/*
 * Turns the fog field into a forest of choppable trees. Fog.Start still spawns the trees, after
 * which the trees' colliders are disabled and the list is sorted nearest-first to the path point.
 * TreeCount counts trees that are alive and not yet ordered: Click lowers it when a tree becomes a
 * work target, while RightClick and ActivateAllTree raise it. The bubble shows that count together
 * with the price and income of the first alive tree.
 */
using System.Linq;
using game;
using UnityEngine;

namespace Interactable
{
    public class Forest : Fog
    {
        readonly string ActiveStateName = "Alive";

        public override void OnStartObject()
        {
            base.OnStartObject();

            // Hides the host's own picture so that only the spawned trees show.
            self.mainImage.GetComponent<SpriteRenderer>().enabled = false;
        }
        protected void Start()
        {
            base.Start();

            Vector2 pathPos = self.PlacePos.neighbours[0].position;

            // Trees can then only be worked through this object's Click and RightClick, not
            // clicked directly.
            Trees.ForEach(t=> { t.GetComponentInChildren<Collider2D>().enabled = false; });
            // Nearest-first order lets Click pick the closest free tree and RightClick cancel the
            // farthest one.
            Trees = Trees.OrderBy(t => ((Vector2)t.transform.position - pathPos).sqrMagnitude).ToList();

            TreeCount = GetActiveTreeCount();
        }

        private int GetActiveTreeCount()
        {
            return Trees.Count(t => t.CurrentState.StateName == ActiveStateName);
        }

        protected override void BubbleInfoAdd(BubbleInfo Info)
        {
            // With nothing left to order, the bubble shows the state sprite and no worker need.
            if (TreeCount <= 0 )
            {
                Info.needWorkers = ResourceList.EmptyResourceList;
                Info.bigSprite = self.CurrentState.StateSprite;
            }
            else
            {
                // Costs come from the nearest alive tree, on the assumption that every tree shares
                // the same price and income.
                InteractableObject tree = Trees.First(t => t.CurrentState.StateName == ActiveStateName);

                Info.incomRes = tree.CurrentState.Incom.Resources;
                Info.needRes = tree.CurrentState.Price.Resources;
                Info.timesLeft = TreeCount;
                Info.bigSprite = null;
            }
        }

        public void Click()
        {
            var busyTreeCount = 0;
            foreach (var tree in Trees)
            {
                if (tree.CurrentState.StateName != ActiveStateName)
                    continue;

                // One or two busy trees are skipped; meeting a third busy alive tree ends the
                // click with nothing ordered.
                if (tree.IsWorkTarget || tree.IsWorkInProgress)
                {
                    busyTreeCount++;
                    if (busyTreeCount < 3)
                        continue;
                    else return;
                }

                // At most one tree is handled per click because of the break; the count drops only
                // if the interaction actually made it a work target.
                tree.HandleInteraction();
                if (tree.workerController.IsWorkTarget)
                    TreeCount -= 1;

                break;
            }
        }

        public void RightClick()
        {
            // Takes the farthest tree that is ordered but not yet being worked, so work already
            // under way is never cancelled.
            var tree = Trees.LastOrDefault(t => t.CurrentState.StateName == ActiveStateName && t.IsWorkTarget && !t.IsWorkInProgress);

            if (tree)
            {
                tree.GetComponent<WorkerController>().CancelInteraction();
                TreeCount += 1;
            }
        }

        public void ActivateAllTree()
        {
            foreach (var tree in Trees)
            {
                // Regrows every felled tree that is idle, and each regrow adds one to the count of
                // orderable trees.
                if (tree.CurrentState.StateName != ActiveStateName && !tree.IsWorkTarget && !tree.IsWorkInProgress)
                {
                    tree.workerController.StartWork();
                    TreeCount += 1;
                }
            }
        }
    }
}

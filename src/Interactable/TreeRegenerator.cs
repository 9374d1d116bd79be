/*
 * Collects every level object named "tree" when it starts and can regrow all felled, idle ones at
 * once.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;

namespace Interactable
{
    public class TreeRegenerator : ObjectComponent
    {
        [SerializeField]
        readonly string ActiveStateName = "Alive";
        public bool needInterfaceTimer = true;

        InteractableObject self;
        CImageHolder Holder;
        List<InteractableObject> Trees;

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            // Taken as a snapshot at start-up, so trees added later are not included.
            Trees = new List<InteractableObject>(CLevelController.Instance.LevelObjectsList.Where(o=>o.Name == "tree"));
        }

        public void ActivateAllTree()
        {
            foreach (var tree in Trees)
            {
                // Skips trees that are alive or already have work ordered or running, so no tree
                // is started twice.
                if (tree.CurrentState.StateName != ActiveStateName && !tree.IsWorkTarget && !tree.IsWorkInProgress)
                {
                    tree.workerController.StartWork();
                }
            }
        }
    }
}

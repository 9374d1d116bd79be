/*
 * Switches a group of interactive objects, kept as children of this transform, on and off as a
 * whole. SaveObjectsStates records each direct child's interaction-disabled flag in two lists that
 * share indexes. DeactivateSavedObjects disables them all, and ActivateSavedObjects puts the
 * recorded flags back and reruns each object's startup event. SetActiveResourceGivers does the
 * same for BuildingWorkerController objects by recording and restoring their active state. The
 * save call must come before the other two saved-object calls.
 */
using game;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Interactable
{
    public class InteractableObjectsCooperator : MonoBehaviour
    {
        private List<bool> savedObjectsStates;
        private List<InteractionController> interactionControllers;
        private List<bool> generatorsWasActive = new List<bool>();

        void Start()
        {

        }

        public List<InteractionController> GetInteractableObjects()
        {
            // Includes this object and all active descendants, not only direct children.
            List<InteractionController> interactors = transform.GetComponentsInChildren<InteractionController>().ToList<InteractionController>();

            Debug.Log(interactors.Count);

            return interactors;
        }

        public void SaveObjectsStates(Transform noSaveObject)
        {
            savedObjectsStates = new List<bool>();
            interactionControllers = new List<InteractionController>();

            // Only direct children are checked, and the excluded child keeps whatever state it
            // has.
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);

                if (child == noSaveObject)
                    continue;

                InteractionController interactionController = child.GetComponent<InteractionController>();
                if (interactionController != null)
                {
                    // Each controller is started before its flag is read, so the saved value is
                    // the one after start-up.
                    interactionController.OnStartObject();
                    savedObjectsStates.Add(interactionController.IsInteractionDisabled);
                    interactionControllers.Add(interactionController);
                }
            }
        }

        public void ActivateSavedObjects()
        {
            for (int i = 0; i < savedObjectsStates.Count; i++)
            {
                // Both lists share indexes, so entry i of the flags belongs to controller i.
                interactionControllers[i].IsInteractionDisabled = savedObjectsStates[i];
                interactionControllers[i].self.StartupInteraction.Invoke();
            }
        }

        public void DeactivateSavedObjects()
        {
            foreach (InteractionController interactionController in interactionControllers)
            {
                interactionController.IsInteractionDisabled = true;
            }

            Debug.Log("objects deactivated");
        }

        public void SetActiveResourceGivers(bool isActive)
        {
            // Reactivation needs a record from an earlier deactivation; without one nothing
            // happens.
            if (isActive && generatorsWasActive.Count == 0)
                return;
            if (!isActive)
                generatorsWasActive.Clear();

            // Inactive objects are included, so ones turned off earlier are found again. Restoring
            // relies on the same order and count as when the record was made.
            BuildingWorkerController[] controllers = GetComponentsInChildren<BuildingWorkerController>(true);
            for (int i = 0; i < controllers.Length; ++i)
            {
                if (isActive)
                {
                    controllers[i].gameObject.SetActive(generatorsWasActive[i]);
                    if (generatorsWasActive[i])
                    {
                        controllers[i].StartWork();
                    }
                }
                else
                {
                    controllers[i].CancelInteraction();
                    controllers[i].CancelInteraction();
                    // Recorded before the object is turned off. Example: with three givers where
                    // only the second was running, the record is false, true, false, and
                    // reactivation restarts only the second.
                    generatorsWasActive.Add(controllers[i].isActiveAndEnabled);
                    controllers[i].gameObject.SetActive(isActive);
                }
            }
        }
    }
}

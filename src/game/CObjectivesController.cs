/*
 * Tracks a level's objectives and shows them in text slots. LevelStart loads the objectives from
 * the level config, works out each target count, subtracts what already exists and subscribes to
 * resource changes. The two UpdateReadyInfo overloads then recount named objects or inventory
 * items as they change. A remaining count reaching zero marks the objective ready, which shows its
 * done mark, plays a sound and, once every objective is ready, completes the level.
 * RewriteAllObjectives redraws the slots whenever a remaining count changes.
 */
using System.Collections.Generic;
using System.Linq;
using Interactable;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CObjectivesController : MonoBehaviour
    {
        public List<Objective> objectives;

        public List<Text> objectives_text;

        public bool isShowAfterReady = true;

        public bool isDecreaseCount;

        public AudioClip TaskReady;

        private AudioSource audioSource;

        public void LevelStart(List<InteractableObject> objects)
        {
            transform.Find("level_number_text").GetComponent<Text>().text = TextReplaceController.GetLevelName(GameController.CurrentLevelNumber);
            audioSource = gameObject.AddComponent<AudioSource>();
            // Without config objectives the method stops here: the list keeps its serialized
            // value, nothing is subscribed and the slots are not rewritten.
            if (CLevelConfig.Objectives == null)
            {
                return;
            }
            objectives = CLevelConfig.Objectives.Value;
            // Sums the income resources of every state of every given object. Objectives with a
            // negative needCount and no objectName take their target from this total.
            ResourceList statesIncome = objects.Select(o => o.GetComponent<StateController>())
                .SelectMany(c => c.GetStates)
                .Select(s => s.Incom.Resources)
                .Aggregate(ResourceList.EmptyResourceList.Copy(), (sum, r) => sum.AddResourceList(r));
            for (int k = 0; k < objectives.Count; k++)
            {
                Objective objective = objectives[k];
                // The text key is 1-based per level; for example, level 3's second objective gets
                // Objective_3_2.
                objective.textKey = $"Objective_{GameController.CurrentLevelNumber}_{k+1}";
                // A negative needCount asks for a derived target: the number of given objects
                // named objectName, or the summed income of inventoryName when objectName is
                // empty.
                if (objective.needCount < 0)
                {
                    if (objective.objectName != "")
                    {
                        objective.needCount = objects.Where(o => o.Name == objective.objectName).Count();
                    }
                    else
                    {
                        objective.needCount = statesIncome[objective.inventoryName];
                    }
                }
                objective.currentCount = objective.needCount;
            }
            CLevelController.Instance.OnResourceCountChange.AddListener(UpdateReadyInfo);
            for (int k = 0; k < objectives.Count; k++)
            {
                Objective objective = objectives[k];
                objective.ready = objective.currentCount <= 0;
                // Objectives whose inventoryName tests false count placed objects by name and
                // stage; the rest count inventory. For example, a need of 5 with 2 present leaves
                // 3, and objectives already met complete right away.
                int objectCount = ((!objective.inventoryName) ? CLevelController.Instance.GetObjectCount(objective.objectName, objective.objectStage) : CLevelController.Instance.GetInventoryObjectCount(objective.inventoryName));
                objective.currentCount = objective.needCount - objectCount;
                objective.ready = objective.currentCount <= 0;
                if (objective.ready)
                {
                    CompleteObjective(k);
                }
            }
            for (int j = 0; j < objectives_text.Count; j++)
            {
                objectives_text[j].text = "";
            }
            RewriteAllObjectives();
        }

        public void UpdateReadyInfo(string UpdateObjectName)
        {
            bool changedReady = false;
            for (int i = 0; i < objectives.Count; i++)
            {
                Objective objective = objectives[i];
                // Only unready objectives that track the changed object's name are recounted.
                if (objective.ready || string.IsNullOrEmpty(objective.objectName) || UpdateObjectName != objective.objectName)
                {
                    continue;
                }
                int objectCount = CLevelController.Instance.GetObjectCount(objective.objectName, objective.objectStage);
                // changedReady records any change in a remaining count, not only a change in
                // readiness, so the text also updates with progress.
                changedReady = changedReady || objective.currentCount != objective.needCount - objectCount;
                objective.currentCount = objective.needCount - objectCount;
                // On this path an objective also needs a positive target, so a target of 0 never
                // turns ready here.
                objective.ready = objective.needCount > 0 && objective.currentCount <= 0;
                if (objective.ready)
                {
                    CompleteObjective(i);
                }
            }
            if (changedReady)
            {
                RewriteAllObjectives();
            }
        }

        public void UpdateReadyInfo()
        {
            bool changedReady = false;
            for (int i = 0; i < objectives.Count; i++)
            {
                Objective objective = objectives[i];
                // Counterpart for inventory objectives: only unready ones whose inventoryName
                // tests true are recounted.
                if (objective.ready || !objective.inventoryName)
                {
                    continue;
                }
                int objectCount = CLevelController.Instance.GetInventoryObjectCount(objective.inventoryName);
                changedReady = changedReady || objective.currentCount != objective.needCount - objectCount;
                objective.currentCount = objective.needCount - objectCount;
                objective.ready = objective.currentCount <= 0;
                if (objective.ready)
                {
                    CompleteObjective(i);
                }
            }
            if (changedReady)
            {
                RewriteAllObjectives();
            }
        }

        /// <summary>
        /// Goals fill slots from the top in order, ready ones only with isShowAfterReady (so a slot
        /// shows the goal of its index, for its done mark); leftover slots are hidden.
        /// </summary>
        private void RewriteAllObjectives()
        {
            int i = 0;
            for (int j = 0; j < objectives.Count && i < objectives_text.Count; j++)
            {
                if (isShowAfterReady || !objectives[j].ready)
                {
                    // With isDecreaseCount the text shows what is left, such as 3 of a target of
                    // 5; otherwise it shows the full target, 5.
                    int objcount = (isDecreaseCount ? objectives[j].currentCount : objectives[j].needCount);
                    objectives_text[i].gameObject.SetActive(true);
                    objectives_text[i].text = "      " + TextReplaceController.GetTextThroughParameter(objectives[j].textKey, objcount);
                    i++;
                }
            }
            while (i < objectives_text.Count)
            {
                objectives_text[i].text = "";
                objectives_text[i].gameObject.SetActive(false);
                i++;
            }
        }

        /// <summary>
        /// i is the goal index, used here to pick the text slot whose first child shows the done
        /// mark; a goal past the last slot has none.
        /// </summary>
        private void CompleteObjective(int i)
        {
            if (isShowAfterReady && i < objectives_text.Count)
            {
                objectives_text[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            if (TaskReady)
            {
                SoundManager.StartSound(this, audioSource, TaskReady);
            }
            // The level completes once every objective is ready; this check runs on each
            // completion.
            if (objectives.Count(obj => obj.ready) >= objectives.Count)
            {
                CLevelController.Instance.SetLevelComplete();
            }
        }
    }
}

/*
 * Hands out delivery tasks. It keeps the boxes not yet assigned. GenerateTask picks two at random,
 * shows their looks on the two task renderers and stores them as the current task. CheckTask
 * accepts a selected pair in either order, and matching is by look, so any two boxes looking like
 * the task pair complete it. On completion both callbacks run and the display is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PostMinigame
{
    public class TaskGenerator : MonoBehaviour 
    {
        private List<Box> _boxes;
        private Task _currentTask;
        private Action _onEachTaskCompite;
        private SpriteRenderer[] _taskRenderers;
        private Transform _taskRenderersHolder;

        public void Activate(IEnumerable<Box> boxes, Transform taskRenderersHolder, Action onEachTaskCompite)
        {
            _onEachTaskCompite = onEachTaskCompite;
            _taskRenderersHolder = taskRenderersHolder;
            _taskRenderers = new SpriteRenderer[] 
            {
                taskRenderersHolder.GetChild(0).GetComponent<SpriteRenderer>(),
                taskRenderersHolder.GetChild(1).GetComponent<SpriteRenderer>()
            };
            _boxes = new List<Box>(boxes);
            // The task display stays hidden until the first visitor arrives.
            _taskRenderersHolder.gameObject.SetActive(false);
        }

        public void GenerateTask(Action OnTaskCompite)
        {
            // Ordering by fresh GUIDs shuffles the list. At least two boxes must remain, which
            // generating two boxes per visitor provides.
            var task = _boxes.OrderBy(_=> Guid.NewGuid()).Take(2).ToArray();

            _boxes.Remove(task[0]);
            _boxes.Remove(task[1]);

            _currentTask = new Task(OnTaskCompite, task);

            task[0].ShowOn(_taskRenderers[0]);
            task[1].ShowOn(_taskRenderers[1]);

            _taskRenderersHolder.gameObject.SetActive(true);
            Debug.Log($"{task[0]} {task[1]}");
        }

        public bool CheckTask(Box[] boxes)
        {
            // On a match the task's own callback, which frees the visitor, runs inside
            // CheckComplet before the per-task callback here.
            var isTaskCompite = _currentTask.CheckComplet(boxes);
            if(isTaskCompite)
            {
                _onEachTaskCompite();
                _taskRenderersHolder.gameObject.SetActive(false);
                // The reset task holds null boxes, and Equals with null is false, so checks before
                // the next task always fail.
                _currentTask = default;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// The pair of boxes for one visitor, and the callback to run when a matching pair is checked.
    /// </summary>
    public struct Task
    {
        private Action _onTaskCompite;
        private Box _first;
        private Box _second;

        public Task(Action onTaskCompite, Box[] boxes)
        {
            _onTaskCompite = onTaskCompite;
            _first = boxes[0];
            _second = boxes[1];
        }

        public bool CheckComplet(Box[] sample)
        {
            bool isComplet = sample[0].Equals(_first) && sample[1].Equals(_second)
                || sample[1].Equals(_first) && sample[0].Equals(_second);
            if (isComplet) _onTaskCompite();
            return isComplet;
        }
    }
}

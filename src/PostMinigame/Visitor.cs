/*
 * Walks a visitor in from x = -20 to x = 0 in local space. On the way it keeps at least the given
 * space behind the next visitor in line. On arrival it passes its SetFree method to the callback
 * and enables its animator. It then waits until freed, walks out to x = 20 and destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;

namespace PostMinigame
{
    public class Visitor : MonoBehaviour
    {
        public void Activate(Transform next, float speed, float space, Action<Action> OnArive)
        {
            gameObject.SetActive(true);
            StartCoroutine(Move(next, speed, space, OnArive));
        }

        bool _isAwait = true;
        public void SetFree() => _isAwait = false;
 
        IEnumerator Move(Transform next, float speed, float space, Action<Action> OnArive)
        {
            Animator animator = GetComponent<Animator>();
            animator.enabled = false;
            Transform t = transform;
            // Every visitor starts at x = -20, wherever the prefab was placed.
            t.localPosition = Vector3.left * 20;

            while (t.localPosition.x < 0)
            {
                yield return null;
                // The visitor moves only while the gap is larger than space. With space 4, next at
                // -2 and this at -7, the gap is 5, so it moves.
                if (next.localPosition.x - t.localPosition.x > space)
                {
                    t.localPosition = t.localPosition + Vector3.right * speed * Time.deltaTime;
                }
            }

            // The callback gets SetFree so that completing a task can release this visitor.
            OnArive(SetFree);
            animator.enabled = true;

            while (_isAwait) yield return null;
            animator.enabled = false;

            while (t.localPosition.x < 20)
            {
                yield return null;
                t.localPosition = t.localPosition + Vector3.right * speed * Time.deltaTime;
            }
            Destroy(gameObject);
        }
    }
}

/*
 * Enemy that chases a character along the waypoint graph, one arrival at a time. StartFollow
 * builds an iterator and steps it by hand. The first step starts a per-frame distance check and
 * the walk animation and moves toward the target; each later arrival steps it again to move on.
 * The distance check pauses movement while the target is within _minDistance.
 */
using DG.Tweening;
using game;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    public class FollowingEnemy : EnemyStand
    {

        protected IEnumerator _Follow;
        private Coroutine keepDistance;
        public override void OnStartObject()
        {
            base.Start();
            base.OnStartObject();
            speed = 1.5f;
            // Facing left is applied after the base start-up, replacing its downward or
            // StartRotation facing.
            NextDirection(transform.position + Vector3.left, true);
        }
        /// <summary>
        /// Left empty; start-up happens through OnStartObject.
        /// </summary>
        void Start()
        {
            
        }
        public void Defeat(Transform target)
        {
            StopFollow();
            MoveTo(CWaypoints.Instance.GetNearPoint(target.position));
        }

        public void StartFollow(People target)
        {
            _Follow = Follow(target);
            // Advanced by hand rather than run by Unity, so each step happens only on this call
            // and on later arrivals.
            _Follow.MoveNext();
        }

        public void StopFollow()
        {
            StateMashine.SetTrigger(trigerStop);
            StopCoroutine(_Follow);
            _Follow = null;
            // Distance keeping is a coroutine of its own; it ends here and lifts its pause.
            if (keepDistance != null)
                StopCoroutine(keepDistance);
            PauseMove(false, false);
        }

        protected override void Arrived()
        {
            // Arrivals while not following are ignored.
            if (_Follow == null)
                return;
            _Follow.MoveNext();
        }

        IEnumerator Follow(People target)
        {
            // With no target the first step ends the iterator and no distance check starts.
            if (target == null)
                yield break;
            // Compared as squared distance, so the default 0.2 becomes 0.04.
            keepDistance = StartCoroutine(KeepDistance(target.transform, _minDistance * _minDistance));
            StateMashine.SetTrigger(trigerGo);
            while(true)
            {
                FollowTo(target);
                yield return null;
            }
        }

        private IEnumerator KeepDistance(Transform target, float sqrDistance)
        {
            Transform me = transform;
            while (true)
            {
                // Only X and Y count. The pause is rewritten every frame, so movement resumes as
                // soon as the target pulls away.
                var distance = (Vector2)(target.position - me.position);
                bool stopped = distance.SqrMagnitude() < sqrDistance;
                PauseMove(stopped, false);
                yield return null;
            }
        }

        [SerializeField]
        float _minDistance = 0.2f;
    }
}

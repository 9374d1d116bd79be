/*
 * Enemy that chases its serialized target from start-up, with stop and go decided each frame in
 * Update. Every arrival points the next move at the target's last road point and takes the
 * target's next road point as this enemy's own place. DangerWeight is 1 while stopped and 0 while
 * moving.
 */
using DG.Tweening;
using game;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    public class FollowingEnemy1 : EnemyStand
    {
        [SerializeField]
        float _speed = 0.7f;
        [SerializeField]
        float _minDistance = 0.2f;
        [SerializeField]
        People _target;

        public override void OnStartObject()
        {
            base.Start();
            base.OnStartObject();
            speed = _speed;
            NextDirection(transform.position + Vector3.left, true);
            // Following starts at once, so _target must be set in the inspector.
            StartFollow(_target);
        }

        void Start()
        {

        }
        public void Defeat(Transform target)
        {
            StopFollow();
            MoveTo(CWaypoints.Instance.GetNearPoint(target.position));
        }

        private void StartFollow(People target)
        {
            StateMashine.SetTrigger(trigerGo);
            _target = target;
            NextDirection(target.transform.position, true);
            FollowTo(target);
        }

        public void StopFollow()
        {
            PauseMove(true, false);
            StateMashine.SetTrigger(trigerStop);
            // Clearing the target stops both Update and Arrived from steering further.
            _target = null;
            Self.DangerWeight = 1;
        }



        protected override void Arrived()
        {
            // Takes the reached point as its place; while following, the target's next point then
            // replaces it.
            this.Self.PlacePos = nextRoadPoint;
            if (_target != null)
            {
                this.Self.PlacePos = _target.nextRoadPoint;
                MoveTo(_target.lastRoadPoint);
            }
        }

        void Update()
        {
            base.Update();
            if (_target == null)
                return;
            var distance = (Vector2)(_target.transform.position - transform.position);
            bool stopped = distance.SqrMagnitude() < _minDistance * _minDistance;
            // Acts only when the wanted state differs from the current one, e.g. within range yet
            // still moving. This keeps triggers from being re-fired every frame.
            if (stopped == this.isMoving)
            {
                // Both triggers are reset first so a pending opposite trigger cannot fire after
                // this one.
                StateMashine.ResetTrigger(trigerStop);
                StateMashine.ResetTrigger(trigerGo);
                StateMashine.SetTrigger(stopped ? trigerStop : trigerGo);
                PauseMove(stopped, false);
                this.Self.DangerWeight = stopped ? 1 : 0;
            }
        }
    }
}

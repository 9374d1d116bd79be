using System.Collections;
using System.Collections.Generic;
using game;
using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// Someone who walks the road graph: along a path of points at speed units a second, then to
    /// the end spot, where Arrived is called.
    /// </summary>
    public class People : MonoBehaviour
    {
        public float speed = 1f;
        /// <summary>
        /// Turned toward where it goes; without one the object's own scale is mirrored instead.
        /// </summary>
        public Transform rotationTransform;
        /// <summary>
        /// Walks past dangerous points (enemies do); others find a way round them.
        /// </summary>
        public bool isFly;

        /// <summary>
        /// The last road point reached and the one it walks to (the same one when it stands).
        /// </summary>
        public Point lastRoadPoint;
        public Point nextRoadPoint;

        [SerializeField] private float turnTime = 0.2f;

        private readonly List<Point> path = new List<Point>();
        private Vector3 endPosition;
        private bool hasWay;
        private bool isPaused;
        private Coroutine turning;

        public bool isMoving => hasWay && !isPaused;

        /// <summary>
        /// May run twice (EnemyStand calls it itself); only the first call takes the road point.
        /// </summary>
        protected void Start()
        {
            if (lastRoadPoint != null) return;
            lastRoadPoint = CWaypoints.Instance.GetNearPoint(transform.position);
            nextRoadPoint = lastRoadPoint;
        }

        protected void Update()
        {
            float step = speed * Time.deltaTime;
            while (isMoving)
            {
                Vector3 to = path.Count > 0 ? path[0].position : endPosition;
                to.z = transform.position.z;
                Vector3 delta = to - transform.position;
                if (delta.magnitude > step)
                {
                    transform.position = transform.position + delta.normalized * step;
                    return;
                }
                transform.position = to;
                step -= delta.magnitude;

                if (path.Count == 0)
                {
                    hasWay = false;
                    Arrived();
                    return;
                }
                lastRoadPoint = path[0];
                path.RemoveAt(0);
                nextRoadPoint = path.Count > 0 ? path[0] : lastRoadPoint;
                NextDirection(path.Count > 0 ? path[0].position : endPosition, false);
            }
        }

        public void MoveTo(Point point)
        {
            MoveTo(point, point.position);
        }

        /// <summary>
        /// Walks from the nearest road point along the shortest road to point, then to position.
        /// </summary>
        protected void MoveTo(Point point, Vector3 position)
        {
            Point start = CWaypoints.Instance.GetNearPoint(transform.position);
            // With no road between the two it goes straight to the point.
            List<Point> way = CWaypoints.Instance.FindPath(start, point, !isFly)
                ?? CWaypoints.Instance.FindPath(start, point, false)
                ?? new List<Point> { point };
            path.Clear();
            path.AddRange(way);
            endPosition = position;
            hasWay = true;
            nextRoadPoint = path[0];
            NextDirection(path[0].position, false);
        }

        /// <summary>
        /// Walks to where target is now; Arrived is called there.
        /// </summary>
        public void FollowTo(People target)
        {
            Vector3 position = target.transform.position;
            MoveTo(CWaypoints.Instance.GetNearPoint(position), position);
        }

        /// <summary>
        /// A pause keeps the way; isStopWay drops it as well.
        /// </summary>
        public void PauseMove(bool isPause, bool isStopWay)
        {
            isPaused = isPause;
            if (isPause && isStopWay)
            {
                path.Clear();
                hasWay = false;
            }
        }

        /// <summary>
        /// Turns toward target: at once, or else over turnTime.
        /// </summary>
        public void NextDirection(Vector3 target, bool isImmediately)
        {
            Vector2 delta = target - transform.position;
            if (delta.sqrMagnitude < 1e-6f) return;

            if (!rotationTransform)
            {
                // The picture looks right; a target on the left mirrors it, one straight above or
                // below leaves it as it is.
                if (Mathf.Abs(delta.x) < 1e-3f) return;
                Vector3 scale = transform.localScale;
                scale.x = Mathf.Abs(scale.x) * (delta.x < 0 ? -1f : 1f);
                transform.localScale = scale;
                return;
            }

            if (turning != null) StopCoroutine(turning);
            turning = null;
            Quaternion rotation = CommonIncludes.DirectionByVector2(delta);
            if (isImmediately || !isActiveAndEnabled)
                rotationTransform.localRotation = rotation;
            else
                turning = StartCoroutine(Turn(rotation.eulerAngles.y));
        }

        private IEnumerator Turn(float toAngle)
        {
            float fromAngle = rotationTransform.localRotation.eulerAngles.y;
            // The short way round: the turn is between -180 and 180 degrees.
            float angle = ((toAngle - fromAngle) % 360f + 540f) % 360f - 180f;
            for (float t = 0; t < 1f; t += Time.deltaTime / turnTime)
            {
                rotationTransform.localRotation = Quaternion.Euler(0, fromAngle + angle * t, 0);
                yield return null;
            }
            rotationTransform.localRotation = Quaternion.Euler(0, toAngle, 0);
            turning = null;
        }

        /// <summary>
        /// Standing, it faces the viewer.
        /// </summary>
        protected virtual void Arrived()
        {
            NextDirection(transform.position + Vector3.down, false);
        }
    }
}

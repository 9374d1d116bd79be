using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    /// <summary>
    /// The level's road graph. Its points are this object's children, joined by the links (pairs of
    /// child indexes, both ways); leaves may be added while the level runs.
    /// </summary>
    public class CWaypoints : MonoBehaviour
    {
        [Serializable]
        public struct Link
        {
            public int first;
            public int second;

            public Link(int first, int second)
            {
                this.first = first;
                this.second = second;
            }
        }

        public List<Link> links = new List<Link>();

        public static CWaypoints Instance { get; private set; }

        private readonly List<Point> points = new List<Point>();

        private void Awake()
        {
            Instance = this;
            for (int i = 0; i < transform.childCount; i++)
            {
                points.Add(new Point(transform.GetChild(i).position));
            }
            foreach (Link link in links)
            {
                Connect(points[link.first], points[link.second]);
            }
        }

        private static void Connect(Point a, Point b)
        {
            a.neighbours.Add(b);
            b.neighbours.Add(a);
        }

        /// <summary>
        /// Distance is measured on the plane; depth does not count.
        /// </summary>
        public Point GetNearPoint(Vector3 position)
        {
            return points.OrderBy(p => ((Vector2)(p.position - position)).sqrMagnitude).FirstOrDefault();
        }

        /// <summary>
        /// A new point at position joined to parent only. It is reachable when the way to it is.
        /// </summary>
        public Point AddLeaf(Point parent, Vector3 position)
        {
            var leaf = new Point(position);
            points.Add(leaf);
            Connect(parent, leaf);
            leaf.IsReachable = parent.IsReachable && !parent.IsDangerous;
            return leaf;
        }

        /// <summary>
        /// Marks the points that can be reached from from; a dangerous point is reached but the
        /// search does not go on past it.
        /// </summary>
        public void MarkAllReachablePointFrom(Point from)
        {
            points.ForEach(p => p.IsReachable = false);
            from.IsReachable = true;
            var open = new Queue<Point>();
            open.Enqueue(from);
            while (open.Count > 0)
            {
                Point point = open.Dequeue();
                if (point != from && point.IsDangerous) continue;
                foreach (Point next in point.neighbours.Where(n => !n.IsReachable))
                {
                    next.IsReachable = true;
                    open.Enqueue(next);
                }
            }
        }

        /// <summary>
        /// The first dangerous point on the shortest road from from to to (from itself only when
        /// isCheckStart), or null when the road is safe or there is none.
        /// </summary>
        public Point GetRoadDangerousPoint(Point from, Point to, bool isCheckStart)
        {
            List<Point> path = FindPath(from, to, false);
            if (path == null) return null;
            return path.Skip(isCheckStart ? 0 : 1).FirstOrDefault(p => p.IsDangerous);
        }

        /// <summary>
        /// The shortest road from from to to, both included, or null when there is none. With
        /// isAvoidDanger the road may end at a dangerous point but not pass one.
        /// </summary>
        internal List<Point> FindPath(Point from, Point to, bool isAvoidDanger)
        {
            var distance = new Dictionary<Point, float> { { from, 0f } };
            var previous = new Dictionary<Point, Point>();
            var open = new List<Point> { from };
            var done = new HashSet<Point>();
            while (open.Count > 0)
            {
                Point point = open.OrderBy(p => distance[p]).First();
                open.Remove(point);
                done.Add(point);
                if (point == to) break;
                if (isAvoidDanger && point != from && point.IsDangerous) continue;
                foreach (Point next in point.neighbours.Where(n => !done.Contains(n)))
                {
                    float d = distance[point] + (next.position - point.position).magnitude;
                    if (distance.TryGetValue(next, out float known) && known <= d) continue;
                    distance[next] = d;
                    previous[next] = point;
                    if (!open.Contains(next)) open.Add(next);
                }
            }
            if (!done.Contains(to)) return null;

            var path = new List<Point> { to };
            for (Point point = to; point != from; point = previous[point])
            {
                path.Insert(0, previous[point]);
            }
            return path;
        }
    }
}

using System.Collections.Generic;
using Interactable;
using UnityEngine;

namespace game
{
    /// <summary>
    /// A point of the road graph: its neighbours on the road and the objects standing at it.
    /// </summary>
    public class Point
    {
        public Vector3 position;
        public List<Point> neighbours = new List<Point>();
        public List<InteractableObject> objects = new List<InteractableObject>();

        public Point(Vector3 position)
        {
            this.position = position;
        }

        /// <summary>
        /// Set by CWaypoints.MarkAllReachablePointFrom: the units' home reaches the point without
        /// passing a danger.
        /// </summary>
        public bool IsReachable { get; internal set; }

        /// <summary>
        /// An object with DangerWeight above 0 stands here; the point can be reached but not passed.
        /// </summary>
        public bool IsDangerous => objects.Exists(o => o != null && o.DangerWeight > 0);
    }
}

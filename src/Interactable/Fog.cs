/*
 * Builds and later clears a field of fog objects around a placed object. Start turns each stored
 * local position into a spawned tree prefab and links it into the waypoint graph through two
 * leaves hanging off the object's first neighbouring path point. When the owning object's state
 * change leaves it with no current state, interaction is switched off and every spawned object
 * fades out and drifts away in random order. The bubble handler always reports zero remaining
 * uses. OnStartObject must have set self before Start runs, because Start reads self.PlacePos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;

namespace Interactable
{
    public class Fog : ObjectComponent
    {
        /// <summary>
        /// Found among the parents in OnStartObject, and shared with Forest through inheritance.
        /// </summary>
        protected InteractableObject self;

        [SerializeField, HideInInspector]
        protected int TreeCount = 1;
        protected List<InteractableObject> Trees = new List<InteractableObject>();
        [SerializeField, HideInInspector]
        System.Collections.Generic.List<Vector3> TreePositions;
        [SerializeField]
        private InteractableObject TreePrefab;

        public override void OnStartObject()
        {
            self = GetComponentInParent<InteractableObject>();
            self.OnBubbleInfoUpdate.AddListener(BubbleInfoAdd);
            self.OnStateChange.AddListener(OnObjectStagesComplete);
        }

        protected void Start()
        {
            // Half-unit step from the placement point toward its first neighbour; a neighbour 4
            // units to the right gives (0.5, 0, 0).
            Point pathPoint = self.PlacePos.neighbours[0];
            Vector3 pathPointDir = (pathPoint.position - self.PlacePos.position).normalized * 0.5f;

            var TreeHolder = new GameObject().transform;
            TreeHolder.name = "TreeHolder";
            TreeHolder.parent = transform;
            TreeHolder.localPosition = Vector3.zero;

            var holderCollider = gameObject.GetComponent<PolygonCollider2D>();

            foreach (var treePosition in TreePositions)
            {
                // Only the waypoint copy is flattened to z = 0; the prefab below is placed from
                // the unflattened offset.
                Vector3 pos = transform.TransformPoint(treePosition);
                pos.z = 0;

                // Chains path point, then a point shifted by pathPointDir, then the tree spot, so
                // walkers reach each tree through its own branch.
                Point first = CWaypoints.Instance.AddLeaf(pathPoint, pos + pathPointDir);
                CWaypoints.Instance.AddLeaf(first, pos);

                // TreeHolder sits at local zero under this transform, so the spawn point matches
                // the waypoint position apart from z.
                var tree = Instantiate(TreePrefab, TreeHolder.TransformPoint(treePosition), Quaternion.identity, TreeHolder);
                Trees.Add(tree);
                tree.OnLevelStart();
            }
        }

        protected virtual void BubbleInfoAdd(BubbleInfo Info)
        {
            Info.timesLeft = 0;
        }

        internal virtual void OnObjectStagesComplete(EventInfo Info)
        {
            // The handler runs on every state change; a non-null state means stages remain, so the
            // fog stays.
            if (self.CurrentState != null)
            {
                return;
            }

            // Blocks further clicks while the clear-out coroutines run.
            self.GetComponent<InteractionController>().IsInteractionDisabled = true;
            StartCoroutine(ClearAllFog());
        }

        private IEnumerator ClearAllFog()
        {
            // Sorting by fresh Guids shuffles the list, so the fog lifts in a random order each
            // time.
            foreach (InteractableObject fog in Trees.OrderBy(_ => Guid.NewGuid()))
            {
                StartCoroutine(ClearFog(fog));
                // Integer Random.Range excludes its upper bound, so each object waits 0 to 9
                // frames before the next one starts.
                for (int i = UnityEngine.Random.Range(0, 10); i>0; i--) yield return null;
            }
        }

        private IEnumerator ClearFog(InteractableObject fog)
        {
            Vector3 startPosition = fog.transform.position;
            // Moves each object one unit in a random direction as it fades.
            Vector3 endPosition = fog.transform.position + (Vector3)UnityEngine.Random.insideUnitCircle.normalized;

            SpriteRenderer spriteRenderer = fog.GetComponentInChildren<SpriteRenderer>();
            Color startColor = spriteRenderer.color;
            Color endColor = startColor;
            endColor.a = 0;
            // t drops by half of each frame's time, so the fade lasts about two seconds; lerping
            // from end to start with t runs from the start values at t = 1.
            for (float t = 1f; t > 0; t -= Time.deltaTime/2)
            {
                spriteRenderer.color = Color.Lerp(endColor, startColor, t);
                fog.transform.position = Vector3.Lerp(endPosition, startPosition, t);
                yield return null;
            }

            // The loop can stop just short of zero, so the final colour and position are set
            // exactly before the collider is turned off.
            spriteRenderer.color = endColor;
            fog.transform.position = endPosition;
            fog.GetComponent<Collider2D>().enabled = false;
        }
    }
}

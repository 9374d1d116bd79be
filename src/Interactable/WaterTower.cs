/*
 * Slows or restores the WaterNeed objects whose positions lie inside its "Area" child collider.
 * Start gathers them and empties the tower, and FillTower restores them only if the tower was
 * empty.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;

namespace Interactable
{
    public class WaterTower : ObjectComponent
    {
        [SerializeField]
        List<WaterNeed> dependentObjects = new List<WaterNeed>();

        [SerializeField]
        Sprite BlockSprite;

        bool isEmpty;

        public override void OnStartObject()
        {

        }

        void Start()
        {
            var area = transform.Find("Area").GetComponent<Collider2D>();
            // The area collider is enabled just for the overlap test and disabled again
            // afterwards.
            area.enabled = true;
            dependentObjects.AddRange(FindObjectsOfType<WaterNeed>().AsEnumerable().Where(o => area.OverlapPoint(o.transform.position)));
            area.enabled = false;

            // Every tower starts empty, so each dependent begins slowed.
            EmptyTower();
        }

        public void FillTower()
        {
            // The isEmpty guard stops repeated fills from stacking speed-ups.
            if (isEmpty)
                dependentObjects.ForEach(o => o.SpeedupObject());

            isEmpty = false;
        }

        public void EmptyTower()
        {
            isEmpty = true;
            // Repeated empties keep dependents at -1, because SlowdownObject clamps the count.
            dependentObjects.ForEach(o => o.SlowdownObject());
        }
    }
}

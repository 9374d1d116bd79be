/*
 * Switches between two rail parts each time the object's stages complete, leaving one FREE and the
 * other BLOCKed. AttachToRail must run before the first switch, because the handler uses both
 * parts.
 */
using System.Collections.Generic;
using UnityEngine;
using game;

namespace Interactable
{
    public class RailroadSwitch : ObjectComponent
    {
        protected InteractableObject self;
        private bool IsRightActive = true;
        protected List<RailPart> ConnectedRailParts = new List<RailPart>(3);
        private RailPart LeftRailPart;
        private RailPart RightRailPart;

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            self.OnObjectStagesComplete.AddListener(OnObjectStagesComplete);
        }

        public void AttachToRail(RailPart railPartFirst, RailPart railPartSecond)
        {
            // The first part is the left branch and starts blocked because IsRightActive starts
            // true. SubRailroad passes its own part first and the main line's part second, so the
            // main line starts open.
            LeftRailPart = railPartFirst;
            RightRailPart = railPartSecond;

            SetRailParts();
        }

        void SetRailParts()
        {
            SetActive(RightRailPart, IsRightActive);
            SetActive(LeftRailPart, !IsRightActive);
        }

        void SetActive(RailPart railPart, bool isActive)
        {
            railPart.State = isActive ? E_RAIL_OBJECT_STATE.FREE : E_RAIL_OBJECT_STATE.BLOCK;

            if (isActive)
            {
                railPart.SetOkState();
            }
            else
            {
                railPart.SetEmptyState();
            }
        }

        void OnObjectStagesComplete(EventInfo info)
        {
            IsRightActive = !IsRightActive;
            SetRailParts();
        }
    }
}

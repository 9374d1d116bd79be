/*
 * Links a level object to the rail parts it covers and keeps their state in step with its own. The
 * railroad attaches it to parts, and each part copies the state; setting State later rewrites
 * every attached part. Blocking and slowing objects also show their price resources on their
 * parts. Once all of the object's stages are done, it becomes FREE and its parts are shown empty.
 */
using game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    public class RailObject : ObjectComponent
    {
        protected InteractableObject self;
        [SerializeField]
        private E_RAIL_OBJECT_STATE state;
        public E_RAIL_OBJECT_STATE State
        {

            get
            {
                return state;
            }
            set
            {
                state = value;
                // Every attached part gets the new value, so a path reads this object's state
                // through its parts.
                foreach (RailPart rp in ConnectedRailParts)
                {
                    rp.State = value;
                }
            }
        }

        /// <summary>
        /// Number of path parts the railroad attaches this object to around its nearest part.
        /// </summary>
        public int ConnectedRailPartConut = 1;
        protected List<RailPart> ConnectedRailParts = new List<RailPart>(3);

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            self.OnObjectStagesComplete.AddListener(OnObjectStagesComplete);
            if (state == E_RAIL_OBJECT_STATE.SPEED_DOWN)
            {
                // Slowing objects hide their first image child.
                self.mainImage.transform.Find("img_0").gameObject.SetActive(false);
            }
        }

        internal virtual void TrainArrived(Train train)
        {

        }

        internal virtual void AttachToRail(RailPart railPart)
        {
            Debug.Log(railPart.name+"  "+name);
            ConnectedRailParts.Add(railPart);
            // The part takes on the state at attach time.
            railPart.State = this.State;

            if (state == E_RAIL_OBJECT_STATE.BLOCK || state == E_RAIL_OBJECT_STATE.SPEED_DOWN )
            {
                // The part's look is drawn from the price of the object's current state.
                railPart.SetState(self.CurrentState.Price.Resources);
                if (state == E_RAIL_OBJECT_STATE.SPEED_DOWN)
                {
                    self.mainImage.AddChild(railPart.GetComponentInChildren<HitImage>());
                }
            }

        }

        internal virtual void DetachToRail(RailPart railPart)
        {
            // The part's state is left as it was; the next attached object rewrites it.
            ConnectedRailParts.Remove(railPart);

            if (state == E_RAIL_OBJECT_STATE.SPEED_DOWN)
            {
                self.mainImage.RemoveChild(railPart.GetComponentInChildren<HitImage>());
            }
        }

        
        internal virtual void OnObjectStagesComplete(EventInfo info)
        {
            // Goes through the setter, so every attached part becomes FREE too.
            State = E_RAIL_OBJECT_STATE.FREE;

            foreach (RailPart rp in ConnectedRailParts)
            {
                rp.SetState(ResourceList.EmptyResourceList);
            }
        }
    }
}

/*
 * One segment of a railroad path that knows its entry and exit directions, its length and centre,
 * and which rail object sits on it. Awake finds the image children, works out the length and
 * centre and shows the empty look. SetState draws the part from a resource list, choosing bushes,
 * cones, rail and sleeper sprites and the build particle colour. AttachObject keeps the closer of
 * two competing rail objects, and MoveOn tells listeners that a train has moved onto the part.
 */
using game;
using UnityEngine;
using RailType = Interactable.RailroadBuilder.Direction;


namespace Interactable
{
    public class RailPart : MonoBehaviour
    {
        [SerializeField] RailType startDirection;
        [SerializeField] RailType endDirection;
        
        public RailroadBuilder.Direction GetDirection(int d)
        {
            // Zero or below selects the entry direction; anything higher selects the exit.
            if (d <= 0)
                return startDirection;
            else
                return endDirection;
        }
        float length = 0;
        GameObject Bushes;
        CImageHolder Rail;
        CImageHolder Sleepers;
        GameObject Caps;
        GameObject Cones;
        RailObject RailObject;
        private ParticleSystem BuildParticle;

        public Vector3 NextPosition
        {
            get {
                // Looks up the child named next on every call.
                return transform.Find("next").position;
            }
        }

        /// <summary>
        /// Written by attached rail objects and read by the railroad for stops, blocks and speed.
        /// </summary>
        public E_RAIL_OBJECT_STATE State;
        /// <summary>
        /// Copied from the image child's position in Awake. Distances to it are taken on X and Y
        /// only.
        /// </summary>
        public Vector3 Center;

        [SerializeField]
        ParticleSystem.MinMaxGradient ParticleWoodColor;
        [SerializeField]
        ParticleSystem.MinMaxGradient ParticleIronColor;
        [SerializeField]
        ParticleSystem.MinMaxGradient ParticleWoodIronColor;

        public void SetState(ResourceList res)
        {
            // A null list leaves the look unchanged.
            if(res == null) return;

            if (res == ResourceList.EmptyResourceList)
            {
                Bushes.SetActive(false);
                SetBaseState(EImageHolderStates.OK);
                Caps.SetActive(false);
            }

            // Cones show for any list but the empty one.
            Cones?.SetActive(!(res == ResourceList.EmptyResourceList));

            // Entries 1 to 3 of the base resource table decide the metal, wood and bush flags.
            bool metal = res.ContainsKey(ResourceList.BaseResources[1]);
            bool wood = res.ContainsKey(ResourceList.BaseResources[2]);
            bool bush = res.ContainsKey(ResourceList.BaseResources[3]);

            Bushes.SetActive(bush);
            // Blocked parts start from the EMPTY sprite and others from OK; metal and wood then
            // step the rail and sleeper sprites one on. Example: a blocked part whose price holds
            // metal shows rail sprite 3 advanced once.
            SetBaseState(this.State==E_RAIL_OBJECT_STATE.BLOCK ? EImageHolderStates.EMPTY : EImageHolderStates.OK);
            if (metal)
                Rail.NextSprite();
            if (wood)
                Sleepers.NextSprite();


            var main = BuildParticle.main;
            // Metal with wood picks the wood-iron colour, metal alone picks iron, and anything
            // else picks wood.
            main.startColor = (metal) ? ((wood) ? ParticleWoodIronColor : ParticleIronColor) : ParticleWoodColor;
        }

        public void SetOkState()
        {
            SetBaseState(EImageHolderStates.OK);
        }

        
        public void SetEmptyState()
        {
            SetBaseState(EImageHolderStates.EMPTY);
        }

        private void SetBaseState(EImageHolderStates baseState)
        {
            // The enum value is the sprite index, so OK shows sprite 0 and EMPTY shows sprite 3.
            Rail.SetSpriteBy((int)baseState);
            Sleepers.SetSpriteBy((int)baseState);
        }

        enum EImageHolderStates
        {
            OK = 0,
            DAMAGED = 1,
            UNASSEMBLED = 2,
            EMPTY = 3
        }

        public RailObject GetRailObject()
        {
            return RailObject;
        }

        private void OnDrawGizmos()
        {
            DrawDirectionLineGizmos();
        }

        private void DrawDirectionLineGizmos()
        {
            Gizmos.color = Color.green;
            Vector3 p1 = transform.position;
            Vector3 p2 = NextPosition;
            Gizmos.DrawLine(p1, p2);
        }

        internal void AttachObject(RailObject _railObject)
        {
            // With an object already here, the newcomer wins only if it is not farther from the
            // centre. A losing newcomer is ignored, and a winning one makes the old object detach
            // first. Example: old at 0.5 units, new at 0.3, so the new one replaces it.
            if(RailObject!=null)
            {
                if (DistanceIsBiger(_railObject, RailObject))
                    return;
                RailObject.DetachToRail(this);
            }
            RailObject = _railObject;
            RailObject.AttachToRail(this);
        }

        private bool DistanceIsBiger(RailObject a, RailObject b)
        {
            // Only X and Y count.
            float aSqrDist = ((Vector2)(a.transform.position - Center)).sqrMagnitude;
            float bSqrDist = ((Vector2)(b.transform.position - Center)).sqrMagnitude;

            return aSqrDist > bSqrDist;
        }

        public void SetState(bool isGold)
        {
            // Shows or hides the whole part.
            gameObject.SetActive(isGold);
        }

        internal float GetLength()
        {
            return length;
        }

        private void Awake()
        {
            // Curved parts, whose directions differ, get a fixed length.
            if (startDirection != endDirection)
            {
                length = 1.2990487f;
            }
            else
            {
                var delta = NextPosition - transform.position;
                // The vertical offset is tilted onto z by CommonIncludes.PlaneAngle before
                // measuring. For example, delta (1, 0.5) with a value of 2 gives sqrt(1 + 0.25 +
                // 1) = 1.5.
                delta.z = delta.y * CommonIncludes.PlaneAngle;
                length = delta.magnitude;
            }
            Transform t = transform.Find("image");
            Bushes = t.Find("Bushes").gameObject;
            Rail = t.Find("Rail").GetComponent<CImageHolder>();
            Sleepers = t.Find("Sleepers").GetComponent<CImageHolder>();
            Caps = t.Find("Caps").gameObject;
            // Cones are optional; the other children must exist.
            Cones = TryGetObject(t, "Cones");
            BuildParticle = t.Find("rail_particles").Find("wreckage_particle").GetComponent<ParticleSystem>();
            // The empty list hides bushes and caps and shows OK sprites before any price is
            // applied.
            SetState(ResourceList.EmptyResourceList);
            Center.x = t.position.x;
            Center.y = t.position.y;
            Center.z = t.position.z;
            Cones?.SetActive(false);
        }

        private GameObject TryGetObject(Transform holder, string name)
        {
            Transform result = holder.Find(name);
            if(!result)
                return null;
            return result.gameObject;
        }

        /// <summary>
        /// Two parts are equal when both directions match and their centres lie within 0.1 units
        /// (squared 0.01), so two separate parts placed alike compare equal.
        /// </summary>
        public static bool operator ==(RailPart a, RailPart b)
        {
            if(a.endDirection == b.endDirection && a.startDirection == b.startDirection)
                return (a.Center - b.Center).sqrMagnitude < 0.01f;
            return false;
        }

        public static bool operator !=(RailPart a, RailPart b)
        {
            return !(a == b);
        }

        public UnityEventTrain TrainMoveOn = new UnityEventTrain();

        public void MoveOn(Train train)
        {
            // Rail stop objects listen here to restart their reload count.
            TrainMoveOn.Invoke(train);
        }
    }
}

/*
 * Moves a chain of wagons along a railroad, each linked to the wagon behind it through
 * PreviousWagon. Movement is a hand-stepped iterator. WagonStartMove creates it along the chain,
 * and each WagonUpdate call sets speed and deltaTime and advances the wagons by one step, so
 * wagons move only when a caller such as Train calls it. Straight parts use linear interpolation,
 * while curved parts sample a rotation clip on a helper object for both offset and facing. Depth
 * is derived from height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using game;

namespace Interactable
{
    public class Wagon : MonoBehaviour
    {
        [SerializeField]
        private Wagon PreviousWagon;
        [SerializeField] private float Lengh = 1f;
        private float speed;
        private float deltaTime;

        protected int currentIndex;

        [SerializeField]
        private AnimationClip UpRightRotation;
        [SerializeField]
        private AnimationClip UpToRightUpRotation;
        [SerializeField]
        private AnimationClip UpRightToRightRotation;

        [SerializeField]
        private float DstFromStart = 0;

        GameObject clipSampler;
        struct LerpConfig
        {
            public float x;
            public float y;
            public float t;
            public AnimationClip clip;
        }

        protected IEnumerator SelfMove;

        void Awake()
        {
            if (GetComponent<WagonAnimator>() == null)
            {
                gameObject.AddComponent<WagonAnimator>();
            }
        }

        protected new void Start()
        {
            if (PreviousWagon)
            {
                GetComponent<WagonAnimator>().SetNextWagon(PreviousWagon.GetComponent<WagonAnimator>());
            }

            
            clipSampler = new GameObject("trainGo");
            // Length is converted to world units, so spacing follows the wagon's scale.
            Lengh *= transform.lossyScale.x;
        }
        protected void TeleportTo(int roadIndex)
        {
            currentIndex = roadIndex;
            PreviousWagon?.TeleportTo(roadIndex);
        }

        protected void WagonStartMove(int inc, BaseRailroad railroad, int startRailroad)
        {
            // A new iterator and a zeroed travel distance are made only for an explicit start part
            // or the first move. Otherwise the existing iterator keeps the direction and railroad
            // it was created with.
            if (startRailroad >= 0 || SelfMove == null)
            {
                DstFromStart = 0;
                SelfMove = Move(inc, railroad, startRailroad);
            }

            PreviousWagon?.WagonStartMove(inc, railroad, startRailroad);
        }

        protected bool WagonUpdate(float speed, float deltaTime)
        {
            this.speed = speed;
            this.deltaTime = deltaTime;

            SelfMove.MoveNext();

            // A trailing wagon is stepped only once this one has travelled more than half their
            // combined length, for example 1 unit for two 1-unit wagons, so wagons leaving one
            // point spread out. A true result means the whole chain behind has started.
            return PreviousWagon == null || (DstFromStart > (Lengh + PreviousWagon.Lengh)/2 && PreviousWagon.WagonUpdate(speed, deltaTime));
        }

        IEnumerator Move(int inc, BaseRailroad railroad, int startRailroad)
        {
            if (inc == 0)
                yield break;

            if (startRailroad >= 0)
            {
                transform.position = railroad.GetPart(startRailroad).transform.position;
                currentIndex = startRailroad;
            }

            Vector3 startPosition = transform.position;
            // Part i spans from its own position to its NextPosition, so moving backwards runs
            // over the part behind the current index.
            RailPart curentPart = railroad.GetPart(currentIndex + (inc < 0 ? -1 : 0));
            RailPart nextPart = railroad.GetPart(currentIndex + inc);

            Vector3 endPosition = nextPart.transform.position;
            endPosition.z = nextPart.Center.z;

            var distance = curentPart.GetLength();
            float travel = 0f;
            var config = GetLerpConfig(curentPart, endPosition - startPosition, inc);

            while (true)
            {
                transform.position = GetLerp(config, startPosition, endPosition, travel / distance);

                transform.GetChild(0).localRotation = GetRotation(config, curentPart.GetDirection(inc), inc);

                travel += deltaTime * speed;
                DstFromStart += deltaTime * speed;

                if (travel >= distance)
                {
                    // The overshoot is carried into the next part so no distance is lost at part
                    // boundaries.
                    travel -= distance;

                    currentIndex += inc;
                    OnNewRoadPart(railroad);

                    startPosition = endPosition;

                    curentPart = railroad.GetPart(currentIndex + (inc < 0 ? -1 : 0));
                    nextPart = railroad.GetPart(currentIndex + inc);

                    endPosition = inc < 0 ? curentPart.transform.position : curentPart.NextPosition;
                    endPosition.z = nextPart.Center.z;
                    distance = curentPart.GetLength();

                    config = GetLerpConfig(curentPart, endPosition - startPosition, inc);
                }

                yield return null;
            }
        }

        protected virtual void OnNewRoadPart(BaseRailroad railroad)
        {
          
        }

        Vector3 GetLerp(LerpConfig config, Vector3 startPosition, Vector3 endPosition, float v)
        {
            Vector3 res;

            if (config.clip == null)
            {
                res = Vector3.Lerp(startPosition, endPosition, v);
                // z is height times PlaneAngle plus the target part's depth, so depth follows
                // height.
                res.z = res.y * CommonIncludes.PlaneAngle + endPosition.z;

                return res;
            }

            // A reversed curve is played backwards and anchored at the end point instead of the
            // start.
            if (config.t < 0)
                v = 1 - v;

            // v is used as the clip time in seconds. The sampled local position is scaled to this
            // wagon's world size and mirrored by the config signs.
            config.clip.SampleAnimation(clipSampler, v);
            res = clipSampler.transform.localPosition * transform.lossyScale.x;
            res.Scale(new Vector3(config.x, config.y, 0));

            if (config.t < 0f)
            {
                res += endPosition;
            }
            else
            {
                res += startPosition;
            }

            res.z = res.y * CommonIncludes.PlaneAngle + endPosition.z;

            return res;
        }



        LerpConfig GetLerpConfig(RailPart part, Vector3 delta, int inc)
        {
            var config = new LerpConfig();

            // Both ends of the part point the same way, so it is straight and gets no clip.
            if (part.GetDirection(1) == part.GetDirection(-1))
            {
                return config;
            }

            // A mostly vertical move uses the up to right-up clip, and a mostly horizontal move
            // uses the up-right to right clip.
            if (Mathf.Abs(delta.x) < Mathf.Abs(delta.y))
            {
                config.clip = UpToRightUpRotation;
            }
            else
            {
                config.clip = UpRightToRightRotation;
            }

            if (RailroadBuilder.IsVertical(part.GetDirection(inc)) || RailroadBuilder.IsHorizontal(part.GetDirection(-inc)))
            {
                config.t = -1;
            }
            else
            {
                config.t = 1;
            }

            // For example, delta (+1, -2) with t 1 gives x 1 and y -1, which mirrors the clip
            // downward.
            config.x = Mathf.Sign(delta.x) * config.t;
            config.y = Mathf.Sign(delta.y) * config.t;

            return config;
        }

        Quaternion GetRotation(LerpConfig config, RailroadBuilder.Direction nextDirection, int inc)
        {
            // Straight parts face the exit direction's angle, offset by 90 degrees against the
            // travel sign.
            if (config.clip == null)
                return Quaternion.Euler(0, RailroadBuilder.GetAngle(nextDirection) - 90 * inc, 0);

            // This reads the rotation the clip left on the sampler, so it must follow GetLerp in
            // the same step, as it does in Move.
            var angle = clipSampler.transform.localRotation.eulerAngles.y;

            if (config.y < 0)
                angle = 180 - angle;


            if (config.x < 0)
                angle = -angle;

            if (config.t < 0)
                angle = 180 + angle;

            return Quaternion.Euler(0, angle, 0);
        }
        
    }
}

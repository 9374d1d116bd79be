/*
 * Runs a locomotive that leads its wagon chain along the parent railroad, stopping at stations and
 * then returning for loading. LiveCycle loops forever. It waits for a reachable station, blocks
 * part 0, and drives from station to station, holding at each until LeaveStation is called. It
 * then runs back to the start or on to the end of the path, unloads, pads the stop to stopTime and
 * teleports to part 0. MoveToStation does the driving: it eases speed toward a target for each
 * point and brakes one part before the stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using game;
using System;

namespace Interactable
{
    public class Train : Wagon
    {
        [SerializeField]
        private float stationStopTime = 1f;
        [SerializeField]
        private float stopTime = 10f;
        [SerializeField]
        public float maxSpeed = 6;
        [SerializeField] private float maxAccelerationUp = 1;
        [SerializeField] private float maxAccelerationDown = 3;
        float trainSpeed;

        Animator[] animators;

        static readonly int floatSpeed = Animator.StringToHash("speed");
        static readonly int stateStart = Animator.StringToHash("start");

        bool isStationStopFlag = false;

        [SerializeField]
        AudioClip  StopAC;
        [SerializeField]
        AudioClip  StartAC;
        [SerializeField]
        AudioClip  LoopAC;

        AudioSource AudioSource;
        AudioSource AudioSourceLoop;
 

        WagonAnimator MainWagonAnimator;

        protected new void Start()
        {
            AudioSource = gameObject.AddComponent<AudioSource>();
        
            animators = GetComponentsInChildren<Animator>();

           

            var railroad = GetComponentInParent<BaseRailroad>();
            // A clear path sends the train to the far end after its last station instead of back
            // to part 0.
            var isTeleportToStart = railroad.IsAllPathClear();
            var isTwoTrain = FindObjectOfType<RailroadSwitch>() != null;

            MainWagonAnimator = GetComponentInChildren<WagonAnimator>();
            MainWagonAnimator.SetType(railroad.GetResourseTypes());

            StartCoroutine(LiveCycle(railroad, isTeleportToStart, isTwoTrain));

            base.Start();
        }

        IEnumerator LiveCycle(BaseRailroad railroad, bool isTeleportToStart, bool isTwoTrain)
        {
            yield return null;

            // With a switch in the scene the station search starts at index 0, otherwise at 1.
            var StartIndex = isTwoTrain ? 0 : 1;

            while (railroad.GetNextAchievableStation(StartIndex) < 0) yield return null;

            transform.position = railroad.GetPart(0).transform.position;

            game.SoundManager.StartSound(this, AudioSource, LoopAC, 6f);

            while (true)
            {
                var stationIndex = railroad.GetNextAchievableStation(StartIndex);

                railroad.GetPart(0).State = E_RAIL_OBJECT_STATE.BLOCK;

                while (stationIndex > 0)
                {
                    // The wagons are re-spaced from the current part only when the train sits at
                    // part 0 or before it.
                    yield return MoveToStation(stationIndex, railroad, currentIndex <= 0);
                    isStationStopFlag = true;
                    railroad.TrainAchievStation(stationIndex, this);
                    game.SoundManager.StartSound(this, AudioSource, StopAC);
                    // The train waits here until LeaveStation clears the flag, then for
                    // stationStopTime more.
                    while (isStationStopFlag)
                        yield return null;

                    yield return new WaitForSeconds(stationStopTime);

                    game.SoundManager.StartSound(this, AudioSource, StartAC);

                    stationIndex = railroad.GetNextAchievableStation(currentIndex);
                }


                var freeTime = Time.time;
                yield return MoveToStation(isTeleportToStart ? railroad.GetPathEndIndex() : 0, railroad, !isTeleportToStart);

                var travelTime = Time.time - freeTime;


                MainWagonAnimator.LoadUnLoad();
                // Pads the stop so travel plus wait is at least stopTime. With 4 seconds of travel
                // and stopTime 10, it waits 6 more.
                if (travelTime < stopTime)
                    yield return new WaitForSeconds(stopTime - travelTime);

                TeleportTo(0);

                while (railroad.GetNextAchievableStation(StartIndex) < 0)
                {
                    yield return null;
                }

                game.SoundManager.StartSound(this, AudioSource, LoopAC, 6f);
            }
        }

        internal void LoadUnLoad()
        {
            MainWagonAnimator.LoadUnLoad();
        }

        public void LeaveStation()
        {
            isStationStopFlag = false;
        }

        public virtual void MoveToEdge()
        {
            StopAllCoroutines();
            var railroad = GetComponentInParent<BaseRailroad>();
            // Trains before part 5 back out to part 0; all others run to the path end.
            var destIndex = currentIndex < 5 ? 0 : railroad.GetPathEndIndex();
            StartCoroutine(MoveToStation(destIndex, railroad, true));
        }

        protected IEnumerator MoveToStation(int stopIndex, BaseRailroad railroad, bool isReset = false)
        {
            int inc = Math.Sign(stopIndex - currentIndex);

            // The train is already at the stop, so nothing moves and no animation starts.
            if (inc == 0)
                yield break;

            trainSpeed = 0;

            foreach (var item in animators)
            {
                item.Play(stateStart);
            }

            var dstSpeed = maxSpeed;

            transform.GetChild(0).gameObject.SetActive(false);

            // On reset the chain restarts at the current part and is stepped in 0.1-unit moves
            // within this frame until every wagon has started, which spaces them out. Otherwise
            // the existing movement continues.
            if (isReset)
            {
                WagonStartMove(inc, railroad, currentIndex);
                while (!WagonUpdate(0.1f, 0.1f)) ;
            }
            else
                WagonStartMove(inc, railroad, -1);

            

            transform.GetChild(0).gameObject.SetActive(true);

            while (true)
            {
                var delta = dstSpeed - trainSpeed;

                // Speed eases toward dstSpeed and snaps to it once within one frame's acceleration
                // step. With maxAccelerationUp 1 at 50 frames a second it gains 0.02 per frame.
                // Braking uses maxAccelerationDown.
                if (Mathf.Abs(delta) < maxAccelerationUp * Time.deltaTime)
                {
                    trainSpeed = dstSpeed;
                }
                else if (delta > 0)
                {
                    trainSpeed += maxAccelerationUp * Time.deltaTime;
                }
                else
                {
                    trainSpeed -= maxAccelerationDown * Time.deltaTime;
                }

                foreach (var item in animators)
                {
                    item.SetFloat(floatSpeed, trainSpeed);
                }

                WagonUpdate(trainSpeed, Time.deltaTime);

                // This holds once the train is one part short of the stop in its direction of
                // travel. Heading up to stop 10 it holds from part 9, and heading down to stop 0
                // it holds from part 1. The target then drops to 0, and the routine ends when
                // speed reaches 0.
                if ((currentIndex - stopIndex + inc) * inc >= 0)
                {
                    if (trainSpeed == 0f)
                    {
                        yield break;
                    }

                    if (dstSpeed != 0)
                    {
                        dstSpeed = 0;
                    }
                }
                else
                {
                    // Until then, cruise speed follows the railroad's speed factor at the next
                    // point.
                    dstSpeed = maxSpeed * railroad.GetSpeedByPoint(currentIndex + inc);
                }

                yield return null;
            }
        }
        protected override void OnNewRoadPart(BaseRailroad railroad)
        {
            // Each new part the locomotive enters is told that this train moved onto it.
            railroad.GetPart(currentIndex).MoveOn(this);
        }
    }
}

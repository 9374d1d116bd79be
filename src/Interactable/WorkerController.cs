/*
 * Runs the worker-driven work phase of an interactable object's current state. On a click,
 * CheckWorkerInteraction checks whether workers can come, and AddWorkerTarget then shows the check
 * marker and asks the unit controller for one worker per required slot. Each arriving worker calls
 * StartWorking and fills the first empty slot of its type. Once every slot is filled,
 * WorkInProgress raises progress from 0 to 1 over WorkTime, sped up by the workers' average
 * effect, and then releases them. States whose first slot is E_TIME start work on their own when
 * the state changes. IsWorkInProgress comes only from the Work coroutine handle, and IsWorkTarget
 * is the marker's active flag.
 */
using DG.Tweening;
using game;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    public class WorkerController : MonoBehaviour, game.IWorkerTarget
    {
        protected InteractableObject self;
        private Coroutine Work;
        [SerializeField] private Vector3 _checkMarkerOffset = Vector3.zero;
        protected GameObject CheckMarker;
        protected int ArrivedWorkersCount = 0;
        protected int workersOffsetIndex = 0;

        public game.Point PlacePos => self.PlacePos;
        public bool IsWorkInProgress => !(Work == null);
        public bool IsWorkTarget { get => CheckMarker.activeSelf; protected set => CheckMarker.SetActive(value); }

        internal virtual void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            // A reset stops any running work and releases the workers.
            self.OnResetObject.AddListener((EventInfo i) => StopWorkCoroutine());
            self.OnResetObject.AddListener((EventInfo i) => ResetArrivedWorkers());
            self.OnBubbleInfoUpdate.AddListener(AddBubbleInfo);
            CheckMarker = Instantiate(game.CLevelController.Instance.defaultCheckMark, self.transform);
            // The marker sits five units toward the camera in front of the main image, plus the
            // serialized offset.
            CheckMarker.transform.position = self.mainImage.transform.position + Vector3.back * 5 + _checkMarkerOffset;
            // If the object is mirrored, its world x scale is negative, so the marker's local x is
            // flipped to keep it readable.
            CheckMarker.transform.localScale = Vector3.Scale(CheckMarker.transform.localScale, new Vector3(Mathf.Sign(CheckMarker.transform.lossyScale.x), 1f, 1f));
            CheckMarker.SetActive(false);
            self.OnStateChange.AddListener(OnStateChange);
        }

        internal virtual void AddBubbleInfo(BubbleInfo info) {
            if (self.CurrentState == null) return;
            ResourceList needWorkers = new ResourceList();
            ResourceList needWorkersDeficit = new ResourceList();

            // Three slots of one type with one hero present give 1 in needWorkers and 2 in
            // needWorkersDeficit.
            foreach (var group in self.CurrentState.RequiredWorkers.GroupBy(w => w.workerType, 
                (workerType, workers) => new { type = workerType, count = workers.Count() })) {
                int HeroesPresent = CUnitController.Instance.HeroesCounts(group.type);
                Sprite sprite = CLevelController.Instance.Bubble.PeopleTypeToSprite[(int)group.type];
                if (group.count > HeroesPresent) {
                    needWorkersDeficit.Add(sprite, group.count - HeroesPresent);
                }
                needWorkers.Add(sprite, Math.Min(group.count, HeroesPresent));
            }
            info.needWorkers = needWorkers;
            info.needWorkersDeficit = needWorkersDeficit;
        }

        internal int arrivedWorkersCount => ArrivedWorkersCount;

        internal virtual void CheckWorkerInteraction(EventInfo info)
        {
            // Skips if an earlier check already failed; otherwise it fails when already targeted,
            // already working, or when the workers cannot come.
            if (!info.isAllTrue) return;
            var workersCanCame = !IsWorkTarget && !IsWorkInProgress;
            workersCanCame &= IsAllWorkerCanCame(true);
            info.isAllTrue &= workersCanCame;
            if (!workersCanCame) OnObjectUnreachable();

        }

        public void ForceSetTarget()
        {
            IsWorkTarget = true;
            // A state with no slots starts work right away.
            if (self.CurrentState.RequiredWorkers.Count <= 0)
            {
                StartWorkInProgress();
            }
            foreach (var worker in self.CurrentState.RequiredWorkers)
            {
                game.CUnitController.Instance.AddWorkerTarget(this, worker.workerType, false, E_PEOPLE_TYPE.E_TIME);
            }
        }

        internal virtual void AddWorkerTarget(EventInfo info)
        {
            if (!info.isAllTrue)
            {
                return;
            }
            game.CLevelController.Instance.Bubble.ClickSound();
            ForceSetTarget();
        }

        internal bool IsAllWorkerCanCame(bool isAlarm)
        {
            List<RequiredWorker> requiredWorkers = self.CurrentState.RequiredWorkers;
            List<E_PEOPLE_TYPE> needWokrs = new List<E_PEOPLE_TYPE>(requiredWorkers.Count);
            foreach (var worker in requiredWorkers)
            {
                needWokrs.Add(worker.workerType);
            }
            var canCome = game.CUnitController.Instance.HeroesCanCame(needWokrs, self.PlacePos, isAlarm);
            if (!canCome) game.CLevelController.Instance.Bubble.BadClickSound();
            return canCome;
        }

        protected void OnObjectUnreachable()
        {
            CLevelController.Instance.Bubble.BadClickSound();
        }
        public void StartWork()
        {
            StartWorkInProgress();
        }

        public virtual void StartWorking(game.IUniversalWorker worker)
        {
            List<RequiredWorker> requiredWorkers = self.CurrentState.RequiredWorkers;
            // A worker fills the first empty slot of a matching type; if none is left it is
            // ignored and not counted.
            int index = requiredWorkers.FindIndex(w => w.Worker == null && CommonIncludes.IsPeopleTypesEqual(w.workerType, worker.worker_type));
            if (index < 0) return;
            var requiredWorker = requiredWorkers[index];
            requiredWorker.Worker = worker;
            // The slot is stored back into the list so the change also holds for value-type slots.
            requiredWorkers[index] = requiredWorker;
            ArrivedWorkersCount++;
            // With two slots, the second arrival starts the animations and the work.
            if (ArrivedWorkersCount >= requiredWorkers.Count)
            {
                requiredWorkers.ForEach(w => w.Worker.SetWorkAnimation(w.Animation, self.CurrentState.WorkTime));
                StartWorkInProgress();
            }
        }
        public virtual void CancelInteraction()
        {
            // Cancelling works only while waiting for workers, not once work has started or when
            // the object is not a target.
            if (!IsWorkTarget || IsWorkInProgress) return;
            self.stateController.CancelInteraction();
            game.CUnitController.Instance.RemoveWorkerTarget(this);
            ResetArrivedWorkers();
        }

        protected virtual IEnumerator WorkInProgress()
        {
            // The marker is hidden as soon as work begins.
            IsWorkTarget = false;
            self.CurrentState.interaction.StartWorkingInteraction.Invoke();
            var workerEffect = GetWorkersEffect();

            float t = 0f;
            while (t < 1f)
            {
                self.OnStateProgress.Invoke(new EventInfo { progress = t });
                yield return null;
                // Progress is reported before each step, so the first event is 0. With WorkTime 4
                // and an average effect of 2, t rises by about half a unit per second, so the work
                // takes about 2 seconds.
                t += Time.deltaTime * workerEffect / self.CurrentState.WorkTime;
            }
            // Workers are released before the final progress event of 1.
            ResetArrivedWorkers();
            var work = Work;
            self.OnStateProgress.Invoke(new EventInfo { progress = 1 });
            // Cleared last so IsWorkInProgress stays true through the final progress event; a job
            // that a listener started meanwhile keeps its own handle.
            if (Work == work)
                Work = null;
        }

        private float GetWorkersEffect()
        {
            var noTimeWorkers = self.CurrentState.RequiredWorkers.Where(w => w.Worker != null);
            // With no filled slots, as in time-only states, the speed factor is 1.
            if (noTimeWorkers.Count() <= 0) return 1f;
            return noTimeWorkers.Average(w => w.Worker.GetEffect());
        }

        private void OnStateChange(EventInfo i)
        {
            TryStartTimeWork();
        }

        protected void TryStartTimeWork()
        {
            if (self.CurrentState != null)
            {
                // Only the first slot's type decides whether work starts by itself.
                if (self.CurrentState.RequiredWorkers.Count > 0 && 
                    self.CurrentState.RequiredWorkers[0].workerType == E_PEOPLE_TYPE.E_TIME)
                {
                    StartWorkInProgress();
                }
            }
            else 
            {
                // With no current state, any running work is stopped.
                StopWorkCoroutine();
            }
        }

        protected void StopWorkCoroutine()
        {
            if (IsWorkInProgress)
            {
                StopCoroutine(Work);
                Work = null;
            }
        }

        protected void StartWorkInProgress()
        {
            // Any running work is stopped first, so only one job exists at a time.
            StopWorkCoroutine();
            Work = StartCoroutine(WorkInProgress());
        }

        /// <summary>
        /// Arrived workers may fill any slots, by type; each is told to stop with its slot index.
        /// </summary>
        protected virtual void ResetArrivedWorkers()
        {
            // The marker is hidden even when there is no current state.
            IsWorkTarget = false;
            if (self.CurrentState == null) return;
            List<RequiredWorker> requiredWorkers = self.CurrentState.RequiredWorkers;
            for (int i = 0; i < requiredWorkers.Count; i++)
            {
                var requiredWorker = requiredWorkers[i];
                if (requiredWorker.Worker == null) continue;
                requiredWorker.Worker.StopWorking(this, i);
                requiredWorker.Worker = null;
                requiredWorkers[i] = requiredWorker;
            }
            ArrivedWorkersCount = 0;
            // The offset sequence restarts for the next group of workers.
            workersOffsetIndex = 0;
        }

        public virtual UnityEngine.Vector3 GetWorkersOffset()
        {
            var isNeedOfset = self.stateController.CurrentState.RequiredWorkers.Count % 2 == 0;
            workersOffsetIndex++;
            // Integer division makes successive calls give offsets 0, -0.5, 0.5, -1, 1. Because
            // Vector3.left is negative x, these become x = 0, 0.5, -0.5, 1, -1.
            var offset = workersOffsetIndex / 2 * 1 * (workersOffsetIndex % 2 - 0.5f);
            // With an even slot count every offset shifts by 0.25, so the first call gives x =
            // -0.25.
            if (isNeedOfset) offset += 0.25f;
            return Vector3.left * offset;
        }
    }
}

/*
 * Runs a building job staffed by up to MaxWorkerCount workers, with one slot per worker icon drawn
 * above the building. A slot is first called, when CheckWorkerInteraction and then AddWorkerTarget
 * raise CallWorkerCount, and later filled when a worker arrives and StartWorking raises
 * ArrivedWorkersCount. WorkInProgress advances progress only while at least one worker is present.
 * Clicking a slot either calls another worker or sends back the latest one, and CancelInteraction
 * releases workers in reverse arrival order. CountLimit sets how many cycles run before the
 * building drops its worker target and deactivates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using game;

namespace Interactable
{
    public class BuildingWorkerController : WorkerController
    {
        [SerializeField]
        int MaxWorkerCount = 1;
        [SerializeField]
        UnityEngine.Events.UnityEvent OnWorkEnd = new UnityEngine.Events.UnityEvent();
        /// <summary>
        /// Cycles left. The default -1 only becomes more negative on each finish, so it never
        /// reaches zero and the job repeats without limit.
        /// </summary>
        [SerializeField]
        int CountLimit = -1;

        List<SpriteRenderer> WorkersIcons = new List<SpriteRenderer>();

        public Animator animator
        {
            get; set;
        }

        /// <summary>
        /// Highest arrival count seen so far; StartWorkingWithMaxArrivedWorkerCount restores it.
        /// </summary>
        int maxArrivedWorkersCount;
        int CallWorkerCount;

        new Collider2D Collider2D;

        internal override void OnStartObject()
        {
            base.OnStartObject();

            WorkersIcons.Add(self.mainImage.transform.Find("WorkerIcon").GetComponent<SpriteRenderer>());
            // The inspector value is the target. The count restarts at 1 and each Upgrade adds one
            // cloned icon, so a target of 3 calls Upgrade twice.
            var MaxCount = MaxWorkerCount;
            MaxWorkerCount = 1;

            while (MaxCount > MaxWorkerCount)
            {
                Upgrade();
            }

            Update();

            Collider2D = GetComponent<Collider2D>();
        }

        protected override void ResetArrivedWorkers()
        {

            for (int i = 0; i < arrivedWorkersCount; )
            {
                CancelInteraction();
            }
        }
       
        internal override void AddBubbleInfo(BubbleInfo info)
        {
            base.AddBubbleInfo(info);
            // The bubble reports the full slot count as the number of workers needed for its first
            // resource.
            info.needWorkers[info.needWorkers.GetFirstResource()] = MaxWorkerCount;
        }

        public void Upgrade()
        {
            var workerIcon = Instantiate(WorkersIcons[0], WorkersIcons[0].transform.parent);
            // Icons sit 0.5 units apart, the same width Click uses to map the pointer to a slot.
            // Each copy also steps 0.01 times the icon count further toward negative z than the
            // previous icon.
            var offsetX = 0.5f;
            var offsetZ = -0.01f * WorkersIcons.Count;

            workerIcon.transform.localPosition = WorkersIcons[WorkersIcons.Count - 1].transform.localPosition + new Vector3(offsetX, 0, offsetZ);

            WorkersIcons.Add(workerIcon);
            MaxWorkerCount++;

            Update();
        }

        internal override void CheckWorkerInteraction(EventInfo info)
        {
            // This only narrows the shared result, so once an earlier check has failed nothing
            // more is asked.
            if (!info.isAllTrue)
                return;

            var canCome = IsNextWorkerCanCame(true);

            info.isAllTrue &= canCome;

            if(!canCome)
                OnObjectUnreachable();
        }

        internal override void AddWorkerTarget(EventInfo info)
        {
            if (!info.isAllTrue)
                return;

            // Records which slot this call fills before CallWorkerCount advances. Only
            // CheckWorkerInteraction checks the slot limit, so it has to pass first, and
            // RequiredWorkers needs an entry for every slot.
            workersOffsetIndex = CallWorkerCount;
            CUnitController.Instance.AddWorkerTarget(this, self.CurrentState.RequiredWorkers[CallWorkerCount].workerType, true, E_PEOPLE_TYPE.E_TIME);
            CallWorkerCount++;
        }

        internal bool IsNextWorkerCanCame(bool isAlarm)
        {
            // Every slot has already been called, so no further worker can come.
            if (MaxWorkerCount <= CallWorkerCount)
                return false;

            var worker = self.CurrentState.RequiredWorkers[CallWorkerCount];
            var canCome = CUnitController.Instance.HeroCanCame(worker.workerType, self.PlacePos, isAlarm);

            if (!canCome)
            {
               CLevelController.Instance.Bubble.BadClickSound();
            }

            return canCome;
        }

        public void StartWorking()
        {
            Debug.Log("!!!");
            ArrivedWorkersCount++;

            if (ArrivedWorkersCount > maxArrivedWorkersCount)
            {
                maxArrivedWorkersCount = arrivedWorkersCount;
            }

            if (animator != null)
            {
                animator.SetFloat("Speed", 1f);
            }

            if (!IsWorkInProgress)
            {
                StartWork();
            }
        }

        public void StartWorkingWithMaxArrivedWorkerCount()
        {
            StartWorking();
            // StartWorking has just added one arrival; the count is then raised to the largest
            // number seen.
            ArrivedWorkersCount = maxArrivedWorkersCount;
        }

        public override void StartWorking(IUniversalWorker worker)
        {
            var list = self.CurrentState.RequiredWorkers;

            // Takes the first unfilled slot whose worker type matches. A worker with no free
            // matching slot is ignored.
            int index = list.FindIndex(w => w.Worker == null && CommonIncludes.IsPeopleTypesEqual(w.workerType, worker.worker_type));
            if (index < 0)
                return;

            var requiredWorker = list[index];
            requiredWorker.Worker = worker;
            // The entry is written back so the change holds in the list even if entries are value
            // types.
            list[index] = requiredWorker;

            worker.SetWorkAnimation(requiredWorker.Animation, self.CurrentState.WorkTime);

            StartWorking();
        }

        public override void CancelInteraction()
        {
            var list = self.CurrentState.RequiredWorkers;

            // No worker has arrived, so there is nothing to release.
            if (ArrivedWorkersCount <= 0)
                return;

            ArrivedWorkersCount--;

            if (animator != null)
            {
                animator.SetFloat("Speed", 0f);
            }

            CallWorkerCount--;

            // After the decrement the count equals the index of the latest arrival, so the last
            // worker in is the first out. With 3 arrived, slot 2 is released.
            var worker = list[ArrivedWorkersCount];
            if (worker.Worker == null)
                return;

            worker.Worker.StopWorking(this, ArrivedWorkersCount);
            worker.Worker = null;

            list[ArrivedWorkersCount] = worker;
        }

        protected override System.Collections.IEnumerator WorkInProgress()
        {
            float workTime = self.CurrentState.WorkTime;
            // Progress grows by deltaTime / WorkTime each frame. With WorkTime 5 a cycle takes
            // about 5 seconds of staffed time.
            for (float t = 0; t < 1f; t += Time.deltaTime / workTime)
            {
                self.OnStateProgress.Invoke(new EventInfo() { progress = t });
                yield return null;

                // Progress freezes while no worker is present and resumes from the same point.
                while (ArrivedWorkersCount <= 0)
                    yield return null;
            }

            self.OnStateProgress.Invoke(new EventInfo() { progress = 1f });

            // With CountLimit 2, the first finish leaves 1 and fires OnWorkEnd. The second leaves
            // 0 and shuts the building down.
            CountLimit--;
            if (CountLimit != 0)
            {
                OnWorkEnd.Invoke();
            }
            else
            {
                CUnitController.Instance.RemoveWorkerTarget(this);

                // The count is read once up front because each CancelInteraction lowers it.
                for (int i = 0, count = ArrivedWorkersCount; i < count; i++)
                {
                    CancelInteraction();
                }

                CallWorkerCount = 0;

                gameObject.SetActive(false);
            }
        }

        void Update()
        {
            for (int i = 0; i < MaxWorkerCount; i++)
            {
                // Arrived slots get an opaque grey icon. Slots that are called but not yet filled
                // get an enabled but fully transparent icon. Uncalled slots are hidden.
                var color = i < ArrivedWorkersCount ? new Color(.5f, .5f, .5f, 1f) : new Color(.5f, .5f, .5f, 0f);
                WorkersIcons[i].enabled = i < CallWorkerCount;
                WorkersIcons[i].color = color;
            }
        }

        public void Click()
        {
            // Pointer x is measured from the collider's left edge and split into 0.5-unit slots,
            // so a point 1.2 units in gives slot 2.
            var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition).x - Collider2D.bounds.min.x;
            int slotIndex = Mathf.FloorToInt(pos / 0.5f);

            if (slotIndex >= MaxWorkerCount)
            {
                return;
            }

            // Clicking a filled slot releases the latest arrival, and clicking an empty slot asks
            // for another worker.
            if (ArrivedWorkersCount > slotIndex)
            {
                CancelInteraction();
            }
            else
            {
                self.HandleInteraction();
            }
        }

        public void HilightWorkers()
        {
            if (ArrivedWorkersCount > 0)
                self.StartAlarm();
        }
    }
}

using Interactable;
using UnityEngine;

namespace game
{
    /// <summary>
    /// A worker unit of the level. CUnitController sends it to a target; there it starts working
    /// and stays until the target lets it go.
    /// </summary>
    public class CUnit : People, IUniversalWorker
    {
        [SerializeField]
        private E_PEOPLE_TYPE workerType = E_PEOPLE_TYPE.E_WORKER;
        [SerializeField]
        private float effect = 1f;

        /// <summary>
        /// The target it walks to or works at; null while it is free.
        /// </summary>
        internal IWorkerTarget Target { get; private set; }

        internal bool IsWorking { get; private set; }

        public E_PEOPLE_TYPE worker_type => workerType;

        internal void GoToWork(IWorkerTarget target)
        {
            Target = target;
            IsWorking = false;
            Point place = target.PlacePos;
            MoveTo(place, place.position + target.GetWorkersOffset());
        }

        protected override void Arrived()
        {
            if (Target == null || IsWorking)
            {
                base.Arrived();
                return;
            }
            IsWorking = true;
            Target.StartWorking(this);
        }

        public void StopWorking(IWorkerTarget target, int index)
        {
            // Only the target it was sent to can let it go.
            if (Target != target) return;
            Release();
        }

        /// <summary>
        /// Free again: it takes a waiting request or walks home.
        /// </summary>
        internal void Release()
        {
            Target = null;
            IsWorking = false;
            CUnitController.Instance.OnUnitFree(this);
        }

        public float GetEffect()
        {
            return effect;
        }

        public Vector3 GetPosition()
        {
            return transform.position;
        }

        public void SetWorkAnimation(string animation, float workTime)
        {
            Animator animator = GetComponentInChildren<Animator>();
            if (animator && !string.IsNullOrEmpty(animation))
                animator.Play(animation);
        }
    }
}

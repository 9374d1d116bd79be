using UnityEngine;

namespace game
{
    /// <summary>
    /// A unit that works at an IWorkerTarget.
    /// </summary>
    public interface IUniversalWorker
    {
        E_PEOPLE_TYPE worker_type { get; }

        /// <summary>
        /// How fast the work goes with this worker; 1 is the normal rate.
        /// </summary>
        float GetEffect();

        Vector3 GetPosition();

        void SetWorkAnimation(string animation, float workTime);

        /// <summary>
        /// The target lets the worker go from its slot index.
        /// </summary>
        void StopWorking(IWorkerTarget target, int index);
    }
}

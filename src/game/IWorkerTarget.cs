using UnityEngine;

namespace game
{
    /// <summary>
    /// Where units are sent to work: they walk to PlacePos plus GetWorkersOffset, then StartWorking.
    /// </summary>
    public interface IWorkerTarget
    {
        Point PlacePos { get; }

        /// <summary>
        /// The spot of the next worker sent, next to PlacePos.
        /// </summary>
        Vector3 GetWorkersOffset();

        void StartWorking(IUniversalWorker worker);
    }
}

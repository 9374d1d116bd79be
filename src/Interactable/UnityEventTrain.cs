/*
 * Declares a concrete, serializable event type whose listeners receive a Train.
 */
using UnityEngine.Events;

namespace Interactable
{
    [System.Serializable]
    public class UnityEventTrain : UnityEvent<Train>
    {
    }
}

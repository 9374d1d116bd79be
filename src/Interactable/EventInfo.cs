namespace Interactable
{
    /// <summary>
    /// Passed to the object's events; listeners may change it and the invoker reads it afterwards.
    /// </summary>
    public class EventInfo
    {
        /// <summary>
        /// Progress of the current state, 0 to 1.
        /// </summary>
        public float progress;
        /// <summary>
        /// Step of the state index on a state change, 1 by default.
        /// </summary>
        public int step;
        public bool isAllTrue;
    }
}

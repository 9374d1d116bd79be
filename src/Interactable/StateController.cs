using System.Collections.Generic;
using game;
using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// The object's states in order and the current one. Past the last state it goes back to
    /// CycleIndex, or with a negative CycleIndex there is no current state any more.
    /// </summary>
    public class StateController : MonoBehaviour
    {
        [SerializeField]
        private List<State> States = new List<State>();
        [SerializeField]
        private int cycleIndex = -1;

        private int index;

        public List<State> GetStates => States;

        public int CycleIndex { get => cycleIndex; set => cycleIndex = value; }

        public State CurrentState => index >= 0 && index < States.Count ? States[index] : null;

        /// <summary>
        /// Moves the index by step; returns true when that ran past the last state.
        /// </summary>
        internal bool NextState(int step)
        {
            index += step;
            if (index < States.Count)
                return false;
            if (cycleIndex >= 0)
                index = cycleIndex;
            return true;
        }

        /// <summary>
        /// Gives back the price of the current state; the caller checks that its work has not
        /// started.
        /// </summary>
        public void CancelInteraction()
        {
            if (CurrentState != null)
                CLevelController.Instance.AddResource(CurrentState.Price.Resources);
        }
    }
}

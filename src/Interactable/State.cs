using System;
using System.Collections.Generic;
using game;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    /// <summary>
    /// One stage of an object: its price, its income and the workers and time its work needs.
    /// </summary>
    [Serializable]
    public class State
    {
        public string StateName;
        public Sprite StateSprite;
        public StateResources Price = new StateResources { Resources = new ResourceList() };
        public StateResources Incom = new StateResources { Resources = new ResourceList() };
        public float WorkTime;
        public List<RequiredWorker> RequiredWorkers = new List<RequiredWorker>();
        public StateInteraction interaction = new StateInteraction();

        /// <summary>
        /// Takes the contents of source. Resources and worker slots are copied; the interaction
        /// events are shared, so listeners on source's events hear this state's work.
        /// </summary>
        public void OverrideState(State source)
        {
            StateName = source.StateName;
            StateSprite = source.StateSprite;
            Price = source.Price;
            Price.Resources = source.Price.Resources.Copy();
            Incom = source.Incom;
            Incom.Resources = source.Incom.Resources.Copy();
            WorkTime = source.WorkTime;
            RequiredWorkers = new List<RequiredWorker>(source.RequiredWorkers);
            interaction = source.interaction;
        }
    }

    [Serializable]
    public struct StateResources
    {
        public ResourceList Resources;
        /// <summary>
        /// While set, the state cannot be started whatever the resources.
        /// </summary>
        public Sprite SpecialRequirementsSprite;
    }

    [Serializable]
    public class StateInteraction
    {
        /// <summary>
        /// Invoked when every worker is there and the work begins.
        /// </summary>
        public UnityEvent StartWorkingInteraction = new UnityEvent();
        /// <summary>
        /// Invoked with the progress while the work runs.
        /// </summary>
        public UnityEvent<float> StartInteraction = new UnityEvent<float>();
        public UnityEvent EndInteraction = new UnityEvent();
    }

    /// <summary>
    /// A worker slot of a state; Worker is the unit that fills it, null while it is empty.
    /// </summary>
    [Serializable]
    public struct RequiredWorker
    {
        public E_PEOPLE_TYPE workerType;
        public string Animation;
        [NonSerialized]
        public IUniversalWorker Worker;
    }
}

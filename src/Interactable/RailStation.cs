/*
 * A rail object that acts as a train station. It records the train that arrives and raises its
 * arrival event. If it has a load type, it loads or unloads that train when its own state starts,
 * and FreeTrain sends the train on. Activate and Deactivate switch the attached parts between the
 * configured station state and FREE.
 */
using game;
using UnityEngine;
using UnityEngine.Events;
using RailType = Interactable.RailroadBuilder.Direction;

namespace Interactable
{
    public class RailStation : RailObject
    {
        [SerializeField]
        private UnityEvent OnTrainArrived = new UnityEvent();

        [SerializeField]
        private E_RAIL_OBJECT_STATE ActiveState = E_RAIL_OBJECT_STATE.STATION;

        [SerializeField]
        private ResourseType ResourseType;
        [SerializeField]
        private ResourseType LoadType;

        private Train ArrivedTrain;

        public ResourseType GetResourseType()
        {
            // Both flag sets are ORed into one value.
            return ResourseType | LoadType;
        }

        public override void OnStartObject()
        {
            base.OnStartObject();

            // Only loading stations react to state progress.
            if (LoadType != 0)
            {
                self.OnStateProgress.AddListener(OnStateProgress);
            }
        }

        private void OnStateProgress(EventInfo info)
        {
            if (info.progress==0)
            {
                LoadUnLoadTrain();
            }
        }

        public void Activate()
        {
            // Goes through the State setter, so every attached part changes too.
            State = ActiveState;
        }

        public void Deactivate()
        {
            State = E_RAIL_OBJECT_STATE.FREE;
        }

        /// <summary>
        /// Kept empty so that completing the stages does not turn the station FREE.
        /// </summary>
        internal override void OnObjectStagesComplete(EventInfo info)
        {
        }

        internal override void TrainArrived(Train train)
        {
            ArrivedTrain = train;
            OnTrainArrived.Invoke();
        }

        private void LoadUnLoadTrain()
        {
            // Does nothing until a train has arrived.
            if (!ArrivedTrain)
                return;
            ArrivedTrain.LoadUnLoad();
        }

        public void FreeTrain()
        {
            if (!ArrivedTrain)
                return;
            ArrivedTrain.LeaveStation();
            // Cleared so a later progress event cannot load the departed train.
            ArrivedTrain = null;
        }
    }
}

/*
 * A rail object that halts trains until it is worked and then re-arms. It starts in the STOP
 * state; once its stages are complete it turns FREE and counts ReloadTime seconds. The count
 * restarts whenever a train moves onto one of its parts. When the count finishes, the object
 * restarts its worker and goes back to STOP.
 */
using DG.Tweening;
using game;
using System.Collections;
using UnityEngine;

namespace Interactable
{
    public class RailStopObject : RailObject
    {
        [SerializeField]
        float ReloadTime = 20;

        float _time = 0;

        public override void OnStartObject()
        {
            // Set before the base start-up, which reads the state.
            State = E_RAIL_OBJECT_STATE.STOP;
            base.OnStartObject();
        }

        internal override void AttachToRail(RailPart railPart)
        {
            base.AttachToRail(railPart);
            // Every train moving onto this part restarts the reload count.
            railPart.TrainMoveOn.AddListener((Train t) => {
                ResetTimer();
            });
        }

        private void ResetTimer()
        {
            _time = 0;
        }

        internal override void OnObjectStagesComplete(EventInfo info)
        {
            State = E_RAIL_OBJECT_STATE.FREE;
            StartCoroutine(ReloadState());
        }

        IEnumerator ReloadState()
        {
            ResetTimer();
            while(_time < ReloadTime)
            {
                _time += Time.deltaTime;
                yield return null;
            }
            // Reached only after ReloadTime seconds with no train entering.
            self.GetComponent<WorkerController>().StartWork();
            State = E_RAIL_OBJECT_STATE.STOP;
        }
    }

}

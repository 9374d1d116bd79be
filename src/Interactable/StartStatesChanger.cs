/*
 * Places extra repair states in front of the home's own states, and starts the home's resource
 * generator when they end. Awake inserts the states and widens the upgrade limit to match. It also
 * pads the income tables with zeros and chains the last step to OnStartStatesEnd. Start plays the
 * initial animation, and with no extra states raises the end event at once.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    public class StartStatesChanger : HomeStates
    {
        [SerializeField]
        public List<State> States;
        [SerializeField]
        string AnimationName = "noRepairs";

        [SerializeField]
        Sprite SmallIcon;
        [SerializeField]
        Sprite BigIcon;
        
        public new void Awake()
        {
            base.Awake();

            // Subscribed before the empty check, so even a home without repair states gets its
            // generator started.
            OnStartStatesEnd.AddListener(StartResourseGeneretor);

            if (States.Count == 0)
            {
                return;
            }

            // These changes have to happen before UpgradeLimiter trims the list and destroys
            // itself, or the limiter's count would cut the new states off.
            Home.GetComponent<StateController>().GetStates.InsertRange(0, States);
            Home.GetComponent<UpgradeLimiter>().BaseLevelCount += States.Count;
            AddZeroToStart(States.Count, Home.GetComponent<GiveHomeResourcesBubble>());
            GetLastUnityEvent().AddListener(OnStartStatesEnd.Invoke);
            if (SmallIcon && BigIcon)
                Home.GetComponentInChildren<IconController>(true).SetStartIcon(SmallIcon, BigIcon);
        }

        private void AddZeroToStart(int count, GiveHomeResourcesBubble bubble)
        {
            if (bubble == null)
                return;

            // Puts zero income in front for the repair stages.
            bubble.Values = Enumerable.Range(1, count).Select(_ => 0).Concat(bubble.Values).ToArray();
            // With two repair states, Values {0,10,20,30,40,0} becomes {0,0,0,10,20,30,40,0}, and
            // Mail is padded the same way so both stay aligned.
            bubble.Mail = Enumerable.Range(1, count).Select(_ => 0).Concat(bubble.Mail).ToArray();
        }

        public new void Start()
        {
            SetAnimation(AnimationName);

            if (States.Count == 0)
            {
                OnStartStatesEnd.Invoke();
            }
        }

        private UnityEvent GetLastUnityEvent()
        {
            // A WorkerConsumer on this object takes precedence as the end signal over the last
            // state's interaction end.
            if (GetComponent<WorkerConsumer>())
                return GetComponent<WorkerConsumer>().OnWorkerConsume;
            return States[States.Count - 1].interaction.EndInteraction;
        }

        private void StartResourseGeneretor()
        {
            // The generator is a child named "resourse_generator" under the home; it is shown and
            // then started.
            var generator = Home.transform.Find("resourse_generator")?.GetComponent<BuildingWorkerController>();
            generator.gameObject.SetActive(true);
            generator.StartWorking();
        }
    }
}

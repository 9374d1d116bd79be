using System.Collections;
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    /// <summary>
    /// A clickable level object: it runs its states (StateController), calls workers
    /// (WorkerController), takes clicks (InteractionController) and shows its bubble on hover.
    /// </summary>
    public class InteractableObject : MonoBehaviour
    {
        /// <summary>
        /// The object's kind, used by objectives and skills, e.g. "castle" or "tree".
        /// </summary>
        public string Name;
        /// <summary>
        /// Text key of the bubble title.
        /// </summary>
        public string NameTitle;
        /// <summary>
        /// Above 0 the object makes its road point dangerous: units do not walk past it.
        /// </summary>
        public int DangerWeight;

        public HitImage mainImage;

        public UnityEvent StartupInteraction = new UnityEvent();
        public UnityEvent<EventInfo> OnHandleInteraction = new UnityEvent<EventInfo>();
        public UnityEvent<EventInfo> OnStateProgress = new UnityEvent<EventInfo>();
        public UnityEvent<EventInfo> BeforStateChange = new UnityEvent<EventInfo>();
        public UnityEvent<EventInfo> OnStateChange = new UnityEvent<EventInfo>();
        public UnityEvent<EventInfo> OnObjectStagesComplete = new UnityEvent<EventInfo>();
        public UnityEvent<EventInfo> OnResetObject = new UnityEvent<EventInfo>();
        public UnityEvent<BubbleInfo> OnBubbleInfoUpdate = new UnityEvent<BubbleInfo>();

        private StateController _stateController;
        private WorkerController _workerController;
        private Point placePos;
        private bool isStarted;
        private Coroutine alarm;

        public StateController stateController
        {
            get
            {
                if (!_stateController) _stateController = GetComponent<StateController>();
                return _stateController;
            }
        }

        public WorkerController workerController
        {
            get
            {
                if (!_workerController) _workerController = GetComponent<WorkerController>();
                return _workerController;
            }
        }

        /// <summary>
        /// The road point of the object; the object is listed in the point's objects.
        /// </summary>
        public Point PlacePos
        {
            get => placePos;
            set
            {
                if (placePos != null) placePos.objects.Remove(this);
                placePos = value;
                if (placePos != null) placePos.objects.Add(this);
            }
        }

        public State CurrentState => stateController.CurrentState;

        public bool IsWorkInProgress => workerController.IsWorkInProgress;

        public bool IsWorkTarget => workerController.IsWorkTarget;

        /// <summary>
        /// Runs once per object; a component that calls it again from its own OnStartObject
        /// (EnemyStand) gets back at once.
        /// </summary>
        public void OnLevelStart()
        {
            if (isStarted) return;
            isStarted = true;

            if (!mainImage) mainImage = GetComponentInChildren<HitImage>(true);
            PlacePos = CWaypoints.Instance.GetNearPoint(transform.position);

            OnStateProgress.AddListener(mainImage.StateProgress);
            OnStateProgress.AddListener(OnProgress);
            OnStateChange.AddListener(mainImage.NextState);

            // Components on children count too (Fog), but not those of a nested object.
            foreach (var component in GetComponentsInChildren<MonoBehaviour>(true).Where(IsOwnComponent).OfType<IObjectComponent>())
            {
                component.OnStartObject();
            }
            if (workerController) workerController.OnStartObject();
            var interactionController = GetComponent<InteractionController>();
            if (interactionController) interactionController.OnStartObject();
        }

        private bool IsOwnComponent(Component component)
        {
            Transform owner = component.transform;
            while (!owner.GetComponent<InteractableObject>())
                owner = owner.parent;
            return owner == transform;
        }

        public void HandleInteraction()
        {
            State state = CurrentState;
            if (state == null) return;

            var info = new EventInfo { isAllTrue = true };
            if (state.Price.SpecialRequirementsSprite != null || !CLevelController.Instance.EnoughResources(state.Price.Resources, true))
            {
                info.isAllTrue = false;
                CLevelController.Instance.Bubble.ShowDeficit();
                CLevelController.Instance.Bubble.NeedResourcesSound();
            }
            workerController.CheckWorkerInteraction(info);
            OnHandleInteraction.Invoke(info);
            if (info.isAllTrue)
            {
                CLevelController.Instance.PayPrice(state.Price.Resources);
                workerController.AddWorkerTarget(info);
            }
            mainImage.JumpEffect();
        }

        public void StageProgress(float progress)
        {
            OnStateProgress.Invoke(new EventInfo { progress = progress });
        }

        private void OnProgress(EventInfo info)
        {
            State state = CurrentState;
            if (state == null) return;
            state.interaction.StartInteraction.Invoke(info.progress);
            if (info.progress >= 1f) EndState(state);
        }

        private void EndState(State state)
        {
            var info = new EventInfo { progress = 1f, step = 1 };
            BeforStateChange.Invoke(info);
            state.interaction.EndInteraction.Invoke();
            CLevelController.Instance.AddHiddenResources(state.Incom.Resources);
            if (stateController.NextState(info.step))
                OnObjectStagesComplete.Invoke(info);
            OnStateChange.Invoke(info);
            CLevelController.Instance.OnObjectStageChange(this);
        }

        /// <summary>
        /// Points the player at the object: its picture blinks red a few times.
        /// </summary>
        public void StartAlarm()
        {
            // A blink under way goes on; starting another would take the red for the picture's colour.
            if (alarm != null || !isActiveAndEnabled) return;
            alarm = StartCoroutine(Alarm());
        }

        private IEnumerator Alarm()
        {
            SpriteRenderer[] renderers = mainImage.GetComponentsInChildren<SpriteRenderer>();
            Color[] colors = renderers.Select(r => r.color).ToArray();
            for (int blink = 0; blink < 3; blink++)
            {
                for (int i = 0; i < renderers.Length; i++)
                    renderers[i].color = Color.Lerp(colors[i], Color.red, 0.5f);
                yield return new WaitForSeconds(0.2f);
                for (int i = 0; i < renderers.Length; i++)
                    renderers[i].color = colors[i];
                yield return new WaitForSeconds(0.2f);
            }
            alarm = null;
        }

        private void OnMouseEnter()
        {
            if (CLevelController.Instance.IsUIPanelVisible()) return;
            State state = CurrentState;
            var info = new BubbleInfo(NameTitle, transform.position, state?.Price.Resources, state?.Incom.Resources,
                E_PEOPLE_TYPE.E_TIME, state?.StateSprite);
            OnBubbleInfoUpdate.Invoke(info);
            CLevelController.Instance.Bubble.ShowBubble(info, gameObject);
        }

        private void OnMouseExit()
        {
            CLevelController.Instance.Bubble.HideBubble(gameObject);
        }
    }
}

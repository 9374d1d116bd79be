using game;
using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// A bandit sent by an EnemyGenerator: it walks to the road point in front of its target and
    /// stands there as a danger until its stages are done, then walks home and disappears.
    /// </summary>
    public class Enemy : EnemyStand
    {
        public Point homePoint;
        public InteractableObject target;

        private bool isStarted;
        private bool isGoingHome;

        public override void OnStartObject()
        {
            // The base call runs Self.OnLevelStart, which calls this again; the first call does the work.
            if (isStarted) return;
            isStarted = true;
            base.OnStartObject();
            // No danger while it walks.
            Self.DangerWeight = 0;
            Self.OnObjectStagesComplete.AddListener(info => Defeat());
            SetVisible(false);
        }

        public void SetVisible(bool isVisible)
        {
            Self.mainImage.gameObject.SetActive(isVisible);
            GetComponent<Collider2D>().enabled = isVisible;
        }

        /// <summary>
        /// Sets it going; it takes no clicks until it stands.
        /// </summary>
        public void ActivateEnemy()
        {
            GetComponent<InteractionController>().IsInteractionDisabled = true;
            StateMashine.SetTrigger(trigerGo);
        }

        public void MoveToCurrentTarget()
        {
            Point place = target.PlacePos;
            // On the road in front of the building, so the way to the building leads past it.
            MoveTo(place.neighbours.Count > 0 ? place.neighbours[0] : place);
        }

        protected override void Arrived()
        {
            if (isGoingHome)
            {
                Destroy(gameObject);
                return;
            }
            Self.PlacePos = lastRoadPoint;
            Self.DangerWeight = 1;
            GetComponent<InteractionController>().IsInteractionDisabled = false;
            StateMashine.SetTrigger(trigerStop);
            FightTo(target.transform);
            CLevelController.Instance.ChangeDanger();
        }

        public override void Defeat()
        {
            isGoingHome = true;
            Self.DangerWeight = 0;
            GetComponent<InteractionController>().IsInteractionDisabled = true;
            StateMashine.SetTrigger(trigerGo);
            MoveTo(homePoint);
            CLevelController.Instance.ChangeDanger();
        }
    }
}

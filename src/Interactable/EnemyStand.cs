/*
 * Base for enemies that stand in place and face or fight heroes. OnStartObject wires the enemy to
 * its InteractableObject, finds the Animator under the main image, runs the inherited start-up and
 * sets an initial facing. When the object's current state starts (progress 0), the enemy turns to
 * the state's first required worker and plays its fight trigger.
 */
using DG.Tweening;
using game;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    public class EnemyStand : People, IObjectComponent
    {
        protected InteractableObject Self;
        protected static int trigerStop = Animator.StringToHash("Stop");
        protected static int trigerGo = Animator.StringToHash("Move");
        /// <summary>
        /// The fight, stop-fight and dead hashes are built from the same parameter name, so all
        /// three fire one trigger.
        /// </summary>
        protected static int trigerFight = Animator.StringToHash("fear");
        protected static int trigerStopFight = Animator.StringToHash("fear");
        protected static int trigerDead = Animator.StringToHash("fear");

        protected static int floatDirection = Animator.StringToHash("Direction");
        public static readonly int AttackAction = Animator.StringToHash("attack");

        protected Animator StateMashine;

        public virtual void OnStartObject()
        {
            isFly = true;
            Self = GetComponent<InteractableObject>();
            Self.OnLevelStart();
            Self.OnStateProgress.AddListener(OnStateProgress);
            // Searches inactive children too. The Animator's transform is what gets turned to face
            // a direction.
            StateMashine = Self.mainImage.GetComponentInChildren<Animator>(true);
            rotationTransform = StateMashine.transform;

            // Runs the inherited start-up only once the Animator and rotation transform are set.
            Start();

            // A child named StartRotation sets the facing; without one the enemy faces straight
            // down.
            Transform startRotation = transform.Find("StartRotation");
            if (startRotation)
            {
                NextDirection(startRotation.position, true);
            }
            else
            {
                NextDirection(transform.position + Vector3.down, true);
            }
        }

        internal virtual void OnResetObject(EventInfo info)
        {
            NextDirection(transform.position + Vector3.down, false);
        }

        internal void OnStateProgress(EventInfo info)
        {
            if (info.progress == 0)
            {
                var hero = Self.CurrentState.RequiredWorkers[0].Worker;
                // When this state has no worker in its first slot, the worker comes from the state
                // of the InteractableObject on the parent or above it.
                if (hero == null)
                    hero = transform.parent.GetComponentInParent<InteractableObject>().CurrentState.RequiredWorkers[0].Worker;
                FightWith(hero);
            }
        }

        public virtual void FightWith(IUniversalWorker hero)
        {
            // A missing hero leaves facing and animation as they are.
            if (hero == null)
                return;
            NextDirection(hero.GetPosition(), false);
            StateMashine.SetTrigger(trigerFight);
        }

        public void FightTo(Transform to)
        {
            NextDirection(to.position, false);
            StateMashine.SetTrigger(trigerFight);
        }

        public virtual void Defeat()
        {

        }
    }
}

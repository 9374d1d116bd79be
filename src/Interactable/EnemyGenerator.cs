/*
 * Spawns bandit enemies on a timer and sends each toward a building picked at random from a
 * configured list. Start sets up a home waypoint next to this object and starts a loop. The loop
 * waits, picks a target and asks the waypoint graph whether the road from home to that target has
 * dangerous points. A clear road spawns an enemy, which is set up over two frames and then sent
 * off; a dangerous one is checked again sooner.
 */
namespace Interactable
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using game;
    using UnityEngine.Events;

    public class EnemyGenerator : MonoBehaviour, IObjectComponent
    {
        [SerializeField]
        float timeBetweenEnemies = 20;
        /// <summary>
        /// Seconds until the next check when the chosen road was found dangerous.
        /// </summary>
        float recheckTime = 5;

        [SerializeField]
        private List<InteractableObject> affectedBuildings;

        [SerializeField]
        private Enemy enemyPrefab;

        [SerializeField]
        private Transform generatePosition;

        public UnityEvent onBanditGenerated = new UnityEvent();

        private InteractionController interactionConntroller;
        private InteractableObject self;
        private Enemy currentEnemy;

        private game.Point enemyPosition;

        private InteractableObject currentTarget;

        void Start()
        {
            OnStartObject();

            StartCoroutine(WorkingRoutine());
        }

        public void OnStartObject()
        {
            interactionConntroller = GetComponent<InteractionController>();
            self = GetComponent<InteractableObject>();

            var pos = CWaypoints.Instance.GetNearPoint(transform.position);
            // Adds a leaf waypoint at the nearest graph point, hung off this object's first
            // placement neighbour. Spawned enemies get it as their home point.
            enemyPosition = CWaypoints.Instance.AddLeaf(self.PlacePos.neighbours[0], pos.position);

            // Removing nulls keeps the random pick in the working loop from landing on an empty
            // entry.
            affectedBuildings.RemoveAll((item) => { return item == null; });
        }

        public void CreateEnemy()
        {
            StartCoroutine(CreateEnemyCorutine());
        }

        IEnumerator CreateEnemyCorutine()
        {
            currentEnemy = Instantiate(enemyPrefab, generatePosition.position, enemyPrefab.transform.rotation);

            currentEnemy.OnStartObject();

            // One frame passes between the enemy's own start-up and giving it a home point and
            // target.
            yield return null;

            currentEnemy.homePoint = enemyPosition;

            currentEnemy.SetVisible(true);

            SendEnemy();
        }

        IEnumerator WorkingRoutine()
        {
            float currentLatency = timeBetweenEnemies;

            yield return null;

            // The loop runs only while the list has entries, so an empty list after start-up
            // spawns nothing.
            while (affectedBuildings.Count > 0)
            {
                yield return new WaitForSeconds(currentLatency);
                // Random.Range with integers excludes the upper bound, so every index in the list
                // can be picked.
                currentTarget = affectedBuildings[UnityEngine.Random.Range(0, affectedBuildings.Count)];

                // A null result means no dangerous point on the road, the only case in which an
                // enemy is spawned.
                var dangerouspoints = CWaypoints.Instance.GetRoadDangerousPoint(enemyPosition, currentTarget.PlacePos, false);
                if (dangerouspoints == null)
                {
                    CreateEnemy();
                    currentLatency = timeBetweenEnemies;
                }
                else {
                    currentLatency = recheckTime;
                }
            }
        }
        
        public void SendEnemy()
        {
            currentEnemy.ActivateEnemy();
            currentEnemy.target = currentTarget;
            currentEnemy.MoveToCurrentTarget();
            // Cleared once handed off, so the generator keeps no reference to sent enemies.
            currentEnemy = null;
            onBanditGenerated.Invoke();
        }
    }
}

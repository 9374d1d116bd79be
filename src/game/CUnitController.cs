using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    /// <summary>
    /// Holds the level's worker units and sends a free unit of the asked type to each request;
    /// a request with no free unit waits, in order, until one is free.
    /// </summary>
    public class CUnitController : MonoBehaviour
    {
        private class WorkerRequest
        {
            public IWorkerTarget target;
            public E_PEOPLE_TYPE workerType;
        }

        public static CUnitController Instance { get; private set; }

        /// <summary>
        /// The units' home: the road point nearest to this object (the castle).
        /// </summary>
        public Point place_pos;

        private readonly List<CUnit> units = new List<CUnit>();
        private readonly List<WorkerRequest> requests = new List<WorkerRequest>();

        private void Awake()
        {
            Instance = this;
        }

        public void LevelStart()
        {
            place_pos = CWaypoints.Instance.GetNearPoint(transform.position);
            units.Clear();
            units.AddRange(FindObjectsOfType<CUnit>());
        }

        /// <summary>
        /// A priority request goes before the waiting ones; a request of timeType needs no unit.
        /// </summary>
        public void AddWorkerTarget(IWorkerTarget target, E_PEOPLE_TYPE workerType, bool isPriority, E_PEOPLE_TYPE timeType)
        {
            if (CommonIncludes.IsPeopleTypesEqual(workerType, timeType)) return;
            var request = new WorkerRequest { target = target, workerType = workerType };
            if (isPriority)
                requests.Insert(0, request);
            else
                requests.Add(request);
            SendFreeUnits();
        }

        /// <summary>
        /// Drops the target's waiting requests and sends its walking units home; units already
        /// working there are let go by the target itself.
        /// </summary>
        public void RemoveWorkerTarget(IWorkerTarget target)
        {
            requests.RemoveAll(r => r.target == target);
            foreach (CUnit unit in units.Where(u => u.Target == target && !u.IsWorking).ToList())
            {
                unit.Release();
            }
        }

        public bool HeroCanCame(E_PEOPLE_TYPE workerType, Point place, bool isAlarm)
        {
            return HeroesCanCame(new List<E_PEOPLE_TYPE> { workerType }, place, isAlarm);
        }

        /// <summary>
        /// True when the level has enough units of each type and place is reachable. With isAlarm
        /// a failure is shown: the buildings of a missing type, or the danger on the road, blink.
        /// </summary>
        public bool HeroesCanCame(List<E_PEOPLE_TYPE> workerTypes, Point place, bool isAlarm)
        {
            // Time slots need no unit, and work without units needs no road.
            var types = workerTypes.Where(t => t != E_PEOPLE_TYPE.E_TIME).ToList();
            if (types.Count == 0) return true;

            foreach (var group in types.GroupBy(t => t))
            {
                if (group.Count() > HeroesCounts(group.Key))
                {
                    if (isAlarm) CLevelController.Instance.AlarmBuildingContainsHero(group.Key);
                    return false;
                }
            }

            if (place.IsReachable) return true;
            if (isAlarm)
            {
                Point danger = CWaypoints.Instance.GetRoadDangerousPoint(place_pos, place, true);
                if (danger != null) CLevelController.Instance.ShowDanger(danger);
            }
            return false;
        }

        public int HeroesCounts(E_PEOPLE_TYPE workerType)
        {
            return units.Count(u => CommonIncludes.IsPeopleTypesEqual(u.worker_type, workerType));
        }

        public void SpeedUpByPercent(int percent)
        {
            foreach (CUnit unit in units)
            {
                unit.speed *= (100 + percent) / 100f;
            }
        }

        internal void OnUnitFree(CUnit unit)
        {
            SendFreeUnits();
            if (unit.Target == null) unit.MoveTo(place_pos);
        }

        private void SendFreeUnits()
        {
            for (int i = 0; i < requests.Count;)
            {
                WorkerRequest request = requests[i];
                CUnit unit = GetFreeUnit(request);
                if (unit == null)
                {
                    i++;
                    continue;
                }
                requests.RemoveAt(i);
                unit.GoToWork(request.target);
            }
        }

        /// <summary>
        /// The free unit of the request's type nearest to its place, or null.
        /// </summary>
        private CUnit GetFreeUnit(WorkerRequest request)
        {
            Vector3 place = request.target.PlacePos.position;
            return units.Where(u => u.Target == null && CommonIncludes.IsPeopleTypesEqual(u.worker_type, request.workerType))
                .OrderBy(u => (u.transform.position - place).sqrMagnitude)
                .FirstOrDefault();
        }
    }
}

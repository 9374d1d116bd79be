/*
 * Holds an ordered list of rail parts and answers a train's questions about it: where the next
 * stop is, how fast it may move at a point, and whether anything blocks the way.
 * GetNextAchievableStation returns a stop index that TrainAchievStation later takes back.
 * TrainAchievStation then steps back to the station part and tells its rail object that the train
 * has come. Nearness to a part is measured on the X and Y axes only.
 */
using game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    public abstract class BaseRailroad : MonoBehaviour
    {
        /// <summary>
        /// Filled by subclasses. Part states are written by the rail objects attached to them.
        /// </summary>
        protected List<RailPart> path = new List<RailPart>();
        public int GetPathEndIndex()
        {
            // Index of the part just before the last one.
            return path.Count - 2;
        }
        /// <summary>
        /// The index is expected to come from GetNextAchievableStation. Example: a STATION whose
        /// first part is 10 gives 12, and after the step back part 11 still reads STATION, so its
        /// object is told. A STATION_BLOCK tells the object on the path's last part instead.
        /// </summary>
        internal void TrainAchievStation(int stationIndex, Train train)
        {
            if (path[stationIndex].State == E_RAIL_OBJECT_STATE.STATION_BLOCK)
                path[path.Count-1].GetRailObject().TrainArrived(train);

            if (path[stationIndex].State == E_RAIL_OBJECT_STATE.STATION_WATER) // станция перед водой
                path[stationIndex].GetRailObject().TrainArrived(train);

            stationIndex--;
            if (path[stationIndex].State == E_RAIL_OBJECT_STATE.STATION || path[stationIndex].State == E_RAIL_OBJECT_STATE.STATION_SHORT) // перед обычной станцией
                path[stationIndex].GetRailObject().TrainArrived(train);
            else
                path[stationIndex - 1].GetRailObject().TrainArrived(train);
        }

        protected int FindNiarestPointIndex(Vector3 position, List<RailPart> path)
        {
            // The limit is on squared distance, so only parts within about 1.41 units count. With
            // none in range the result is -1, and on equal distances the earlier part wins.
            float maximum = 2;
            int result = -1;
            float sqrDist = float.MaxValue;
            for (int i = 0; i < path.Count; i++)
            {
                float currSqrDist = ((Vector2)(path[i].Center - position)).SqrMagnitude();
                if (sqrDist > currSqrDist && currSqrDist < maximum)
                {
                    result = i;
                    sqrDist = currSqrDist;
                }
            }

            return result;
        }

        internal bool IsAllPathClear()
        {
            // An empty path counts as clear.
            for (int i = 0; i < path.Count; i++)
            {
                if (path[i].State == E_RAIL_OBJECT_STATE.BLOCK || path[i].State == E_RAIL_OBJECT_STATE.STATION_BLOCK)
                    return false;
            }
            return true;
        }

        public ResourseType GetResourseTypes()
        {
            ResourseType types = ResourseType.Empty;
            int stationCount = 0;
            foreach (RailStation rs in FindObjectsOfType<RailStation>())
            {
                // Only stations that sit within reach of some part of this path count.
                if (FindNiarestPointIndex(rs.transform.position, path) >= 0)
                {
                    if (rs.GetResourseType() > 0)
                        ++stationCount;
                    types |= rs.GetResourseType();
                }
            }
            // ORs in the number of stations with a nonzero type as a multiple of 16777216. For
            // example, two such stations add 33554432 to the type flags.
            types = (ResourseType)((int)types | 16777216 * stationCount);
            return types;
        }

        public int GetNextAchievableStation(int startIndex)
        {
            if (startIndex >= path.Count)
                return -1;
            // A blocked start part, or a BLOCK met before any stop, means no stop can be reached.
            if (path[startIndex].State == E_RAIL_OBJECT_STATE.BLOCK)
                return -1;
            for (int i = startIndex + 1; i < path.Count; i++)
            {
                switch (path[i].State)
                {
                    case E_RAIL_OBJECT_STATE.STATION:
                        // The returned index lies past the first station part found: two parts on
                        // for STATION, one for STATION_SHORT, none for water or blocked stations.
                        return i + 2;
                    case E_RAIL_OBJECT_STATE.BLOCK:
                        return -1;
                    case E_RAIL_OBJECT_STATE.STATION_SHORT:
                        return i + 1;
                    case E_RAIL_OBJECT_STATE.STATION_WATER:
                        return i;
                    case E_RAIL_OBJECT_STATE.STATION_BLOCK:
                        return i;
                    default:
                        break;
                }
            }
            return -1;
        }

        public float GetSpeedByPoint(int index)
        {
            float result = 1.0f;

            // Looks at the part itself and one on each side, clipped to the path. Example:
            // SPEED_DOWN on parts 4 and 6 around index 5 gives 0.67 × 0.67 ≈ 0.449, and one STOP
            // cuts the factor to a thousandth.
            for (int i = System.Math.Max(index - 1, 0); i < System.Math.Min(index + 2, path.Count); i++)
            {
                if (path[i].State == E_RAIL_OBJECT_STATE.SPEED_DOWN)
                    result *= 0.67f;
                else
                if (path[i].State == E_RAIL_OBJECT_STATE.STOP)
                    result *= 0.001f;
            }
            return result;
        }

        public RailPart GetPart(int index)
        {
            // Out-of-range indexes snap to the nearest end, e.g. -3 gives the first part.
            index = Mathf.Clamp(index, 0, path.Count - 1);
            return path[index];
        }
    }

}

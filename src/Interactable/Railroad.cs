/*
 * Builds the railroad's path from its PartsHolder child at level start and hands out rail objects
 * to its parts. Every part first gets the railroad's own default rail object. Each given object is
 * then attached to a run of parts around its nearest part, taking over wherever it is closer than
 * what is there. The finished path is passed on to a SubRailroad child if one exists.
 */
using game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    public class Railroad : BaseRailroad
    {
        private RailObject DefaultRailObject;

        public void OnLevelStart(RailObject[] railObjects)
        {
            DefaultRailObject = GetComponentInChildren<RailObject>();
            Transform partsHolder = transform.Find("PartsHolder");
            // Path order is the hierarchy order of the parts.
            path.AddRange(partsHolder.GetComponentsInChildren<RailPart>());
            for (int j = 0; j < path.Count; j++)
            {
                path[j].AttachObject(DefaultRailObject);
            }

            foreach (RailObject railObject in railObjects)
            {
                // Objects with no part within reach are skipped.
                int index = FindNiarestPointIndex(railObject.transform.position, path);

                if (index >= 0)
                {
                    // Example: nearest part 10 and three connected parts give 9 and 12, so parts
                    // 10 to 12 are covered. With one part, start 10 and end 11 cover part 11 only.
                    int startPathNum = index - railObject.ConnectedRailPartConut / 2;
                    int endPathNum = startPathNum + railObject.ConnectedRailPartConut;

                    // Near the far end only the last part is used.
                    if (startPathNum >= path.Count - 1)
                    {
                        path[path.Count - 1].AttachObject(railObject);
                    }
                    else
                    {
                        // Parts past either end of the path are left out.
                        for (int i = Mathf.Max(startPathNum + 1, 0); i <= Mathf.Min(endPathNum, path.Count - 1); i++)
                        {
                            path[i].AttachObject(railObject);
                        }
                    }
                }
            }
            ResourseType stationTypes = ResourseType.Empty;
            foreach (RailStation rs in FindObjectsOfType<RailStation>())
            {
                if (FindNiarestPointIndex(rs.transform.position, path) >= 0)
                {
                    stationTypes |= rs.GetResourseType();
                }
            }
            GetComponentInChildren<SubRailroad>()?.OnLevelStart(path);
        }
    }
}

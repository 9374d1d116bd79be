/*
 * Builds a branch line that shares its opening stretch with the main path and splits at a switch.
 * Its own parts take the default rail object. Leading parts are swapped for the main path's parts
 * up to the first index where the two differ. At that index the switch is attached to both lines,
 * and a train entering either part frees path[0]. Every rail object in the scene is then attached
 * to the parts around its nearest point on this path.
 */
using System.Collections.Generic;
using UnityEngine;
using game;

namespace Interactable
{
    public class SubRailroad : BaseRailroad
    {
        RailObject DefaultRailObject;

        public void OnLevelStart(List<RailPart> mainPath)
        {
            DefaultRailObject = GetComponentInChildren<RailObject>();

            var partsHolder = transform.Find("PartsHolder");
            path.AddRange(partsHolder.GetComponentsInChildren<RailPart>());

            foreach (var part in path)
            {
                part.AttachObject(DefaultRailObject);
            }

            // The first switch found in the scene is used.
            var railroadSwitch = FindObjectOfType<RailroadSwitch>();

            for (int i = 0; i < path.Count; i++)
            {
                if (path[i] != mainPath[i])
                {
                    railroadSwitch.AttachToRail(path[i], mainPath[i]);

                    mainPath[i].TrainMoveOn.AddListener((t)=> { ResetBlockRailPart(); });
                    path[i].TrainMoveOn.AddListener((t)=> { ResetBlockRailPart(); });

                    break;
                }

                // Parts shared with the main line are destroyed and replaced by the main path's
                // own objects, so both lines use the same part there.
                Destroy(path[i].gameObject);
                path[i] = mainPath[i];
            }

            var railObjects = FindObjectsOfType<RailObject>();

            foreach (var railObject in railObjects)
            {
                var index = FindNiarestPointIndex(railObject.transform.position, path);
                if (index >= 0)
                {
                    // Attaches the object to ConnectedRailPartConut parts centred on the nearest
                    // point, e.g. index 10 with count 4 covers parts 9 to 12, leaving out parts
                    // past either end of the path.
                    var startIndex = index - railObject.ConnectedRailPartConut / 2;
                    for (int i = Mathf.Max(startIndex + 1, 0), cnt = Mathf.Min(startIndex + railObject.ConnectedRailPartConut, path.Count - 1); i <= cnt; i++)
                    {
                        path[i].AttachObject(railObject);
                    }
                }
            }
        }

        void ResetBlockRailPart()
        {
            path[0].State = E_RAIL_OBJECT_STATE.FREE;
        }
    }
}

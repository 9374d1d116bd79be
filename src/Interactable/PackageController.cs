/*
 * Hands out package item sprites in a fixed order from a serialized list. GetAllPackeges looks at
 * each child of the scene object named "Objects", takes the states from its state controllers and
 * start-state changers, and keeps every price resource whose sprite name is digits followed by
 * "p_res", repeated by its amount. DefaultSizedButton fills the list from that scan, and
 * ShowInfoBox reports when the list and the scan differ. GetNext reads a shared enumerator created
 * in Awake, so Awake must run before any pile asks for a package.
 */
using game;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Interactable
{
    class PackageController : MonoBehaviour
    {
        [SerializeField]
        private List<Sprite> PackegeItems;
        IEnumerator<Sprite> itemsEnumerator;
        static PackageController instanse;

        private void DefaultSizedButton()
        {
            PackegeItems = GetAllPackeges().ToList();
        }

        static IEnumerable<Sprite> GetAllPackeges()
        {
            Regex regex = new Regex("^\\d+p_res$");
            return GetAllStates().SelectMany(sp => sp).SelectMany(s => s.Price.Resources)
                .Where(res => regex.IsMatch(res.Key.name))
                .SelectMany(res => Enumerable.Repeat<Sprite>(res.Key, res.Value));
        }

        private bool ShowInfoBox()
        {
            // Both sides are sorted by name before comparing, so order is ignored but counts
            // matter: two of a sprite in the scan and one in the list counts as a difference.
            return !GetAllPackeges().OrderBy(s => s.name).SequenceEqual(PackegeItems.OrderBy(s => s.name));
        }

        private static IEnumerable<IEnumerable<State>> GetAllStates()
        {
            Transform rootObject = GameObject.Find("Objects").transform;
            for (int i = 0; i < rootObject.childCount; i++)
            {
                var child = rootObject.GetChild(i);
                yield return child.GetComponentsInChildren<StateController>().SelectMany(sc => sc.GetStates);
                yield return child.GetComponentsInChildren<StartStatesChanger>().SelectMany(sc => sc.States);
            }
        }

        public static Sprite GetNext()
        {
            // After the last item MoveNext returns false and Current gives null. The enumerator
            // fails if the list is changed after Awake.
            instanse.itemsEnumerator.MoveNext();
            return instanse.itemsEnumerator.Current;
        }

        void Awake()
        {
            // The static reference points at the last instance to wake.
            instanse = this;
            this.itemsEnumerator = PackegeItems.GetEnumerator();
        }
    }
}

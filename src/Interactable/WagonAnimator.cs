using System;
using System.Linq;
using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// The cargo of a wagon and of the wagons linked behind it. The engine's animator gets the
    /// train's type; each wagon behind takes one cargo kind in turn, one wagon for each station of
    /// the line, and shows it (a child object named after the kind) while loaded.
    /// </summary>
    public class WagonAnimator : MonoBehaviour
    {
        private WagonAnimator nextWagon;
        private ResourseType trainType;
        private bool isTypeSet;
        // Place in the train: -1 is the engine, 0 the first wagon behind it.
        private int place = -1;
        private ResourseType cargo;
        private bool isLoaded;

        /// <summary>
        /// The wagons may be linked after the type is set, so a link passes the type on as well.
        /// </summary>
        public void SetNextWagon(WagonAnimator next)
        {
            nextWagon = next;
            if (isTypeSet) next.SetType(trainType, place + 1);
        }

        /// <summary>
        /// Takes the cargo flags below bit 24 and the station count above it.
        /// </summary>
        public void SetType(ResourseType type)
        {
            SetType(type, -1);
        }

        private void SetType(ResourseType type, int place)
        {
            trainType = type;
            this.place = place;
            isTypeSet = true;

            int stationCount = (int)type >> 24;
            var cargos = CargoKinds().Where(k => (type & k) != 0).ToList();
            cargo = place >= 0 && place < stationCount && cargos.Count > 0 ? cargos[place % cargos.Count] : ResourseType.Empty;
            ShowCargo();

            if (nextWagon) nextWagon.SetType(type, place + 1);
        }

        /// <summary>
        /// Loads an empty train and unloads a loaded one.
        /// </summary>
        public void LoadUnLoad()
        {
            isLoaded = !isLoaded;
            ShowCargo();
            if (nextWagon) nextWagon.LoadUnLoad();
        }

        private void ShowCargo()
        {
            var children = GetComponentsInChildren<Transform>(true);
            foreach (ResourseType kind in CargoKinds())
            {
                var picture = children.FirstOrDefault(c => c.name == kind.ToString());
                if (picture) picture.gameObject.SetActive(isLoaded && kind == cargo);
            }
        }

        private static ResourseType[] CargoKinds()
        {
            return ((ResourseType[])Enum.GetValues(typeof(ResourseType))).Where(k => k != ResourseType.Empty).ToArray();
        }
    }
}

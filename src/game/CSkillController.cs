/*
 * Applies one-off level bonuses chosen by SkillType. ActivateSkill looks up an action in GetSkill
 * and runs it at once. Most actions lower the resource price of states on matching level objects;
 * others raise income percentages or speed up trains, units, the level timer or work time. Changes
 * apply only to objects present when called, and discounts and speed-ups multiply onto current
 * values, so running a skill twice compounds them.
 */
using System;
using System.Linq;
using UnityEngine;
using Interactable;

namespace game
{
    class CSkillController
    {
        private static Action GetSkill(SkillType type)
        {
            switch (type)
            {
                case SkillType.bonus_worker:
                    return ActivateWorkerBonus;
                case SkillType.bonus_house:
                    return ActivateHouseBonus;
                case SkillType.bonus_trader:
                    return ActivateTraderBonus;
                case SkillType.bonus_wood:
                    return ActivateWoodBonus;
                case SkillType.bonus_food:
                    return ActivateFoodBonus;
                case SkillType.bonus_metal:
                    return ActivateMetalBonus;
                case SkillType.bonus_coal:
                    return ActivateCoalBonus;
                case SkillType.bonus_setteler:
                    return ActivateSettlersBonus;
                case SkillType.bonus_loot:
                    return ActivateLootBonus;
                case SkillType.bonus_train:
                    return ActivateTrainBonus;
                case SkillType.bonus_speed:
                    return ActivateSpeedBonus;
                case SkillType.bonus_time:
                    return ActivateTimeBonus;
                case SkillType.bonus_letter:
                    return ActivateSpeedLetterBonus;
                case SkillType.bonus_bandit:
                    return ActivateBanditBonus;
                case SkillType.bonus_shaman:
                    return ActivateShamanBonus;
                case SkillType.bonus_railroad:
                    return ActivateRailroadCostBonus;
                case SkillType.bonus_none:
                // bonus_none and any type without a case map to a no-op, so ActivateSkill never
                // gets null.
                default:
                    return None;
            }
        }

        public static void None() { }

        public static void ActivateSkill(SkillType type)
        {
            GetSkill(type)();
        }

        #region Skills
        public static void ActivateWorkerBonus()
        {
            DiscontToBuildings("castle", 30);
        }

        public static void ActivateHouseBonus()
        {
            // The index picks an entry of ResourceList.BaseResources; 10 is the added income
            // percent.
            AddResourseBonus(3, 10);
        }

        public static void ActivateTraderBonus()
        {
            DiscontToStateChoice("market", 20);
        }

        public static void ActivateWoodBonus()
        {
            AddResourseBonus(2, 10);
        }

        public static void ActivateFoodBonus()
        {
            AddResourseBonus(0, 10);
        }

        public static void ActivateMetalBonus()
        {
            AddResourseBonus(1, 10);
        }

        public static void ActivateCoalBonus()
        {
            // Each call reads RequiredResourcesList.Get() again and boosts one of the first two
            // additional resources by 10 percent.
            AddAdditionalResourceBonus(0, 10);
            AddAdditionalResourceBonus(1, 10);
        }

        public static void ActivateSettlersBonus()
        {
            var names = new System.Collections.Generic.List<string> {
            "indian",
            "WorkerInCage",
            "farmer",
            "IndeanPisantGenerator",
            "PisantGenerator"
        };
            // Each name gets its own pass over the level objects, so every state of every matching
            // object loses 20 percent of its price.
            names.ForEach((n) => {
                DiscontToBuildings(n, 20);
            });
        }

        public static void ActivateLootBonus()
        {
            DiscontToStateChoice("market_tools", 10);
        }

        public static void ActivateTrainBonus()
        {
            // Only trains already in the scene are sped up. The 1.2 factor stacks on repeat calls,
            // so 10 becomes 12, then 14.4.
            var trains = UnityEngine.Object.FindObjectsOfType<Train>();
            foreach (var train in trains)
            {
                train.maxSpeed *= 1.2f;
            }
        }

        public static void ActivateSpeedBonus()
        {
            CUnitController.Instance.SpeedUpByPercent(20);
        }

        public static void ActivateTimeBonus()
        {
            CLevelTiming.Instance.ChangeCurentTimer(-15f);
        }

        static void AddResourseBonus(int index, int persent)
        {
            CLevelController.Instance.AddBonusIncomeResourcePercent(ResourceList.BaseResources[index], persent);
        }

        static void AddAdditionalResourceBonus(int index, int persent)
        {
            RequiredResourcesList additionalResources = RequiredResourcesList.Get();
            CLevelController.Instance.AddBonusIncomeResourcePercent(additionalResources.additionalResources[index], persent);
        }

        /// <summary>
        /// With stateName set, only states of that name on the named objects are discounted, such
        /// as only the railroad state of bridges.
        /// </summary>
        static void DiscontToBuildings(string name, int percent, string stateName = null)
        {
            var states = CLevelController.Instance.LevelObjectsList
                .Where(o => o != null && o.Name == name)
                .SelectMany(o => o.stateController.GetStates);
            states = (stateName == null) ? states : states.Where(s => s.StateName == stateName);
            DiscontToStats(states, percent);
        }

        /// <summary>
        /// Matches by state name on every level object, whatever the object's name.
        /// </summary>
        static void DiscontToStates(string stateName, int percent)
        {
            var states = CLevelController.Instance.LevelObjectsList
                .Where(o => o != null)
                .SelectMany(o => o.stateController.GetStates)
                .Where(s => s.StateName == stateName);
            DiscontToStats(states, percent);
        }

        /// <summary>
        /// Discounts the choice cases of a MultipleStateChoice on each matching object, not the
        /// object's own states. Objects without that component are skipped.
        /// </summary>
        static void DiscontToStateChoice(string name, int percent)
        {
            var states = CLevelController.Instance.LevelObjectsList
                .Where(o => o != null && o.Name == name)
                .Select(o => o.GetComponent<MultipleStateChoice>())
                .Where(c => c)
                .SelectMany(c => c.Cases);
            DiscontToStats(states, percent);
        }

        static void DiscontToStats(System.Collections.Generic.IEnumerable<State> states, int percent)
        {
            foreach (State state in states)
            {
                // The price scales by (100 - percent) / 100, multiplied first and divided after;
                // for example, 20 percent on 50 gives 50 * 80 / 100 = 40.
                state.Price.Resources = state.Price.Resources * (100 - percent) / 100;
            }
        }

        static void ActivateRailroadCostBonus()
        {
            DiscontToBuildings("railroad", 10);
            DiscontToBuildings("bridge", 10, "railroad");
        }

        static void ActivateShamanBonus()
        {
            DiscontToBuildings("totem", 20, "Cast");
        }

        static void ActivateBanditBonus()
        {
            DiscontToStates("Bandit", 20);
        }

        static void ActivateSpeedLetterBonus()
        {
            SpeedUPBuilding("mail_resourse_generator", 20);
        }

        static void SpeedUPBuilding(string name, int percent)
        {
            var states = CLevelController.Instance.LevelObjectsList
                .Where(o => o != null && o.Name == name)
                .SelectMany(o => o.stateController.GetStates);
            foreach (State state in states)
            {
                // (100 - percent) / 100f stays fractional, since 80 / 100 in ints is 0. So 20
                // percent gives a factor of 0.8, and a work time of 10 becomes 8.
                state.WorkTime *= (100 - percent) / 100f;
            }
        }
        #endregion Skills
    }
}

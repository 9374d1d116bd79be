using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
	public enum E_UPGRADE_TYPE
	{
		E_HOUSE,
		E_FOOD,
		E_WOOD,
		E_STONE,
		E_GOLD,
	}

	/// <summary>
	/// Settings of one level, placed in the level scene.
	/// </summary>
	public class CLevelConfig : MonoBehaviour
	{
		public static CLevelConfig Instance { get; private set; }

		/// <summary>
		/// Seconds the gold medal lasts in the current level.
		/// </summary>
		public static float Gold_time { get; private set; }

		/// <summary>
		/// The current level's objectives; null when the level config lists none.
		/// </summary>
		public static StrongBox<List<Objective>> Objectives { get; private set; }

		public float gold_time = 120f;
		public List<Objective> objectives = new List<Objective>();
		public ResourceList start_resorce = new ResourceList();
		// Scene shown after the level; empty for the map.
		public string next_cartoon = "";
		public UnityEvent EndLevelEvent = new UnityEvent();

		/// <summary>
		/// Upgrades allowed in this level, indexed by E_UPGRADE_TYPE.
		/// </summary>
		public int[] upgradeCounts = new int[Enum.GetValues(typeof(E_UPGRADE_TYPE)).Length];

		void Awake()
		{
			Instance = this;
			Gold_time = gold_time;
			Objectives = objectives.Count > 0 ? new StrongBox<List<Objective>>(objectives) : null;
		}

		public int GetUprgadeCountByType(E_UPGRADE_TYPE type)
		{
			return upgradeCounts[(int)type];
		}
	}
}

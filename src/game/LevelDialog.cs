using System.Collections.Generic;
using UnityEngine;

namespace game
{
	/// <summary>
	/// A level's dialog: its lines are the texts dialogKey + 1, dialogKey + 2, ...; one speaker per
	/// line.
	/// </summary>
	public class LevelDialog : ScriptableObject
	{
		public string dialogKey = "";
		public bool dialogLeftFirst;
		public List<string> dialogSpeakers = new List<string>();
	}
}

using UnityEngine;

namespace game
{
	/// <summary>
	/// A level goal: needCount objects named objectName in state objectStage, or needCount of the
	/// resource inventoryName when that is set. A negative needCount means all of them.
	/// </summary>
	[System.Serializable]
	public class Objective
	{
		public string objectName = "";
		public string objectStage = "";
		public Sprite inventoryName;
		public int needCount;
		public int currentCount;
		public bool ready;
		public string textKey = "";
	}
}

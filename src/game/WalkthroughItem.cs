using UnityEngine;

namespace game
{
	public class WalkthroughItem : ScriptableObject
	{
		public int LevelNumber;
		public Sprite LevelScreenshot;

		/// <summary>
		/// The text of "Walkthrough_" + LevelNumber, e.g. "Walkthrough_3".
		/// </summary>
		public string GetWalkthroughText()
		{
			return TextReplaceController.GetTextByKey("Walkthrough_" + LevelNumber);
		}
	}
}

using UnityEngine;

namespace game
{
	/// <summary>
	/// The panel shown when the level's opening dialog ends. The dialog pauses time; closing this
	/// panel (its button calls Close) starts the level.
	/// </summary>
	public class StartPanel : Panel
	{
		public override void Close()
		{
			base.Close();
			Time.timeScale = 1;
		}
	}
}

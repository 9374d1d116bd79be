namespace game
{
	public static class GameController
	{
		public static bool IsCollectorMode => CommonIncludes.COLLECTION_MODE;
		public static bool IsMapCheats => CommonIncludes.MAP_CHEATS_ON;
		public static bool IsGamePlayCheats => CommonIncludes.GAMEPLAY_CHEATS_ON;

		/// <summary>
		/// The number in the active scene's name, e.g. 3 in "Level3"; 0 outside the levels.
		/// </summary>
		public static int CurrentLevelNumber
		{
			get
			{
				const string prefix = "Level";
				string name = SceneManager.Instance.GetActiveSceneName();
				int number;
				return name.StartsWith(prefix) && int.TryParse(name.Substring(prefix.Length), out number) ? number : 0;
			}
		}
	}
}

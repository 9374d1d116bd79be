namespace game
{
	[System.Flags]
	public enum BubbleLineOptions
	{
		// Colours the amounts the player does not have enough of.
		CheckResources = 1,
	}
}

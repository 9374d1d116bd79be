namespace game
{
	/// <summary>
	/// Receives the index of the button chosen on the BuildingPanel.
	/// </summary>
	public interface IBuildingPanelUser
	{
		void Choice(int index);
	}
}

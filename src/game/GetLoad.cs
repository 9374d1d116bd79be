namespace game
{
	/// <summary>
	/// Gives a progress of 0..1 for a bubble's progress bar.
	/// </summary>
	public delegate float GetLoad();
}

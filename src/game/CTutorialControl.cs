using UnityEngine;

namespace game
{
	/// <summary>
	/// Marks the level's tutorial, which CLevelController hides when the level is complete.
	/// </summary>
	public class CTutorialControl : MonoBehaviour
	{
	}
}

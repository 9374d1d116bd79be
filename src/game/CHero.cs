using UnityEngine;

namespace game
{
	/// <summary>
	/// Marks the hero of a building; CLevelController looks for it as the building's first sibling.
	/// </summary>
	public class CHero : MonoBehaviour
	{
		public E_PEOPLE_TYPE hero_type;
	}
}

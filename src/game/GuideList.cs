using UnityEngine;
using UnityEngine.UI;

namespace game
{
	/// <summary>
	/// Builds the walkthrough list: one GuideButton per level that has a WalkthroughItem in
	/// Resources ("Walkthrough/" + level number), in the ToggleGroup of this object.
	/// </summary>
	public class GuideList : MonoBehaviour
	{
		public GuideButton ButtonPrefab;

		void Start()
		{
			var group = GetComponent<ToggleGroup>();
			// Levels without an item are skipped, so the bound is the largest level count.
			for (int i = 1; i <= CommonIncludes.COLLECTION_LEVEL_COUNT; i++)
			{
				var item = Resources.Load<WalkthroughItem>("Walkthrough/" + i);
				if (item)
					Instantiate(ButtonPrefab, transform).Instantiate(item, group);
			}
		}
	}
}

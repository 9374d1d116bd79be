using UnityEngine;

namespace game
{
	/// <summary>
	/// The game's resource sprites, an asset at Resources path "RequiredResourcesList". Read
	/// through Resources, so it is there before any level object.
	/// </summary>
	public class RequiredResourcesList : ScriptableObject
	{
		const string AssetPath = "RequiredResourcesList";

		public Sprite[] baseResources = new Sprite[0];
		public Sprite[] additionalResources = new Sprite[0];

		public static RequiredResourcesList Get()
		{
			return Resources.Load<RequiredResourcesList>(AssetPath);
		}

		/// <summary>
		/// Capacity of a new ResourceList; 0 while the asset is missing.
		/// </summary>
		public static int baseResourceCount
		{
			get
			{
				RequiredResourcesList list = Get();
				return list ? list.baseResources.Length : 0;
			}
		}
	}
}

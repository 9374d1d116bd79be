using UnityEngine;
using UnityEngine.UI;

namespace game
{
	/// <summary>
	/// The owl picture of the level result; it sits on the owl Image or on one of its parents.
	/// </summary>
	public class OwlHolder : MonoBehaviour
	{
		public Image owlImage;

		/// <summary>
		/// Puts the sprite at the Resources path on the owl, hidden until SetOwlActive(true).
		/// </summary>
		public void LoadOwl(string path)
		{
			owlImage.sprite = Resources.Load<Sprite>(path);
			SetOwlActive(false);
		}

		public void SetOwlActive(bool isActive)
		{
			owlImage.enabled = isActive;
		}
	}
}

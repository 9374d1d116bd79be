using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
	/// <summary>
	/// Inventory slots, one per shown resource of RequiredResourcesList (base resources first),
	/// cloned from slotTemplate under this object, each slotStep further than the one before.
	/// </summary>
	public class UIinventoryPart : MonoBehaviour
	{
		/// <summary>
		/// A slot: an Image with a child Image for the icon and a Text for the count.
		/// </summary>
		[SerializeField]
		GameObject slotTemplate;
		[SerializeField]
		Vector3 slotStep = new Vector3(1f, 0f, 0f);
		[SerializeField]
		bool disableOnZero;

		Dictionary<Sprite, CInventoryUIObject> slots;

		public void Instantiate()
		{
			// Built once; the inventory may be enabled again.
			if (slots != null)
				return;
			slots = new Dictionary<Sprite, CInventoryUIObject>();
			RequiredResourcesList resources = RequiredResourcesList.Get();
			foreach (Sprite sprite in resources.baseResources.Concat(resources.additionalResources).Where(ResourceList.IsNeedShow))
			{
				GameObject slot = Instantiate(slotTemplate, transform);
				slot.transform.localPosition = slotTemplate.transform.localPosition + slotStep * slots.Count;
				slot.SetActive(true);
				var inventoryObject = new CInventoryUIObject(slot, disableOnZero);
				inventoryObject.SetIconSprite(sprite);
				slots.Add(sprite, inventoryObject);
			}
		}

		public void ChangeInventoryObject(Sprite sprite, int count)
		{
			CInventoryUIObject slot;
			if (!slots.TryGetValue(sprite, out slot))
				return;
			// A slot that was emptied with disableOnZero has dropped its icon.
			slot.SetIconSprite(sprite);
			slot.ChangeCount(count);
		}

		/// <summary>
		/// The slot's position, or this part's for a resource without a slot.
		/// </summary>
		public Vector3 GetPosition(Sprite sprite)
		{
			CInventoryUIObject slot;
			return slots.TryGetValue(sprite, out slot) ? (Vector3)slot.GetPosition() : transform.position;
		}
	}
}

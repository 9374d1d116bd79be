using System.Collections.Generic;
using UnityEngine;

namespace game
{
	/// <summary>
	/// A UI panel. Shown panels form a stack: the one opened last is the current one. A panel
	/// that is shown when the scene starts counts as opened.
	/// </summary>
	public class Panel : MonoBehaviour
	{
		static readonly List<Panel> openPanels = new List<Panel>();

		public bool IsCurrent => openPanels.Count > 0 && openPanels[openPanels.Count - 1] == this;

		protected void OnEnable()
		{
			if (!openPanels.Contains(this))
				openPanels.Add(this);
		}

		protected void OnDisable()
		{
			openPanels.Remove(this);
		}

		/// <summary>
		/// Shows the panel above the others and makes it the current one.
		/// </summary>
		public void Open()
		{
			gameObject.SetActive(true);
			openPanels.Remove(this);
			openPanels.Add(this);
		}

		/// <summary>
		/// Hides the panel; the one opened before it becomes current again.
		/// </summary>
		public virtual void Close()
		{
			openPanels.Remove(this);
			gameObject.SetActive(false);
		}
	}
}

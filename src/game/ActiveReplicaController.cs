using UnityEngine;
using UnityEngine.UI;

namespace game
{
	/// <summary>
	/// Shows dialog lines on two sides in turn. Each side is a child, "left" and "right", with a
	/// Text child "text" for the line and a Text child "name" for the speaker.
	/// </summary>
	public class ActiveReplicaController : MonoBehaviour
	{
		bool isLeftNext = true;

		public void SetFirstSide(bool isLeft)
		{
			isLeftNext = isLeft;
		}

		/// <summary>
		/// The speaker's name is the text of speaker + "_name".
		/// </summary>
		public void SetReplica(string text, string speaker)
		{
			Transform side = transform.Find(isLeftNext ? "left" : "right");
			transform.Find(isLeftNext ? "right" : "left").gameObject.SetActive(false);
			side.gameObject.SetActive(true);
			side.Find("text").GetComponent<Text>().text = text;
			side.Find("name").GetComponent<Text>().text = TextReplaceController.GetTextByKey(speaker + "_name");
			isLeftNext = !isLeftNext;
		}
	}
}

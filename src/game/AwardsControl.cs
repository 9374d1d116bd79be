/*
 * Each time the object is enabled, walks every Award below it, inactive ones included. For each
 * award it reads the player's stored value, sets up colour and tooltip text, and reports how many
 * tiers at each nesting depth are complete. The list of unfinished awards in
 * CInGameAwards.Achievments is built only while that list is still null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
	public class AwardsControl : MonoBehaviour
	{
		bool isFirstTime = true;

		private void Awake()
		{
            
		}

		void OnEnable()
		{
			SetAwardsValue(CInGameAwards.Achievments == null);
		}

		public void SetAwardsValue(bool setGlobalAchievment)
		{
			var awards = new List<Award>(gameObject.GetComponentsInChildren<Award>(true));
			if (setGlobalAchievment)
				CInGameAwards.Achievments = new List<Achievment>(awards.Count);
			var buble = GetComponentInChildren<AwardBubble>();
			var count = new int[4];
			char[] diff = { '_', 'a', 'b', 'c' };
			foreach (var award in awards)
			{
				if (!award) continue;
				var parentComponentsCount = award.ParentStart(buble);
				// A name such as "trees|2" gives textName "trees_2" for text keys and achName
				// "trees" for the profile value.
				var textName = award.name.Replace('|', '_');

				string achName = award.name;

				if (achName.IndexOf('|') >= 0)
					achName = achName.Remove(achName.LastIndexOf('|'));

				int count_from_player = ProfileManager.GetProperty(achName);
				var incompleteAwards = award.SetRichedValue(count_from_player);
				if (incompleteAwards <= 0)
				{
					// parentComponentsCount is 1 to 3 here and indexes both count and diff; the
					// running count for that depth is reported as ach_stars_a, _b or _c.
					count[parentComponentsCount]++;
					ChangeAchivment(string.Format("ach_stars_{0}", diff[parentComponentsCount]), count[parentComponentsCount]);
				}
				var requiredCount = TextReplaceController.GetCulturedNumber(incompleteAwards);

				var award_tip_text = TextReplaceController.GetTextByKey(textName + "_text");
				// When the looked-up text still contains textName, falls back to the achName key
				// with the required number as parameter.
				if (award_tip_text.Contains(textName))
					award_tip_text = TextReplaceController.GetTextWithParameter(achName + "_text", requiredCount);

				var award_tip_name = TextReplaceController.GetTextByKey(textName + "_name");
				if (award_tip_name.Contains(textName))
					award_tip_name = TextReplaceController.GetTextByKey(achName + "_name");


				var reward_tip = incompleteAwards <= 0 ? "" : TextReplaceController.GetTextWithParameter("Collected", TextReplaceController.GetCulturedNumber(count_from_player) + "/" + requiredCount);
				award.SetFullTipText(
						award_tip_name,
						award_tip_text,
						reward_tip);
				var award_sprite = award.GetSprite();

				if (setGlobalAchievment && incompleteAwards != 0)
				{
					CInGameAwards.Achievments.Add(new Achievment(achName, Mathf.Abs(incompleteAwards), award_sprite, award_tip_name, textName));
				}
			}
		}

		/// <summary>
		/// Reports only growth over the stored value: stored 2 and count 3 adds 1 progress and
		/// stores 3, so re-enabling the board does not count the same tiers twice.
		/// </summary>
		void ChangeAchivment(string achName, int count)
		{
			var delta = count - ProfileManager.GetProperty(achName);
			if (delta > 0)
			{
				CInGameAwards.Instance.AddProgress(achName, delta);
				ProfileManager.SetProperty(achName, count);
			}
		}


	}
}

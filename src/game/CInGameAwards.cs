/*
 * Tracks achievement progress during a level and shows a sliding notice when one completes. Counts
 * collected this level sit in level_awards and are added to the profile totals by SaveResults.
 * CheckAchievment compares level plus profile totals with each matching entry of the static
 * Achievments list. Completed entries queue on a panel looked up by name after Level, Bonus or Map
 * scenes load, and one coroutine shows them in turn in unscaled time.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace game
{
	/// <summary>
	/// A struct, so list elements are copies and a change must be written back into the list to
	/// last.
	/// </summary>
	public struct Achievment
	{
		public string Need;
		public int NeedCount;

		public Sprite Image;
		public string Name;
		public bool isComplete;

		public string Key;

		public Achievment(string _need, int _needCount, Sprite _image, string _name, string _key)
		{
			Need = _need;
			NeedCount = _needCount;
			Image = _image;
			Name = _name;
			isComplete = false;
			Key = _key;
		}
	}

	public class CInGameAwards : MonoBehaviour
	{
		public static CInGameAwards Instance { get; private set; }
		public static List<Achievment> Achievments;
		private float showTime = 3f;
		private float saveTime = 0.2f;
		private StringBuilder stringBuilder = new StringBuilder();
		private Dictionary<string, int> level_awards;

		//=================
		RectTransform achievmentPanel;

		//=================
		private void OnEnable()
		{
			Instance = this;
			ShowAchievmentQuene = new List<Achievment>();
			award_medal_image = new List<string>();

            // Only these keys are counted, since AddProgress ignores any other name; the table is
            // rebuilt on every OnEnable, so each enable starts from zero.
            level_awards = new Dictionary<string, int>
            {
				//типо квест
                {"ach_road_1", 0},
                {"ach_wigwam", 0},
                {"ach_city", 0},
                {"ach_garden", 0},
                {"ach_bandit", 0},
                {"ach_tir", 0},
                {"ach_owl", 0},
                {"ach_road_2", 0},

                //ресурсы
                {"ach_food", 0},
                {"ach_wood", 0},
                {"ach_stone", 0},
                {"ach_gold", 0},
                {"ach_letter", 0},
                {"ach_package", 0},
                {"ach_TNT", 0},
                {"ach_tools", 0},

                //выставка и его характеристики
                {"ach_exhibition", 0},
                {"ach_exhibition_c", 0},

                //сложность уровней
                {"ach_levels_1_a", 0},
                {"ach_levels_1_b", 0},
                {"ach_levels_1_c", 0},
                {"ach_levels_2_a", 0},
                {"ach_levels_2_b", 0},
                {"ach_levels_2_c", 0},
                {"ach_levels_3_a", 0},
                {"ach_levels_3_b", 0},
                {"ach_levels_3_c", 0},
                {"ach_levels_4_a", 0},
                {"ach_levels_4_b", 0},
                {"ach_levels_4_c", 0},
                {"ach_levels_5_a", 0},
                {"ach_levels_5_b", 0},
                {"ach_levels_5_c", 0},
                {"ach_levels_6_a", 0},
                {"ach_levels_6_b", 0},
                {"ach_levels_6_c", 0},

                {"ach_ce_a", 0},
                {"ach_ce_b", 0},
                {"ach_ce_c", 0},
                
                //Звёзды
                {"ach_stars_a",0},
                {"ach_stars_b",0},
                {"ach_stars_c", 0},
            };

            // Paired with the removal in OnDisable so a disabled instance gets no scene callbacks.
            SceneManager.sceneLoaded += OnLevelFinishedLoading;
		}

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnLevelFinishedLoading;
        }

		//-----------------
        public void SaveResults()
        {
			// Level counts are added to the stored totals and then zeroed, so a second call does
			// not count the same progress again.
			foreach(var pair in level_awards)
			{
				ProfileManager.SetProperty(pair.Key, ProfileManager.GetProperty(pair.Key)+ pair.Value);
			}
			level_awards.Keys.ToList().ForEach(k =>level_awards[k] = 0);
			ProfileManager.SaveProfile();
		}
		private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
		{
			if (scene.name.Contains("Level") || scene.name.Contains("Bonus"))
			{
				GameObject readyPanel = GameObject.Find("AchievmentPanel");
				// With no panel found, the previous reference is kept.
				if (readyPanel == null) return;
				achievmentPanel = readyPanel.GetComponent<RectTransform>();
			}
			if (scene.name.Contains("Map"))
			{
				AwardsControl awardsControl = scene.GetRootGameObjects().SelectMany(o => o.GetComponentsInChildren<AwardsControl>(true)).FirstOrDefault(c => c != null);
				awardsControl.SetAwardsValue(true);

                GameObject readyPanel = GameObject.Find("AchievmentPanel");
                if (readyPanel == null) return;
                achievmentPanel = readyPanel.GetComponent<RectTransform>();
            }
		}

		//----------------
		public void AddProgress(ResourceList resList, bool isAddHiden = false)
		{
			foreach (var resource in resList)
			{
				// Only resources whose shown flag differs from isAddHiden pass: false handles
				// shown resources, true handles hidden ones.
				if (ResourceList.IsNeedShow(resource.Key) != isAddHiden)
				{
					if (resource.Key.name == "farmer_stroke" || resource.Key.name == "indian_stroke")
					{
						AddProgress("ach_people", resource.Value);
						continue;
					}
					if (resource.Key.name == "train_load_objective")
					{
						AddProgress("ach_road_1", resource.Value);
						continue;
					}
					// Hidden resources use their sprite name unchanged as the counter key.
					if (!ResourceList.IsNeedShow(resource.Key))
					{
						AddProgress(resource.Key.name, resource.Value);
						continue;
					}

					// Shown resources map to "ach_" plus the sprite name without "_res", e.g.
					// "wood_res" becomes "ach_wood".
					stringBuilder.Clear().Append("ach_").Append(resource.Key.name).Replace("_res", "");
					AddProgress(stringBuilder.ToString(), resource.Value);
				}
			}
		}

		//------------------
		public void AddProgress(string _name, int _count)
		{
			if (!level_awards.ContainsKey(_name)) return;

			level_awards[_name] += _count;
			CheckAchievment(_name);
		}

		//------------------
		public void CheckAchievment(string _name)
		{
			// The counter was already raised by AddProgress, so progress still counts here; only
			// the completion check is skipped.
			if (achievmentPanel == null)
				return;
			if (Achievments == null)
				return;
			for (int i = 0; i < Achievments.Count; i++)
			{
				Achievment achievment = Achievments[i];
				if (_name != achievment.Need)
					continue;

				int levelResources = level_awards[_name];
				int bigProfileResources = ProfileManager.GetProperty(_name);
				if (achievment.isComplete)
					continue;
				// Example: NeedCount 10, profile 7 and level 4 give 11, so it completes, the
				// profile stores 11 and the level counter drops to 0 so SaveResults won't add
				// those 4 again.
				if (achievment.NeedCount > levelResources + bigProfileResources)
					continue;

				achievment.isComplete = true;
				Achievments[i] = achievment;

				ProfileManager.SetProperty(_name, levelResources + bigProfileResources);
				ProfileManager.SaveProfile();

				level_awards[_name] = 0;

				ShowPanel(achievment, achievmentPanel);
			}
		}

        private void ShowPanel(Achievment achiev, RectTransform panel)
        {
			ShowAchievmentQuene.Add(achiev);
			// A coroutine starts only when the queue goes from empty to one entry; entries added
			// while it runs join that loop.
			if (ShowAchievmentQuene.Count == 1)
				StartCoroutine(QueneShowAchievments(ShowAchievmentQuene, panel));
        }


        //-----------------
        List<Achievment> ShowAchievmentQuene;
		IEnumerator QueneShowAchievments(List<Achievment> showAchievmentQuene, RectTransform panel)
		{
			while (showAchievmentQuene.Count > 0)
			{
				yield return MovePanel(showAchievmentQuene[0], panel);
				yield return null;
				// The entry is removed only after its animation, keeping the count above zero
				// meanwhile so ShowPanel starts no second coroutine.
				showAchievmentQuene.RemoveAt(0);
			}
			//------
			yield return null;
		}
		IEnumerator MovePanel(Achievment achiev, RectTransform panel)
		{
			// The 3 s show time splits into three 1 s parts: slide up, hold, slide down.
			float timePart = showTime/3f;
			panel.transform.GetChild(0).GetComponent<Image>().sprite = achiev.Image;
			// The icon goes to the panel's first child image and the name to its second Text in
			// hierarchy order.
			panel.GetComponentsInChildren<Text>()[1].text = achiev.Name;
			yield return null;
			yield return null;
			// The panel rises by its own height, and all timing uses unscaled or realtime clocks
			// so the notice moves even when timeScale is 0.
			Vector2 minVector = panel.anchoredPosition, maxVector = minVector + new Vector2(0f, panel.sizeDelta.y);
			float t = 0f;
			while (t < timePart)
			{
				panel.anchoredPosition = Vector2.Lerp(minVector, maxVector, t/timePart);
				yield return null;
				t += Time.unscaledDeltaTime;
			}
			panel.anchoredPosition = maxVector;

			yield return new WaitForSecondsRealtime(timePart);
			//------
			t = Time.unscaledDeltaTime;
			while (t < timePart)
			{
				panel.anchoredPosition = Vector2.Lerp(maxVector, minVector, t/timePart);
				yield return null;
				t += Time.unscaledDeltaTime;
			}
			panel.anchoredPosition = minVector;
		}
		//----------
		public List<string> award_medal_image;
	}
}

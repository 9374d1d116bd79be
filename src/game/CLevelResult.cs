/*
 * Fills the end-of-level result panel: it saves award progress, shows the level name and play
 * time, stores the best medal for the level in the profile, and animates the earned stars before
 * showing the owl if the profile's owl flag for this level is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CLevelResult : MonoBehaviour
    {
		readonly int StarsCount = 3;
        public Text title;
        public Text time_text;

        public void show()
        {
            GetComponent<Panel>().Open();
			if(CInGameAwards.Instance)
			{
				CInGameAwards.Instance.SaveResults();
			}

			int levelNumber = GameController.CurrentLevelNumber;

            title.text = TextReplaceController.GetLevelName(levelNumber);
            int _time = 0;
            int _medal = 0;
            if (CLevelTiming.Instance)
            {
                // The time includes any shifts made through ChangeCurentTimer; with neither timer
                // present, time and medal stay 0.
                _time = (int)(CLevelTiming.Instance.game_main_timer + CLevelTiming.Instance.externalChangedTime);
                _medal = CLevelTiming.Instance.medal;
            }
			else if (transform.parent.GetComponent<Majong.MajongTimer>())
			{
                _time = (int)transform.parent.GetComponent<Majong.MajongTimer>().FullTime;
                _medal = transform.parent.GetComponent<Majong.MajongTimer>().Medal;
			}
            // Seconds become minutes and two-digit seconds, e.g. 125 gives "2:05".
            string s_time = string.Format("{0}:{1:00}", _time / 60, _time %  60);
            time_text.text = TextReplaceController.GetTextWithParameter("Time", s_time);
            // At least one star is given, and the profile keeps only the highest medal reached on
            // the level.
            if (_medal <= 0) _medal = 1;

			var level_key = $"level{levelNumber }_medal";
			var old_medal = ProfileManager.GetProperty(level_key);
			if(_medal > old_medal)
			{
				ProfileManager.SetProperty(level_key, _medal);
			}

            ProfileManager.SaveProfile();
            OwlHolder owlHolder = transform.Find("all").Find("Content").Find("OwlPaper").Find("Owl").GetComponent<Image>().GetComponentInParent<OwlHolder>();
            owlHolder.LoadOwl("Owl/owl_" + levelNumber);

            if (ProfileManager.GetProperty($"Owl_{levelNumber}") == 0)
            {
                // A null holder tells StarAnimation not to reveal the owl.
                owlHolder = null;
            }
            StartCoroutine(StarAnimation(_medal, owlHolder));
        }

		IEnumerator StarAnimation(int medal, OwlHolder owlHolder)
		{
			var medals = transform.Find("all").Find("Content").Find("medals");

			for(int i=0;i<StarsCount;i++)
			{
				var isEarned = i < medal;
				medals.GetChild(i).gameObject.SetActive(isEarned);
				// Each earned star waits one real second, so the animation runs even while
				// timeScale is 0.
				yield return new WaitForSecondsRealtime(isEarned? 1f: 0f);
			}
			if(owlHolder)
			{
				owlHolder.SetOwlActive(true);
			}
		}

	}
}

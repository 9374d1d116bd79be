/*
 * Runs the level clock and the medal countdown. From three medals, each medal has its own limit
 * counted from when the previous one was lost; its image drains, and at zero the medal drops with
 * sound and animation. On easy difficulty only the plain clock runs and the medal UI is hidden.
 * Other code can shift the countdown or play a freeze overlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CLevelTiming : MonoBehaviour
    {
		//public
		public static CLevelTiming Instance { get; private set; }
		public float game_main_timer { get; private set; }
		public float externalChangedTime { get; private set; }
		public int medal{ get; private set; }
		public Image[] medalImages;
		public Image freezeImage;
		public Animator snowParticle, whistleAnimator;
		public Animator[] medalAnimator;
		bool isRelaxMode;

		public AudioClip Timeout;
		AudioSource audioSource;

		private void OnEnable()
		{
			Instance = this;
		}


		/// <summary>
		/// Indexed by medal - 1: the third medal uses CLevelConfig.Gold_time, the second 80 s and
		/// the first 60 s.
		/// </summary>
		float[] timers = new float[3];

		private void Start()
		{
			medal = 3;
			audioSource = gameObject.AddComponent<AudioSource>();
			externalChangedTime = 0f;

			timers[0] = 60f;
            timers[1] = 80f;
            timers[2] = CLevelConfig.Gold_time;

			isRelaxMode = ProfileManager.IsExist() ? ProfileManager.CurrentProfileDifficulty == DIFFICULTY_NAMES.EASY : false;
			StartCoroutine(DelayedStart());
			if (!isRelaxMode) return;
			for (int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}
		}

		IEnumerator DelayedStart()
		{
			// Update stays off for two frames and while timeScale is 0, so neither timer starts
			// while the level opens paused.
			enabled = false;
			Debug.Log("_______________Time Off");
			yield return null;
			yield return null;
			while(Time.timeScale <= 0f) yield return null;
            Debug.Log("_______________Time On");
			enabled = true;
		}

		//--------
		float gameCurrentTimer;
		public void StopTimer()
		{
			isRelaxMode = true;
			// The level time stops too.
			enabled = false;
		}
		void Update()
		{
			game_main_timer += Time.deltaTime;
			if (isRelaxMode)
				return;

			gameCurrentTimer += Time.deltaTime;
			// With no medals left nextMedal is -1 and only the level clock keeps running.
			int nextMedal = medal - 1;
			if (nextMedal < 0)
				return;

			float maxTime = timers[nextMedal];

			// Fill is time left over the limit and is only ever lowered, e.g. a 120 s gold limit
			// reads 0.75 after 30 s.
			float needImageFull = (maxTime - gameCurrentTimer) / maxTime;
			if (medalImages[nextMedal].fillAmount > needImageFull)
				medalImages[nextMedal].fillAmount = needImageFull;
			if (needImageFull > 0)
				return;

			SoundManager.StartSound(this, audioSource, Timeout, 0f);
			medalImages[nextMedal].gameObject.SetActive(false);
			if (medalAnimator[nextMedal]) medalAnimator[nextMedal].enabled = true;
            whistleAnimator.SetTrigger("toto");
            GetComponent<AnimationHelper>().StartSoundWithDalay(0, 1f);

			medal--;
			// The next medal's countdown starts again from zero.
			gameCurrentTimer = 0f;

		}

		public void ChangeCurentTimer(float delta)
		{
			// A positive delta brings the next medal loss closer and is also added to the time
			// shown on the result screen.
			gameCurrentTimer += delta;
			externalChangedTime += delta;
		}
		//====================================
		public IEnumerator setFreezePause(float delta)
		{
			Color _color = freezeImage.color;
			snowParticle.SetBool("isWorking", true);

            for (float f = 0f; f <= 1f; f += Time.deltaTime)
			{
				_color.a = f;
				freezeImage.color = _color;
				yield return null;
			}
			// The overlay fades in over about one second and out over another, so the whole effect
			// lasts about delta seconds; the countdown is not changed here.
			yield return new WaitForSeconds(delta - 2f);
			snowParticle.SetBool("isWorking", false);

            for (float f = 1f; f >= 0f; f -= Time.deltaTime)
            {
                _color.a = f;
                freezeImage.color = _color;
                yield return null;
            }
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using BangGame;
using Example;
using MiniGame;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// What both minigame scenes hold: camera, star score, timer, result panel and a play button.
	/// </summary>
	static class MiniScene
	{
		public static GameObject Root(string name)
		{
			new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
			return new GameObject(name);
		}

		public static void Parts(GameObject parent, int gold, string result, UnityAction play)
		{
			// Animator 0 is the score's own; silver, gold and duck follow.
			var score = LevelScene.Ui("StarScore", parent);
			score.AddComponent<Animator>();
			foreach (string star in new[] { "silver", "gold", "duck" })
				LevelScene.Ui(star, score).AddComponent<Animator>();
			LevelScene.Ui("count", score).AddComponent<Text>();
			score.AddComponent<StarScore>().NeedToGold = gold;
			LevelScene.Ui("time", LevelScene.Ui("Timer", parent).AddComponent<CountDownTimer>().gameObject).AddComponent<Text>();
			var panel = LevelScene.Ui(result, parent);
			panel.AddComponent<ResultPanel>();
			var medals = LevelScene.Ui("medals", panel);
			LevelScene.Ui("silver", medals);
			LevelScene.Ui("gold", medals);
			panel.SetActive(false);
			LevelScene.Ui("play_button", parent).AddComponent<Button>().onClick.AddListener(play);
		}

		public static void Play()
		{
			Engine.Frame();
			GameObject.Find("play_button").GetComponent<Button>().onClick.Invoke();
		}

		public static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

		// Medals shown on the result panel; null while it is hidden.
		public static int? Medals() => GameObject.Find("medals")?.GetComponentsInChildren<Transform>().Length - 1;

		// The removal a target's Effect plays in the prefab.
		public static void Dead(this Target target) => target.MoveOnDead(1);
	}

	/// <summary>
	/// J17: the shooting minigame, a scene of its own.
	/// </summary>
	public class ShootingGameTests : EngineTest
	{
		// Prefabs by pattern digit: 1 a target, 2 a blast resistant bomb, 3 a shooting target.
		static void Scene(int gold, int slots, params int[] pattern)
		{
			Load("BangGame", () =>
			{
				var root = MiniScene.Root("BangGame");
				var game = root.AddComponent<BangGameController>();
				MiniScene.Parts(LevelScene.Ui("Minigame_Interface", root), gold, "level_result_panel", game.Play);
				var prefabs = new GameObject("Prefabs");
				prefabs.SetActive(false);
				var bang = new GameObject("Bang");
				bang.transform.SetParent(prefabs.transform);
				LevelScene.SetField(game, "prefabBang", bang);
				var controller = root.AddComponent<TargetController>();
				new GameObject("Targets").transform.SetParent(root.transform);
				controller.Pattern = pattern.ToList();
				for (int i = 0; i < slots; i++)
				{
					controller.Positions.Add(new GameObject("slot").transform);
					controller.Positions[i].position = new Vector3(2 * i - 5, -2);
				}
				controller.TargetPrefab = new List<Target>();
				foreach (var target in new Target[] { new GameObject("target").AddComponent<Target>(), new GameObject("bomb").AddComponent<Target>(), new GameObject("shooter").AddComponent<ShootingTarget>() })
				{
					target.transform.SetParent(prefabs.transform);
					target.gameObject.AddComponent<BoxCollider2D>();
					target.gameObject.AddComponent<Animator>();
					target.gameObject.AddComponent<AnimationHelper>().clips = new AudioClip[2];
					target.isBlastResist = target.name == "bomb";
					target.Effect = new UnityEvent();
					target.Effect.AddListener(target.isBlastResist ? (UnityAction)target.Blasting : () => game.ChangeScore(1));
					// A hit shooter falls where it stands; the others slide away.
					if (!(target is ShootingTarget))
						target.Effect.AddListener(target.Dead);
					controller.TargetPrefab.Add(target);
				}
			});
		}

		static void HitOne(System.Func<Target, bool> which) => Click(Object.FindObjectsOfType<Target>().First(t => t.GetComponent<Collider2D>().enabled && which(t)).transform.position);

		[Fact]
		public void PlayHitTargetsToGoldShowsGoldResult()
		{
			Scene(3, 3, 111);
			// Slots of twice the size: the targets rise twice as far in the same second.
			foreach (var slot in Object.FindObjectOfType<TargetController>().Positions)
				slot.localScale = Vector3.one * 2;
			MiniScene.Play();
			Assert.Equal("1:40", MiniScene.Text("time"));
			Engine.Run(1.5f);
			Assert.All(Object.FindObjectsOfType<Target>(), t => Assert.Equal(0, t.transform.position.y, 3));
			Click(new Vector3(7, 0));
			Assert.Null(GameObject.Find("Bang(Clone)"));
			for (int i = 0; i < 3; i++)
				HitOne(t => true);

			Assert.Equal("3", MiniScene.Text("count"));
			Assert.NotNull(GameObject.Find("Bang(Clone)"));
			Assert.Null(MiniScene.Medals());
			Engine.Run(1.1f);
			Assert.Equal(0, Time.timeScale);
			Assert.Equal(2, MiniScene.Medals());
		}

		[Fact]
		public void UnhitShootersCostTimeUntilTimeoutShowsSilver()
		{
			game.ProfileManager.SetProperty("Difficulty", (int)game.DIFFICULTY_NAMES.HARD);
			Scene(11, 6, 333333);
			MiniScene.Play();
			Assert.Equal("1:25", MiniScene.Text("time"));
			Engine.Run(1.3f);
			HitOne(t => true);
			Engine.Run(3.2f);
			// 85 - 4.5 s played - 5 shooters that left unhit * 5 s
			Assert.Equal("0:56", MiniScene.Text("time"));

			Engine.Run(12);
			Assert.Equal(0, Time.timeScale);
			Assert.Equal("0:00", MiniScene.Text("time"));
			Assert.Equal(1, MiniScene.Medals());
		}

		[Fact]
		public void WaveFillsOnlyFreeSlotsAndBombBlastsTheOthers()
		{
			game.ProfileManager.SetProperty("Difficulty", (int)game.DIFFICULTY_NAMES.EASY);
			Scene(20, 3, 11112, 1, 101);
			MiniScene.Play();
			Assert.Null(GameObject.Find("time"));
			Engine.Run(2.1f);
			var targets = Object.FindObjectsOfType<Target>();
			Assert.Equal(3, targets.Length);
			Assert.Equal(3, targets.Select(t => t.transform.position.x).Distinct().Count());

			HitOne(t => !t.isBlastResist);
			Assert.Equal("1", MiniScene.Text("count"));
			// The blast passes over the target already hit.
			HitOne(t => t.isBlastResist);
			Assert.Equal("2", MiniScene.Text("count"));
			Assert.All(targets, t => Assert.False(t.GetComponent<Collider2D>().enabled));

			// The third wave, on the freed slots: 101 ends at its zero, after one target.
			Engine.Run(2);
			Assert.Equal(4, Object.FindObjectsOfType<Target>().Length);
		}
	}
}

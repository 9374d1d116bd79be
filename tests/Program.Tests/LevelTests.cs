/*
 * Tests the example's level end to end: the start texts and stock, clicking the sawmill through
 * its work cycle, timer medals, the result panel, difficulty, the end-of-level dialog, and a
 * result shown under a Majong timer. Each test loads or starts the level, drives it with clicks
 * and Engine.Run, and reads UI texts by object name, inventory counts and saved profile medals.
 */
using System.Linq;
using Example;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// J1 to J3 through the example's level: start and objectives, the work cycle, timer, medals
	/// and result panel.
	/// </summary>
	public class LevelTests : EngineTest
	{
		/// <summary>
		/// Trimmed text of the object found by that name.
		/// </summary>
		static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text.Trim();

		[Fact]
		public void LevelStartsWithResourcesObjectivesAndStartPanel()
		{
			// A third goal, met at the start, has no text slot.
			Load(LevelScene.Name, () =>
			{
				LevelScene.Build();
				// A 10-gold objective, already covered by the 30 starting gold.
				GameObject.Find("LevelConfig").GetComponent<CLevelConfig>().objectives.Add(new Objective { inventoryName = LevelScene.Gold, needCount = 10 });
			});
			Engine.Frame();

			Assert.Equal("Level 1", Text("level_number_text"));
			Assert.Equal("Collect 15 wood", Text("objective0"));
			Assert.Equal("Build 1 sawmill", Text("objective1"));
			Assert.Equal(30, CLevelController.Instance.GetInventoryObjectCount(LevelScene.Gold));
			Assert.True(GameObject.Find("StartPanel").GetComponent<StartPanel>().IsCurrent);
			Assert.True(CLevelController.Instance.IsUIPanelVisible());
			// The sawmill's place is the road point nearest (4,-2).
			Assert.Same(CWaypoints.Instance.GetNearPoint(new Vector3(4, -2)), LevelScene.Sawmill.PlacePos);
		}

		/// <summary>
		/// Counts the active children of the medals object, which is the number of medals shown.
		/// </summary>
		static int Medals() => GameObject.Find("medals").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);

		[Fact]
		public void ClickedBuildingIsWorkedAndItsIncomeCompletesTheLevel()
		{
			StartLevel();
			Click(LevelScene.Sawmill.transform.position);
			// Starting the sawmill's work costs 10 of the 30 starting gold.
			Assert.Equal(20, CLevelController.Instance.GetInventoryObjectCount(LevelScene.Gold));

			// Half a second in, units are walking. At 4.5 s the sawmill is in its work state, two
			// income piles lie on the map, the sawmill objective is done and no wood is counted
			// yet.
			Engine.Run(0.5f);
			Assert.Contains(LevelScene.Units, u => u.isMoving);
			Engine.Run(4f);
			Assert.Equal("work", LevelScene.Sawmill.CurrentState.StateName);
			Assert.Contains(LevelScene.Units, u => (u.transform.position - new Vector3(0, -1.5f)).magnitude > 3.5f);
			Assert.Equal(2, Object.FindObjectsOfType<GetIncomController>().Length);
			Assert.Equal("Build 1 sawmill", Text("objective1"));
			Assert.NotNull(GameObject.Find("objective1/done"));
			Assert.Null(GameObject.Find("objective0/done"));
			Assert.Equal(0, CLevelController.Instance.GetInventoryObjectCount(LevelScene.Wood));

			// Another 6.5 s: the piles are gone and the 15 wood the first objective needs is in
			// stock.
			Engine.Run(6.5f);
			Assert.Empty(Object.FindObjectsOfType<GetIncomController>());
			Assert.Equal(15, CLevelController.Instance.GetInventoryObjectCount(LevelScene.Wood));
			Assert.Contains(GameObject.Find("Inventory").GetComponentsInChildren<Text>(), t => t.text == "15");
			Assert.NotNull(GameObject.Find("objective0/done"));
			// Six more seconds bring up the result panel with 3 medals, which are also saved for
			// level 1.
			Engine.Run(6f, 0.1f);
			Assert.Equal("Level 1", Text("title"));
			Assert.Equal(3, Medals());
			Assert.Equal(3, ProfileManager.GetLevelMedal(1));
		}

		[Fact]
		public void ClickNeedingMoreWorkersThanTheLevelHasAlarmsTheCastle()
		{
			StartLevel(() =>
			{
				// Adding the first required worker twice more makes the state need three of it,
				// and the click must then be refused.
				var workers = LevelScene.Sawmill.GetComponent<StateController>().GetStates[0].RequiredWorkers;
				workers.Add(workers[0]);
				workers.Add(workers[0]);
			});
			Click(LevelScene.Sawmill.transform.position);

			// A refused click tints the castle, takes no gold and moves no unit.
			Assert.NotEqual(Color.white, LevelScene.Castle.mainImage.GetComponent<SpriteRenderer>().color);
			Assert.Equal(30, CLevelController.Instance.GetInventoryObjectCount(LevelScene.Gold));
			Assert.DoesNotContain(LevelScene.Units, u => u.isMoving);
		}

		[Fact]
		public void CompletedLevelLetsGoOfAWorkerWaitingForAnotherType()
		{
			CUnit wizard = null;
			StartLevel(() =>
			{
				// A wizard requirement goes first, and a copy of the first unit is made a wizard
				// with speed 0.2. After 3 s a worker is working while the wizard is still on its
				// way.
				LevelScene.Sawmill.GetComponent<StateController>().GetStates[0].RequiredWorkers.Insert(0, new RequiredWorker { workerType = E_PEOPLE_TYPE.E_WIZARD });
				wizard = Object.Instantiate(LevelScene.Units[0], LevelScene.Units[0].transform.parent);
				LevelScene.SetField(wizard, "workerType", E_PEOPLE_TYPE.E_WIZARD);
				wizard.speed = 0.2f;
			});
			Click(LevelScene.Sawmill.transform.position);
			Engine.Run(3f);
			Assert.Contains(LevelScene.Units, u => u.IsWorking);

			// Completing the level releases every unit, the wizard included: none is working or
			// has a target.
			CLevelController.Instance.SetLevelComplete();
			Assert.DoesNotContain(LevelScene.Units, u => u.IsWorking || u.Target != null);
			Assert.Null(wizard.Target);
		}

		[Fact]
		public void TimerLosesMedalsStageByStageAndTheResultKeepsTheBetterSavedMedal()
		{
			// The saved medal 3 is better than the 2 this run earns, so the saved value stays 3.
			// Owl_1 set to 1 is expected to enable the Owl image in the result.
			ProfileManager.SetProperty("level1_medal", 3);
			ProfileManager.SetProperty("Owl_1", 1);
			// gold_time is 5 seconds. By 5.5 s the third medal is lost and the whistle triggered.
			// By 62.5 s two medals remain, the second filled between 0.25 and 0.31.
			StartLevel(() => Object.FindObjectOfType<CLevelConfig>().gold_time = 5);
			var timer = CLevelTiming.Instance;

			Engine.Run(5.5f, 0.1f);
			Assert.Equal(2, timer.medal);
			Assert.False(timer.medalImages[2].gameObject.activeSelf);
			Assert.True(timer.whistleAnimator.IsTriggerSet("toto"));
			Engine.Run(57f, 0.1f);
			Assert.Equal(2, timer.medal);
			Assert.InRange(timer.medalImages[1].fillAmount, 0.25f, 0.31f);

			CLevelController.Instance.SetLevelComplete();
			Engine.Run(6f, 0.1f);
			// Completing at about 62.5 s gives a time text starting "1:0".
			Assert.StartsWith("Time: 1:0", Text("time_text"));
			Assert.Equal(2, Medals());
			Assert.Equal(3, ProfileManager.GetLevelMedal(1));
			Assert.True(GameObject.Find("Owl").GetComponent<Image>().enabled);
		}

		[Fact]
		public void EasyDifficultyKeepsMedalsAndHidesTheMedalBar()
		{
			// Difficulty is saved before the level starts. With gold_time 1, after 3 s all three
			// medals remain, the medal bar is hidden and the no-timer background replaces the
			// timer one.
			ProfileManager.SetProperty("Difficulty", (int)DIFFICULTY_NAMES.EASY);
			ProfileManager.SaveProfile();
			StartLevel(() => Object.FindObjectOfType<CLevelConfig>().gold_time = 1);
			Engine.Run(3f, 0.1f);

			Assert.Equal(3, CLevelTiming.Instance.medal);
			Assert.False(CLevelTiming.Instance.medalImages[0].gameObject.activeInHierarchy);
			Assert.Null(GameObject.Find("bg_top_timer"));
			Assert.NotNull(GameObject.Find("bg_top_no_timer"));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void EndLevelDialogWaitsUntilThePauseEnds(bool paused)
		{
			StartLevel(() =>
			{
				var info = ScriptableObject.CreateInstance<LevelDialog>();
				info.dialogKey = "Dialog1_";
				info.dialogSpeakers.Add("king");
				GameObject.Find("Level").AddComponent<InGameDialog>().endLevelDialog = info;
			});
			// In the paused case no dialog appears on the frame after SetLevelComplete. It shows
			// once time runs again, and then pauses time itself.
			Time.timeScale = paused ? 0 : 1;
			CLevelController.Instance.SetLevelComplete();
			if (paused)
			{
				Engine.Frame();
				Assert.Null(GameObject.Find("DialogPanel"));
				Time.timeScale = 1;
			}
			Engine.Frame();
			Assert.Equal("Welcome to the valley", GameObject.Find("DialogPanel").transform.Find("right/text").GetComponent<Text>().text);
			Assert.Equal(0, Time.timeScale);
		}

		[Fact]
		public void ResultUnderAMajongTimerShowsThatTimersTimeAndMedal()
		{
			// Level2 holds only a Majong board with a 1-second gold time and a result panel.
			// Showing the result after about 2.05 s gives 0:02 and two medals, and saves 2 for
			// level 2.
			Load("Level2", () =>
			{
				var board = new GameObject("Majong");
				board.AddComponent<Majong.MajongTimer>().GoldTime = 1;
				LevelScene.BuildResultPanel(LevelScene.Ui("ResultPanel", board));
			});
			Engine.Run(2.05f, 0.1f);
			Object.FindObjectOfType<Majong.MajongTimer>().GetComponentInChildren<CLevelResult>(true).show();
			Engine.Run(3f, 0.1f);

			Assert.Equal("Time: 0:02", Text("time_text"));
			Assert.Equal(2, Medals());
			Assert.Equal(2, ProfileManager.GetLevelMedal(2));
		}
	}
}

/*
 * Tests a town building whose stages are work states and whose upgrade level is kept in the
 * profile under Town_town. On start, a saved level is replayed. A click advances to the next stage
 * and saves it. Finishing the first and the last stage writes achievement lines to profile.txt.
 */
using System.IO;
using Example;
using game;
using Interactable;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// J13: a town building whose upgrade level lives in the profile under "Town_town".
	/// </summary>
	public class TownUpgradeTests : EngineTest
	{
		/// <summary>
		/// Adds one work state per stage, each costing 5 gold and giving no income, then binds the
		/// upgrade controller to the Town_town key.
		/// </summary>
		static InteractableObject Town(int stages)
		{
			var town = LevelScene.Building("town", Vector3.up * 3);
			for (int i = 0; i < stages; i++)
				town.GetComponent<StateController>().GetStates.Add(LevelScene.Work("stage" + i, 0.5f, LevelScene.Cost(LevelScene.Gold, 5), new ResourceList()));
			LevelScene.SetField(town.gameObject.AddComponent<TownUpgradeController>(), "upgradeKey", "Town_town");
			return town;
		}

		/// <summary>
		/// Reads the file on disk, so the assertions see only what was actually saved.
		/// </summary>
		static string Saved => File.ReadAllText(Path.Combine(Application.persistentDataPath, "profile.txt"));

		[Fact]
		public void SavedLevelIsReplayedAndAClickUpgradesAndSavesTheNext()
		{
			ProfileManager.SetProperty("Town_town", 2);
			InteractableObject town = null;
			StartLevel(() => town = Town(4));

			// A saved level of 2 starts the town on stage2, with no workers needed.
			Assert.Equal("stage2", town.CurrentState.StateName);
			Assert.Equal(20, CLevelController.Instance.GetInventoryObjectCount(LevelScene.Gold));
			Assert.Empty(town.CurrentState.RequiredWorkers);

			Click(town.transform.position);
			Engine.Run(1);
			Assert.Equal("stage3", town.CurrentState.StateName);
			// The click pays the stage's 5 gold, so 20 drops to 15, and level 3 is saved.
			Assert.Equal(15, CLevelController.Instance.GetInventoryObjectCount(LevelScene.Gold));
			Assert.Equal(3, ProfileManager.GetProperty("Town_town"));
		}

		[Fact]
		public void FirstAndLastStagesSaveTheirAchievements()
		{
			InteractableObject town = null;
			StartLevel(() => town = Town(2));

			Click(town.transform.position);
			Engine.Run(1);
			Assert.Contains("ach_exhibition=1", Saved);
			// After the first stage, only the first-stage achievement is set, and the completion
			// flag is still 0.
			Assert.Contains("ach_exhibition_c=0", Saved);

			Click(town.transform.position);
			Engine.Run(1);
			// With both stages done no state is left, and the completion achievement is saved as
			// 1.
			Assert.Null(town.CurrentState);
			Assert.Contains("ach_exhibition_c=1", Saved);
		}
	}
}

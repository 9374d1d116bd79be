/*
 * Checks the hover bubble that CLevelController.Instance.Bubble manages. Bubble, Row and Shown
 * read it by child path: a row's values are Text children named value0, value1 and so on, and
 * Shown reads a row object's own active flag. Each test hovers or clicks at building positions and
 * runs the engine. It then reads the bubble's z (-25 when shown, -100 when hidden in these tests),
 * texts and colours.
 */
using Example;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// J4: the hover bubble over the example's buildings and the deficit rows of a refused click.
	/// </summary>
	public class BubbleTests : EngineTest
	{
		/// <summary>
		/// Read again on each use, so it follows the current level's controller.
		/// </summary>
		static Transform Bubble => CLevelController.Instance.Bubble.bubble.transform;

		static Text Row(string row, int i = 0) => Bubble.Find(row + "/value" + i).GetComponent<Text>();

		/// <summary>
		/// activeSelf is the object's own flag, so a row counts as shown even when an ancestor is
		/// inactive.
		/// </summary>
		static bool Shown(string row) => Bubble.Find(row).gameObject.activeSelf;

		[Fact]
		public void HoverShowsTheBuildingAfterTheDelayAndLeavingHidesIt()
		{
			// The sawmill also tells its text pair, one upgrade on.
			StartLevel(() => LevelScene.Sawmill.gameObject.AddComponent<GiveBubble>());
			LevelScene.Sawmill.GetComponent<GiveBubble>().IndexUpdate(1);
			MoveMouse(new Vector3(4, 0));
			// Right after hovering, the bubble is not yet shown; it appears only after the 0.3 s
			// run.
			Assert.NotEqual(-25, Bubble.position.z);
			Engine.Run(0.3f);

			Assert.Equal(-25, Bubble.position.z);
			Assert.True(CLevelController.Instance.Bubble.IsBubbleVisible());
			Assert.Equal("Sawmill", Bubble.Find("Title").GetComponent<Text>().text);
			Assert.Equal("Makes wood", Bubble.Find("SubTitle").GetComponent<Text>().text);
			Assert.Equal("10", Row("NeedRow").text);
			Assert.Equal(Color.black, Row("NeedRow").color);
			Assert.Equal("1", Row("WorkerNeedRow").text);
			Assert.False(Shown("WorkerNeedRowDeficit"));
			Assert.Equal("15", Row("IncomeRow").text);

			MoveMouse(new Vector3(-4, 0));
			// Leaving hides the bubble at once, with no delay. After 0.3 s the building at (-4,0)
			// shows its need of 999 in red, where the sawmill's 10 was black.
			Assert.Equal(-100, Bubble.position.z);
			Assert.False(CLevelController.Instance.Bubble.IsBubbleVisible());
			Engine.Run(0.3f);
			Assert.Equal("999", Row("NeedRow").text);
			Assert.Equal(Color.red, Row("NeedRow").color);
			// (0,3) is over no building, so the bubble stays hidden.
			MoveMouse(new Vector3(0, 3));
			Assert.Equal(-100, Bubble.position.z);
		}

		[Fact]
		public void RefusedClickShowsTheDeficitAtOnce()
		{
			// The sawmill's first work now costs 50 gold.
			StartLevel(() => LevelScene.Sawmill.GetComponent<StateController>().GetStates[0].Price = LevelScene.Cost(LevelScene.Gold, 50));
			Click(LevelScene.Sawmill.transform.position);

			Assert.Equal(-25, Bubble.position.z);
			Assert.False(Shown("NeedRow"));
			Assert.True(Shown("NeedRowDeficit"));
			// The deficit is price minus gold: 50 - 30 = 20, with the 30 gold confirmed below. The
			// price row is replaced by its deficit row, shown with no hover delay.
			Assert.Equal("20", Row("NeedRowDeficit").text);
			Engine.Run(1f);
			// The refused work spends no gold and sends no unit.
			Assert.Equal(30, CLevelController.Instance.GetInventoryObjectCount(LevelScene.Gold));
			Assert.DoesNotContain(LevelScene.Units, u => u.isMoving);

			CLevelController.Instance.AddResource(new ResourceList(LevelScene.Gold, 10));
			// With 40 gold, the open bubble updates to 50 - 40 = 10.
			Assert.Equal("10", Row("NeedRowDeficit").text);
		}

		[Fact]
		public void IncomeRowAddsPercentBonusToTheMultipliedIncome()
		{
			StartLevel();
			LevelScene.SetField(LevelScene.Sawmill.GetComponent<Interactable.DropIncomController>(), "Multyplyer", 2);
			CLevelController.Instance.AddBonusIncomeResourcePercent(LevelScene.Wood, 20);
			MoveMouse(new Vector3(4, 0));
			Engine.Run(0.3f);

			// The sawmill's income of 15 is doubled to 30 by Multyplyer, then 20 percent of 30 is
			// added: 30 + 6 = 36.
			Assert.Equal("36", Row("IncomeRow").text);
		}
	}
}

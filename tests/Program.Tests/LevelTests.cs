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
		static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text.Trim();

		[Fact]
		public void LevelStartsWithResourcesObjectivesAndStartPanel()
		{
			Load(LevelScene.Name, LevelScene.Build);
			Engine.Frame();

			Assert.Equal("Level 1", Text("level_number_text"));
			Assert.Equal("Collect 15 wood", Text("objective0"));
			Assert.Equal("Build 1 sawmill", Text("objective1"));
			Assert.Equal(30, CLevelController.Instance.GetInventoryObjectCount(LevelScene.Gold));
			Assert.True(GameObject.Find("StartPanel").GetComponent<StartPanel>().IsCurrent);
			Assert.True(CLevelController.Instance.IsUIPanelVisible());
			Assert.Same(CWaypoints.Instance.GetNearPoint(new Vector3(4, -2)), LevelScene.Sawmill.PlacePos);
		}
	}
}

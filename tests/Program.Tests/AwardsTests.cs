/*
 * Drives the awards flow from end to end: a level run records achievement counters in
 * ProfileManager, and the map scene's board then reads them. Map builds that scene in code: a
 * camera, a CInGameAwards object, and a board holding a bubble and three Award nodes, with
 * AwardsControl added last. LoadMap registers Map under MapScene and moves there through the
 * game's own scene manager. Board and Text reach nodes by slash paths under the board, so the
 * assertions can read the lit colour, tier visibility and texts the board set.
 */
using Example;
using game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// J5: awards counted in the example's level, the pop-up of an achievement met there, and the
	/// awards board of the map scene.
	/// </summary>
	public class AwardsTests : EngineTest
	{
		/// <summary>
		/// xUnit runs the constructor before each test, so the static Achievments value left by an
		/// earlier test is cleared here.
		/// </summary>
		public AwardsTests()
		{
			CInGameAwards.Achievments = null;
		}

		/// <summary>
		/// Each award node is a 1x1 Image at the given spot on its parent, with Text children named
		/// name, text and result. Level, set through SetField, is the count the award asks for.
		/// </summary>
		static GameObject Award(string name, int level, GameObject parent, Vector2 at)
		{
			var go = LevelScene.Ui(name, parent);
			go.transform.localPosition = at;
			go.AddComponent<Image>().GetComponent<RectTransform>().sizeDelta = Vector2.one;
			foreach (string text in new[] { "name", "text", "result" })
				LevelScene.Ui(text, go).AddComponent<Text>();
			LevelScene.SetField(go.AddComponent<Award>(), "Level", level);
			return go;
		}

		/// <summary>
		/// The map: wood awards for 10 and, one tier up, 100; a food award for 50; the shared bubble.
		/// </summary>
		static void Map()
		{
			new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
			new GameObject("Awards").AddComponent<CInGameAwards>();
			var board = LevelScene.Ui("AwardsControl", null);
			var bubble = LevelScene.Ui("AwardBubble", board).AddComponent<AwardBubble>();
			foreach (string text in new[] { "header", "content", "result" })
				LevelScene.SetField(bubble, text, LevelScene.Ui(text, bubble.gameObject).AddComponent<Text>());
			var wood = Award("ach_wood|1", 10, board, new Vector2(-2, 0));
			// The 100 tier is both a child of the 10 tier and its NextAward, so its path is
			// ach_wood|1/ach_wood|2. The tests expect it shown once wood is counted and hidden
			// when it is not.
			LevelScene.SetField(wood.GetComponent<Award>(), "NextAward", Award("ach_wood|2", 100, wood, new Vector2(0, 2)).GetComponent<Award>());
			Award("ach_food|1", 50, board, new Vector2(2, 0));
			board.AddComponent<AwardsControl>();
		}

		static void LoadMap()
		{
			Engine.RegisterScene("MapScene", Map);
			game.SceneManager.Instance.MoveToScene("MapScene");
		}

		/// <summary>
		/// Transform.Find splits only on '/', so the '|' in an award name stays inside one segment.
		/// A missing node gives null, and the chained GetComponent then throws.
		/// </summary>
		static Transform Board(string path) => GameObject.Find("AwardsControl").transform.Find(path);

		static string Text(string path) => Board(path).GetComponent<Text>().text;

		[Fact]
		public void WoodGainedInALevelLightsTheWoodAwardOnTheMap()
		{
			StartLevel(() => GameObject.Find("LevelConfig").GetComponent<CLevelConfig>().objectives.RemoveAt(1));
			var train = Sprite.Create(new Texture2D(1, 1, TextureFormat.ARGB32, false), new Rect(0, 0, 1, 1), Vector2.zero, 100);
			train.name = "train_load_objective";
			// Two hidden resources named train_load_objective are added, and the assertions below
			// expect ach_road_1 to reach the same count, 2.
			CLevelController.Instance.AddHiddenResources(new ResourceList(train, 2));
			Click(LevelScene.Sawmill.transform.position);
			// 14 seconds are run in 0.05 s steps, which is 280 frames, before the counters are
			// read.
			Engine.Run(14f, 0.05f);
			Assert.Equal(15, ProfileManager.GetProperty("ach_wood"));
			Assert.Equal(2, ProfileManager.GetProperty("ach_road_1"));
			Assert.Equal(0, ProfileManager.GetProperty("ach_gold"));

			LoadMap();
			// After the map loads, 15 wood meets the 10-wood award: its image is white, the 100
			// tier under it is shown, and its result text is empty.
			Assert.Equal(Color.white, Board("ach_wood|1").GetComponent<Image>().color);
			Assert.True(Board("ach_wood|1/ach_wood|2").gameObject.activeSelf);
			Assert.Equal("", Text("ach_wood|1/result"));
			Assert.Equal(1, ProfileManager.GetProperty("ach_stars_a"));
		}

		[Fact]
		public void AchievementsMetMidLevelPopUpOneAfterAnotherInUnscaledTime()
		{
			// The map scene and its three awards are loaded before the level starts.
			LoadMap();
			StartLevel(() =>
			{
				// The pop-up is built under Level with icon, title and name children, and its
				// height is 2.
				var panel = LevelScene.Ui("AchievmentPanel", GameObject.Find("Level"));
				panel.GetComponent<RectTransform>().sizeDelta = new Vector2(4, 2);
				LevelScene.Ui("icon", panel).AddComponent<Image>();
				LevelScene.Ui("title", panel).AddComponent<Text>();
				LevelScene.Ui("name", panel).AddComponent<Text>();
			});
			var popUp = GameObject.Find("AchievmentPanel").GetComponent<RectTransform>();
			// With timeScale 0, scaled time stands still, so the pop-up can only move and change
			// on unscaled time.
			Time.timeScale = 0;
			// 60 food meets the 50-food award (Cook, as the last test shows) and 15 wood meets the
			// 10-wood award, so two awards are met at once.
			CLevelController.Instance.AddResource(new ResourceList(LevelScene.Wood, 15) + new ResourceList(LevelScene.Food, 60));
			Assert.Equal(15, ProfileManager.GetProperty("ach_wood"));

			// Trace: at 1.5 s Cook is up at y 2, the panel's height. At 3.1 s it is back at 0 with
			// Woodcutter in its place. At 4.6 s Woodcutter is up.
			Engine.Run(1.5f);
			Assert.Equal("Cook", popUp.Find("name").GetComponent<Text>().text);
			Assert.Equal(2, popUp.anchoredPosition.y);
			Engine.Run(1.6f);
			Assert.Equal(0, popUp.anchoredPosition.y);
			Assert.Equal("Woodcutter", popUp.Find("name").GetComponent<Text>().text);
			Engine.Run(1.5f);
			Assert.Equal(2, popUp.anchoredPosition.y);
		}

		[Fact]
		public void AwardNotReachedShowsWhatIsStillNeeded()
		{
			// Food is set to 20 of the 50 the food award asks for; wood is left unset.
			ProfileManager.SetProperty("ach_food", 20);
			LoadMap();
			Engine.Frame();
			MoveMouse(new Vector3(2, 0));

			var bubble = GameObject.Find("AwardBubble").transform;
			// The bubble moves onto the hovered food award at (2,0). With 20 of 50 collected, it
			// shows the requirement and the collected count.
			Assert.Equal(new Vector3(2, 0), bubble.position);
			Assert.Equal("Cook", Text("AwardBubble/header"));
			Assert.Equal("Collect 50 food", Text("AwardBubble/content"));
			Assert.Equal("Collected: 20/50", Text("AwardBubble/result"));
			// No wood is counted, so the 100 tier stays hidden.
			Assert.False(Board("ach_wood|1/ach_wood|2").gameObject.activeSelf);
			MoveMouse(new Vector3(0, 3));
			// At (0,3), over no award, the bubble is pushed back to z -1000 instead of being
			// deactivated.
			Assert.Equal(-1000, bubble.position.z);
		}
	}
}

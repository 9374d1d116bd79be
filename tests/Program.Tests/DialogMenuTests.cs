/*
 * Tests the level dialog, the in-game menu, scene moves, the scroll panel and cartoon scenes.
 * Level registers a MapScene whose builder only counts loads, and a Cartoon1 scene with two
 * one-second strings and two animated pictures. It then starts the level with playing music and an
 * inactive menu holding a confirm panel. The tests open and close panels and check texts,
 * Time.timeScale, the music and which scene becomes active or is loaded.
 */
using System.Collections.Generic;
using Example;
using game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// J6: the level dialog, the in-game menu and scene moves, the scroll panel, cartoon scenes.
	/// </summary>
	public class DialogMenuTests : EngineTest
	{
		/// <summary>
		/// Incremented each time the MapScene builder runs, so it counts map loads.
		/// </summary>
		int mapLoads;
		/// <summary>
		/// Set inside Level's builder and read by the tests after StartLevel returns.
		/// </summary>
		AudioSource music;
		InGameMenu menu;

		static string Text(Transform t, string path) => t.Find(path).GetComponent<Text>().text;

		/// <summary>
		/// Looks up a child of the level controller's object by name and returns its Panel.
		/// </summary>
		static Panel Child(string name) => CLevelController.Instance.transform.Find(name).GetComponent<Panel>();

		/// <summary>
		/// The level with playing music, a hidden in-game menu, the map and a cartoon of two strings.
		/// </summary>
		void Level()
		{
			// Loading the map only counts the load here, so a test can check it happens exactly
			// once.
			Engine.RegisterScene("MapScene", () => mapLoads++);
			Engine.RegisterScene("Cartoon1", () =>
			{
				new GameObject("Main Camera").AddComponent<Camera>();
				LevelScene.Ui("Text", LevelScene.Ui("Canvas", null).AddComponent<Canvas>().gameObject).AddComponent<Text>();
				var cartoon = new GameObject("Cartoon").AddComponent<CCartoonScene>();
				// Each string lasts one second, so Engine.Run(1) moves the text from the first
				// string to the second.
				cartoon.single_string_time = 1;
				cartoon.strings = new List<string> { "Cartoon1_1", "Cartoon1_2" };
				// Two pictures named picture0 and picture1; at the start the test expects only
				// picture0 to be found.
				for (int i = 0; i < 2; i++)
					new GameObject("picture" + i, typeof(Animator)).transform.SetParent(cartoon.transform);
			});
			StartLevel(() =>
			{
				music = new GameObject("Music").AddComponent<AudioSource>();
				music.Play();
				var holder = LevelScene.Ui("Menu", null);
				var simple = LevelScene.Ui("simple_panel", LevelScene.Ui("all", holder));
				simple.AddComponent<Panel>();
				LevelScene.Ui("title", simple).AddComponent<Text>();
				LevelScene.Ui("yes_button", simple).AddComponent<Button>();
				// The confirm panel and then the whole menu start inactive; the pause test
				// activates the menu itself.
				simple.SetActive(false);
				menu = holder.AddComponent<InGameMenu>();
				holder.SetActive(false);
			});
		}

		[Fact]
		public void DialogShowsItsLinesThenTheStartPanel()
		{
			Load(LevelScene.Name, () =>
			{
				LevelScene.Build();
				var info = ScriptableObject.CreateInstance<LevelDialog>();
				info.dialogKey = "Dialog1_";
				info.dialogSpeakers.AddRange(new[] { "king", "owl" });
				// The dialog data is registered under "Dialog/" plus the level name inside the
				// builder, so it is present before the level's first frame.
				Engine.RegisterAsset("Dialog/" + LevelScene.Name, info);
			});
			Engine.Frame();
			var dialog = CLevelController.Instance.GetComponent<CDialog>();
			var panel = dialog.DialogPanel.transform;
			Assert.Equal("Welcome to the valley", Text(panel, "right/text"));
			Assert.Equal("King", Text(panel, "right/name"));
			// Time is paused while the dialog shows.
			Assert.Equal(0, Time.timeScale);

			// Another panel on top: Next does nothing.
			Child("simple_panel").Open();
			// With simple_panel open on top, Next leaves the first line showing; it advances only
			// after that panel closes.
			dialog.Next();
			Assert.True(panel.Find("right").gameObject.activeSelf);
			Child("simple_panel").Close();

			dialog.Next();
			Assert.False(panel.Find("right").gameObject.activeSelf);
			Assert.Equal("Build a sawmill", Text(panel, "left/text"));
			Assert.Equal("Owl", Text(panel, "left/name"));

			// After the second speaker's line, the next Next hides the dialog and makes the start
			// panel current. Time stays at 0 until that panel is closed.
			dialog.Next();
			var start = Child("StartPanel");
			Assert.False(dialog.DialogPanel.gameObject.activeSelf);
			Assert.True(start.IsCurrent);
			Engine.Run(0.2f);
			Assert.Equal(0, Time.timeScale);
			start.Close();
			Assert.Equal(1, Time.timeScale);
		}

		[Fact]
		public void MenuPausesWhileShownAndItsConfirmMovesOnce()
		{
			Level();
			menu.gameObject.SetActive(true);
			Assert.Equal(0, Time.timeScale);
			Assert.False(music.isPlaying);

			menu.ShowSimplePanel("MapScene");
			// Called twice in a row; the confirm panel is still current, and its yes button later
			// loads the map once.
			menu.ShowSimplePanel("MapScene");
			var confirm = menu.transform.Find("all/simple_panel");
			Assert.Equal("Go to the map?", Text(confirm, "title"));
			Assert.True(confirm.GetComponent<Panel>().IsCurrent);

			// Hiding the menu restores time scale 1 and restarts the music.
			menu.gameObject.SetActive(false);
			Assert.Equal(1, Time.timeScale);
			Assert.True(music.isPlaying);

			confirm.Find("yes_button").GetComponent<Button>().onClick.Invoke();
			Assert.Equal(1, mapLoads);
		}

		[Fact]
		public void ContinueAndRestartWithoutNextCartoon()
		{
			Level();
			// Restart reloads the level itself. After a frame, continue_button with no next
			// cartoon makes MapScene the active scene.
			CLevelController.Instance.MoveToScene("Restart");
			Assert.Equal(LevelScene.Name, SceneManager.Instance.GetActiveSceneName());
			Engine.Frame();
			CLevelController.Instance.MoveToScene("continue_button");
			Assert.Equal("MapScene", SceneManager.Instance.GetActiveSceneName());
		}

		[Fact]
		public void ContinueShowsNextCartoonThenTheSavedScene()
		{
			Level();
			// With next_cartoon set, continue goes to Cartoon1 first; a click after its last
			// string loads MapScene.
			CLevelConfig.Instance.next_cartoon = "Cartoon1";
			menu.MoveToScene("continue_button");
			Engine.Frame();
			var text = GameObject.Find("Text").GetComponent<Text>();
			var first = GameObject.Find("picture0");
			Assert.Equal("Once upon a time", text.text);
			Assert.Null(GameObject.Find("picture1"));

			Engine.Run(1);
			Assert.Equal("The end", text.text);
			// One second on, the text shows the second string, the first picture sits at z 3 and
			// its Next trigger is set.
			Assert.Equal(3, first.transform.position.z);
			Assert.True(first.GetComponent<Animator>().IsTriggerSet("Next"));

			Click(Vector3.zero);
			Assert.Equal(1, mapLoads);
		}

		[Fact]
		public void ScrollPanelPausesUntilAnotherSpriteCloses()
		{
			Level();
			var scroll = LevelScene.Resource("Scroll_1");
			CLevelController.Instance.ShowScrollPanel(scroll);
			var panel = Child("scroll_panel");
			Assert.True(panel.IsCurrent);
			Assert.Equal("An old scroll", Text(panel.transform, "Text"));
			Assert.Same(scroll, panel.transform.Find("Image").GetComponent<Image>().sprite);
			Assert.Equal(0, Time.timeScale);
			Assert.False(music.isPlaying);

			// Showing a different sprite closes the open scroll panel, restores time scale 1 and
			// restarts the music.
			CLevelController.Instance.ShowScrollPanel(LevelScene.Wood);
			Assert.False(panel.gameObject.activeSelf);
			Assert.Equal(1, Time.timeScale);
			Assert.True(music.isPlaying);
		}
	}
}

/*
 * Drives the post-office minigame through its own scene. Scene builds stacks of boxes, a task
 * display, a visitor queue and start and result panels, and MiniScene.Play starts the game. Each
 * test then clicks pairs of boxes chosen by Pick. Clicking a pair whose colours match the two
 * shown under TaskRenderer removes both boxes and lowers the visitor count, while a wrong pair
 * stays. Scene sets the static task field that Pick reads, so Scene must run first in every test.
 */
using System;
using System.Linq;
using Example;
using game;
using PostMinigame;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Program.Tests
{
	/// <summary>
	/// J18: the post-office minigame, a scene of its own.
	/// </summary>
	public class PostGameTests : EngineTest
	{
		/// <summary>
		/// Replaced by each Scene call; Pick and the assertions on the task display read it.
		/// </summary>
		static Transform task;

		// Stacks side by side from x = -3, their bottom box at y = -3.
		static void Scene(int visitors, float[] stacks, params Color[] colours)
		{
			Load("PostGame", () =>
			{
				var root = MiniScene.Root("PostGame");
				var starter = root.AddComponent<GameStarter>();
				// GameFinisher is internal to the game, as the scene file would not care.
				root.AddComponent(typeof(GameStarter).Assembly.GetType("PostMinigame.GameFinisher"));
				var prefabs = new GameObject("Prefabs");
				// The inactive Prefabs holder keeps the box and visitor templates from running;
				// the game is handed them through its fields.
				prefabs.SetActive(false);
				var box = new GameObject("box");
				box.transform.SetParent(prefabs.transform);
				box.AddComponent<SpriteRenderer>().sprite = LevelScene.Resource("box");
				box.AddComponent<BoxCollider2D>();
				new GameObject("up").transform.SetParent(box.transform);
				// Child order matters: child 0 is "up", one unit above, and child 1 is "selected",
				// whose ParticleSystem the wrong-pair test reads by index.
				box.transform.GetChild(0).localPosition = Vector3.up;
				new GameObject("selected").AddComponent<ParticleSystem>().transform.SetParent(box.transform);
				// The private fields are set by name: visitors to serve, the single box prefab and
				// the colours boxes may take.
				LevelScene.SetField(starter, "_visitorCount", visitors);
				LevelScene.SetField(starter, "_boxPrefabs", new[] { box.AddComponent<Box>() });
				LevelScene.SetField(starter, "_boxColors", colours);
				for (int i = 0; i < stacks.Length; i++)
				{
					var stack = new GameObject("stack").AddComponent<Stack>();
					stack.transform.SetParent(root.transform);
					// Stack i stands at x = 3i - 3, so three stacks would be at -3, 0 and 3.
					stack.transform.position = new Vector3(3 * i - 3, -3);
					// Set under its own spelling; going by the first test, 3 and 2 leave room for
					// five boxes.
					LevelScene.SetField(stack, "_maxHeght", stacks[i]);
				}
				task = new GameObject("TaskRenderer").transform;
				task.SetParent(root.transform);
				for (int i = 0; i < 2; i++)
					new GameObject("box" + i).AddComponent<SpriteRenderer>().transform.SetParent(task);
				var visitor = new GameObject("visitor");
				visitor.transform.SetParent(prefabs.transform);
				visitor.AddComponent<Animator>();
				var queue = new GameObject("VisitorQueue").AddComponent<VisitorQueue>();
				queue.transform.SetParent(root.transform);
				LevelScene.SetField(queue, "_visitorPrefabs", new[] { visitor.AddComponent<Visitor>() });
				var start = LevelScene.Ui("StartPanel", root).AddComponent<StartPanel>();
				// NeedToGold is 1, and the play button closes the start panel.
				MiniScene.Parts(root, 1, "ResultPanel", start.Close);
			});
		}

		static Color Colour(Component c) => c.GetComponent<SpriteRenderer>().color;

		// The lowest pair of boxes that matches the task shown, or that does not.
		static Box[] Pick(bool match)
		{
			// Boxes are sorted lowest first, so the first pair found (with a's order taking
			// precedence) has the lowest a; colours may match in either order, and First throws if
			// no pair qualifies.
			var want = task.GetComponentsInChildren<SpriteRenderer>().Select(Colour).ToArray();
			var boxes = Object.FindObjectsOfType<Box>().OrderBy(b => b.transform.position.y).ToArray();
			return (from a in boxes
					from b in boxes
					where a != b && match == (Colour(a).Equals(want[0]) && Colour(b).Equals(want[1]) || Colour(a).Equals(want[1]) && Colour(b).Equals(want[0]))
					select new[] { a, b }).First();
		}

		static void ClickAll(Box[] boxes)
		{
			foreach (var box in boxes)
				Click(box.transform.position);
		}

		/// <summary>
		/// Heights are rounded to three places so that settling positions can be compared exactly.
		/// </summary>
		static float[] Heights() => Object.FindObjectsOfType<Box>().Select(b => (float)Math.Round(b.transform.position.y, 3)).OrderBy(y => y).ToArray();

		[Fact]
		public void ServeEveryVisitorShowsResult()
		{
			// Room for five boxes: two pairs, the fifth box is dropped and two visitors come.
			Scene(3, new[] { 3f, 2f }, Color.red, Color.blue);
			MiniScene.Play();
			// Four boxes remain, with two visitors to serve and 1:50 on the clock while no
			// difficulty is set; the task stays hidden until a visitor reaches the counter.
			Assert.Equal(4, Object.FindObjectsOfType<Box>().Length);
			Assert.Equal("2", MiniScene.Text("count"));
			Assert.Equal("1:50", MiniScene.Text("time"));
			Assert.False(task.gameObject.activeSelf);

			// After 4.2 s the two visitors stand 3.9 to 4 units apart, the front one at x >= 0.
			Engine.Run(4.2f);
			var queue = Object.FindObjectsOfType<Visitor>().Select(v => v.transform.localPosition.x).OrderBy(x => x).ToArray();
			Assert.True(queue[1] >= 0);
			Assert.InRange(queue[1] - queue[0], 3.9f, 4f);
			ClickAll(Pick(true));
			Assert.Equal("1", MiniScene.Text("count"));
			// Serving hides the task again until the next visitor arrives, about 1.2 s later.
			Assert.False(task.gameObject.activeSelf);
			Engine.Run(1.2f);
			ClickAll(Pick(true));
			// The result appears only 1.1 s after the last pair, with time stopped and both medals
			// shown.
			Assert.Null(MiniScene.Medals());
			Engine.Run(1.1f);
			Assert.Equal(0, Time.timeScale);
			Assert.Equal(2, MiniScene.Medals());
		}

		[Fact]
		public void WrongPairIsKeptAndOnlyClearsSelection()
		{
			ProfileManager.SetProperty("Difficulty", (int)DIFFICULTY_NAMES.EASY);
			Scene(4, new[] { 4f, 4f }, Color.red, Color.blue);
			MiniScene.Play();
			// On easy the timer text is not found.
			Assert.Null(GameObject.Find("time"));
			Engine.Run(4.2f);
			var wrong = Pick(false);
			ClickAll(wrong);
			Assert.Equal(8, Object.FindObjectsOfType<Box>().Length);
			Assert.Equal("4", MiniScene.Text("count"));
			// The wrong pair stays: eight boxes, the count is still 4 and its selection particles
			// are not playing.
			Assert.False(wrong[0].transform.GetChild(1).GetComponent<ParticleSystem>().isPlaying);

			ClickAll(Pick(true));
			Assert.Equal(6, Object.FindObjectsOfType<Box>().Length);
			Assert.Equal("3", MiniScene.Text("count"));
		}

		[Fact]
		public void BoxesAboveFallIntoTheGap()
		{
			// Hard gives 1:30, and a single stack of four boxes stands at -3, -2, -1 and 0.
			ProfileManager.SetProperty("Difficulty", (int)DIFFICULTY_NAMES.HARD);
			Scene(2, new[] { 4f }, Color.red);
			MiniScene.Play();
			Assert.Equal("1:30", MiniScene.Text("time"));
			Assert.Equal(new[] { -3f, -2f, -1f, 0f }, Heights());
			Engine.Run(4.2f);
			ClickAll(Pick(true));
			// Right after the lowest pair goes, the two above are still high; after 2.1 s they
			// have fallen to -3 and -2.
			Assert.True(Heights()[0] > -1.1f);
			Engine.Run(2.1f);
			Assert.Equal(new[] { -3f, -2f }, Heights());
		}
	}
}

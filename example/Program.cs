/*
 * Plays one run of the level headlessly. It loads the scene, runs a frame, prints the opening
 * state, closes the start panel and clicks the sawmill. It then advances time in half-second
 * steps, printing only values that differ from the last ones shown. It stops once ResultPanel can
 * be found or 60 seconds pass, then runs 4 more seconds and prints the result and the saved medal.
 */
using System;
using System.Linq;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Does the host's part: loads the level, plays frames, clicks the sawmill with the mouse and
	/// prints what happens until the result panel shows.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			LevelScene.Register();
			UnityEngine.SceneManagement.SceneManager.LoadScene(LevelScene.Name);
			// One frame so the newly loaded objects start before anything is read.
			Engine.Frame();
			Print("level", Text("level_number_text"));
			Print("objectives", Objectives());
			Print("resources", Resources());

			// Closed before the click, because InteractionController ignores clicks while
			// CLevelController reports a UI panel visible.
			GameObject.Find("StartPanel").GetComponent<StartPanel>().Close();
			Click(LevelScene.Sawmill.transform.position);
			Print("clicked the sawmill", Resources());

			string stage = LevelScene.Sawmill.CurrentState.StateName;
			int piles = 0;
			string shown = "";
			// GameObject.Find skips inactive objects, so the loop ends only once ResultPanel has
			// been activated.
			for (float time = 0; time < 60 && !GameObject.Find("ResultPanel"); time += 0.5f)
			{
				Engine.Run(0.5f);
				foreach (var unit in LevelScene.Units.Where(u => u.isMoving))
				{
					// Time is advanced only after the loop body runs, so the moment just simulated
					// is time + 0.5.
					Print($"t={time + 0.5f:0.0}", $"worker walking at ({unit.transform.position.x:0.0}, {unit.transform.position.y:0.0})");
				}
				if (LevelScene.Sawmill.IsWorkInProgress)
				{
					Print($"t={time + 0.5f:0.0}", $"sawmill progress {LevelScene.Sawmill.mainImage.Progress:0.00}");
				}
				if (LevelScene.Sawmill.CurrentState.StateName != stage)
				{
					stage = LevelScene.Sawmill.CurrentState.StateName;
					Print("state changed", stage);
				}
				// FindObjectsOfType skips inactive objects, so the pile template under Prefabs is
				// not counted.
				int count = UnityEngine.Object.FindObjectsOfType<GetIncomController>().Length;
				if (count != piles)
				{
					piles = count;
					Print("piles on the ground", piles.ToString());
				}
				string objectives = Objectives();
				if (objectives != shown)
				{
					shown = objectives;
					Print("inventory", Resources());
					Print("objectives", objectives);
				}
			}
			Engine.Run(4f);
			Print("result", Text("title") + ", " + Text("time_text") + ", medals shown: "
				+ GameObject.Find("medals").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
			Print("profile", $"level1_medal = {ProfileManager.GetProperty("level1_medal")}");
		}

		static void Click(Vector3 world)
		{
			// With the camera at (0, 0, -10), the sawmill at (4, 0, 0) gives (4, 0, 10).
			Input.SetMousePosition(world - Camera.main.transform.position);
			Input.SetMouseButton(0, true);
			// One frame with the button down and one with it up, so the press and the release each
			// land in their own frame.
			Engine.Frame();
			Input.SetMouseButton(0, false);
			Engine.Frame();
		}

		static string Text(string name)
		{
			var go = GameObject.Find(name);
			// Empty when the object is missing or inactive.
			return go ? go.GetComponent<Text>().text.Trim() : "";
		}

		// Each goal with " (done)" once its done mark shows.
		static string Objectives()
		{
			return string.Join(" | ", new[] { "objective0", "objective1" }.Select(o => Text(o) + (GameObject.Find(o + "/done") ? " (done)" : "")));
		}

		static string Resources()
		{
			var player = CLevelController.Instance.PlayersResources;
			// Each entry is shown as its sprite name and amount, e.g. "gold_res 20".
			return string.Join(", ", player.Select(r => r.Key.name + " " + r.Value));
		}

		static void Print(string what, string value)
		{
			Console.WriteLine($"{what}: {value}");
		}
	}
}

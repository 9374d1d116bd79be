using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
	/// <summary>
	/// Every test starts from an empty engine and a fresh profile folder, and fails if a script
	/// threw during its frames.
	/// </summary>
	public abstract class EngineTest : IDisposable
	{
		protected EngineTest()
		{
			Engine.Reset();
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
		}

		public void Dispose()
		{
			Assert.Empty(Engine.Errors);
		}

		/// <summary>
		/// Registers the builder under name and loads that scene, as Unity loads a scene file.
		/// </summary>
		protected static void Load(string name, Action build)
		{
			Engine.RegisterScene(name, build);
			UnityEngine.SceneManagement.SceneManager.LoadScene(name);
		}

		/// <summary>
		/// The example's level, started, with the start panel closed so clicks reach the objects.
		/// extra runs inside the builder, after the example's objects are made.
		/// </summary>
		protected static void StartLevel(Action extra = null)
		{
			Load(LevelScene.Name, () => { LevelScene.Build(); extra?.Invoke(); });
			Engine.Frame();
			GameObject.Find("StartPanel").GetComponent<game.StartPanel>().Close();
		}

		protected static void Click(Vector3 world, int button = 0)
		{
			Input.SetMousePosition(world - Camera.main.transform.position);
			Input.SetMouseButton(button, true);
			Engine.Frame();
			Input.SetMouseButton(button, false);
			Engine.Frame();
		}

		protected static void MoveMouse(Vector3 world)
		{
			Input.SetMousePosition(world - Camera.main.transform.position);
			Engine.Frame();
		}
	}
}

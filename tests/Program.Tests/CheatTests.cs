/*
 * Drives the level cheats through key presses. Each test builds the example's level with a cheats
 * object and a second camera, taps one key at a time, and checks the inventory, the result panel,
 * the profile, Time.timeScale or the current camera.
 */
using System.Linq;
using Example;
using game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// J16: the level cheats, read from the keys.
	/// </summary>
	public class CheatTests : EngineTest
	{
		/// <summary>
		/// Builder passed to StartLevel. Giving the cheats wood as their only resource leaves key 1
		/// one thing to add. The extra camera named BG Camera lets the camera test switch away from
		/// Main Camera.
		/// </summary>
		static void Cheats()
		{
			new GameObject("Cheats").AddComponent<CLevelCheats>().cheatsResources = new[] { LevelScene.Wood };
			new GameObject("BG Camera").AddComponent<Camera>();
		}

		/// <summary>
		/// Holds the key for one frame and releases it on the next, so the scripts see exactly one
		/// press and one release.
		/// </summary>
		static void Key(KeyCode key)
		{
			Input.SetKey(key, true);
			Engine.Frame();
			Input.SetKey(key, false);
			Engine.Frame();
		}

		[Fact]
		public void KeyOneAddsWoodAndKeypadEnterCompletesTheLevel()
		{
			StartLevel(Cheats);
			Key(KeyCode.Alpha1);
			// Finds the inventory Image showing the wood sprite and reads the count from a Text
			// under its parent slot.
			var slot = GameObject.Find("Inventory").GetComponentsInChildren<Image>().First(i => i.sprite == LevelScene.Wood).transform.parent;
			Assert.Equal("50", slot.GetComponentInChildren<Text>().text);

			Key(KeyCode.KeypadEnter);
			Engine.Run(3.1f);
			Assert.True(GameObject.Find("ResultPanel").GetComponent<Panel>().IsCurrent);
		}

		[Fact]
		public void KeysClearTheProfileScaleTimeAndResetTheCameras()
		{
			StartLevel(Cheats);
			// A level 1 medal of 2 is stored first so the C key has something to clear; the
			// profile itself must still exist afterwards.
			ProfileManager.SetProperty("level1_medal", 2);
			Key(KeyCode.C);
			Assert.True(ProfileManager.IsExist());
			Assert.Equal(0, ProfileManager.GetLevelMedal(1));

			// From 1 the plus key gives 2, and two minus presses give 2 → 1 → 0.5, as the asserts
			// expect.
			Key(KeyCode.KeypadPlus);
			Assert.Equal(2, Time.timeScale);
			Key(KeyCode.KeypadMinus);
			Key(KeyCode.KeypadMinus);
			Assert.Equal(0.5f, Time.timeScale);

			// Makes the background camera current first, so key 0 is seen switching back to Main
			// Camera while BG Camera stays enabled.
			Camera.SetupCurrent(GameObject.Find("BG Camera").GetComponent<Camera>());
			Key(KeyCode.Alpha0);
			Assert.Equal("Main Camera", Camera.main.name);
			Assert.True(GameObject.Find("BG Camera").GetComponent<Camera>().enabled);
		}
	}
}

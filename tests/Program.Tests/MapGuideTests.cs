/*
 * Tests four map-scene features through the test engine: a held scroll button ramping a
 * ScrollRect's velocity, a walkthrough guide that builds one toggle per registered WalkthroughItem
 * and shows the chosen level, an ItemsPanel subclass whose tip follows only its first image group,
 * and CommonIncludes.LoadNewSprite with its fallback. Each test builds its objects inside the Load
 * or StartLevel callback and captures what it needs into locals. It then advances time with
 * Engine.Frame or Engine.Run before asserting on component state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// J19: map scroll buttons, the walkthrough guide, the items panel's tip, sprites from files.
	/// </summary>
	public class MapGuideTests : EngineTest
	{
		[Fact]
		public void HeldScrollButtonSpeedsUpToOneHundredUntilStopped()
		{
			MoveImage move = null;
			// The ScrollRect is added through the GameObject constructor, so MoveImage sits on the
			// same object and GetComponent finds it below; move is captured because the object
			// only exists once Load has run the callback.
			Load("MapScene", () => move = new GameObject("Map", typeof(ScrollRect)).AddComponent<MoveImage>());
			var scroll = move.GetComponent<ScrollRect>();
			move.RightMove();
			// One frame after RightMove the velocity is 10, and 0.2 s more of held movement brings
			// it to 100.
			Engine.Frame();
			Assert.Equal(new Vector2(10, 0), scroll.velocity);
			Engine.Run(0.2f);
			Assert.Equal(new Vector2(100, 0), scroll.velocity);

			// After StopMove, DownMove starts again at 10 rather than keeping the 100 already
			// reached.
			move.StopMove();
			move.DownMove();
			Engine.Frame();
			Assert.Equal(new Vector2(0, -10), scroll.velocity);
			// A StopMove followed by a frame leaves the last velocity of (0, -10) in place, as the
			// assertion shows.
			move.StopMove();
			Engine.Frame();
			Assert.Equal(new Vector2(0, -10), scroll.velocity);
		}

		/// <summary>
		/// The screenshot is named "shot" plus the level, which the test later matches on the shown
		/// sprite; registering under "Walkthrough/" plus the level is what the guide is expected to
		/// list.
		/// </summary>
		static WalkthroughItem Item(int level)
		{
			var item = ScriptableObject.CreateInstance<WalkthroughItem>();
			item.LevelNumber = level;
			item.LevelScreenshot = LevelScene.Resource("shot" + level);
			Engine.RegisterAsset("Walkthrough/" + level, item);
			return item;
		}

		[Fact]
		public void GuideListsTheLevelsAndShowsTheChosenOne()
		{
			GuideDisplayPanel panel = null;
			StartLevel(() =>
			{
				Item(1);
				Item(2);
				var guide = LevelScene.Ui("Guide", null);
				panel = guide.AddComponent<GuideDisplayPanel>();
				panel.WalkthroughImage = LevelScene.Ui("Image", guide).AddComponent<Image>();
				panel.WalkthroughText = LevelScene.Ui("Text", guide).AddComponent<Text>();
				LevelScene.Ui("Scrollbar", guide).AddComponent<Scrollbar>();
				var prefab = LevelScene.Ui("GuideButton", LevelScene.Ui("Prefabs", guide));
				// Deactivating the Prefabs holder keeps the GuideButton template from waking as a
				// live button, so only the buttons under List count.
				prefab.transform.parent.gameObject.SetActive(false);
				prefab.AddComponent<Toggle>();
				LevelScene.Ui("Label", prefab).AddComponent<Text>();
				var list = LevelScene.Ui("List", guide);
				list.AddComponent<ToggleGroup>();
				list.AddComponent<GuideList>().ButtonPrefab = prefab.AddComponent<GuideButton>();
			});
			var buttons = GameObject.Find("List").GetComponentsInChildren<GuideButton>();
			// Labels read "Level " plus each LevelNumber in order 1, 2, and the first toggle
			// starts on, so level 1's text is already shown.
			Assert.Equal(new[] { "Level 1", "Level 2" }, Array.ConvertAll(buttons, b => b.GetComponentInChildren<Text>().text));
			Assert.True(buttons[0].GetComponent<Toggle>().isOn);
			Assert.Equal("Build the sawmill first", panel.WalkthroughText.text);

			var scrollbar = panel.GetComponentInChildren<Scrollbar>();
			scrollbar.value = 0.3f;
			// The ToggleGroup turns the first toggle off; the panel swaps text and screenshot and
			// sets the scrollbar from 0.3 back to 1.
			buttons[1].GetComponent<Toggle>().isOn = true;
			Assert.False(buttons[0].GetComponent<Toggle>().isOn);
			Assert.Equal("Mind the bandits", panel.WalkthroughText.text);
			Assert.Equal("shot2", panel.WalkthroughImage.sprite.name);
			Assert.Equal(1, scrollbar.value);

			// Destroying the list and running one more frame lets the destroy handling of
			// GuideList and its buttons run inside the test.
			UnityEngine.Object.Destroy(GameObject.Find("List"));
			Engine.Frame();
		}

		/// <summary>
		/// A minimal ItemsPanel: its overrides only record hover and press by index, so Reports
		/// shows which calls reached the subclass.
		/// </summary>
		class Tips : ItemsPanel
		{
			public List<Image> Icons = new List<Image>(), Others = new List<Image>();
			public List<string> Reports = new List<string>();

			void Awake()
			{
				// The groups are added before PanelAwake, with "icons" first, the group the tip
				// follows.
				Addgroup("icons", Icons);
				Addgroup("others", Others);
				PanelAwake();
			}

			internal override void PanelOnMouseOver(int index) => Reports.Add("over" + index);

			internal override void PanelOnMouseDown(int index) => Reports.Add("down" + index);
		}

		[Fact]
		public void ItemsPanelTipFollowsItsFirstGroup()
		{
			Tips tips = null;
			Load("MapScene", () =>
			{
				var go = LevelScene.Ui("Tips", null);
				foreach (string group in new[] { "icons", "others" })
				{
					var holder = LevelScene.Ui(group, go);
					for (int i = 0; i < 2; i++)
						LevelScene.Ui("item" + i, holder).transform.localPosition = new Vector3(i * 5, 1);
					// GetComponentsInChildren also returns the holder's own transform, so it is
					// skipped; each group ends up with two Images at local (0, 1) and (5, 1).
					Array.ForEach(holder.GetComponentsInChildren<Transform>(), t => { if (t != holder.transform) t.gameObject.AddComponent<Image>(); });
				}
				LevelScene.Ui("Text", LevelScene.Ui("Tip", go)).AddComponent<Text>();
				tips = go.AddComponent<Tips>();
			});
			var tip = tips.transform.Find("Tip").gameObject;
			Assert.False(tip.activeSelf);

			// Hovering icon 1 shows the tip at that icon's position, (5, 1).
			tips.OnMouseOverImage(tips.Icons[1]);
			Assert.True(tip.activeSelf);
			Assert.Equal(new Vector3(5, 1), tip.transform.position);
			tips.OnMouseDownImage(tips.Icons[1]);
			tips.OnMouseExitImage();
			Assert.False(tip.activeSelf);

			// An image from "others" neither shows the tip nor reaches the overrides: Reports
			// holds only the icon's "over1" and "down1".
			tips.OnMouseOverImage(tips.Others[0]);
			tips.OnMouseDownImage(tips.Others[0]);
			Assert.False(tip.activeSelf);
			Assert.Equal(new[] { "over1", "down1" }, tips.Reports);
		}

		[Fact]
		public void LoadNewSpriteDecodesAFileOrGivesTheDefault()
		{
			string file = Path.Combine(Application.persistentDataPath, "shot.png");
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllBytes(file, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAC0lEQVR42mNgwAQAABQAAe5aaQkAAAAASUVORK5CYII="));
			// LoadNewSprite is expected to give a sprite whose rect spans the whole decoded image,
			// 3 by 2 here.
			var sprite = CommonIncludes.LoadNewSprite(file);
			Assert.Equal(new Rect(0, 0, 3, 2), sprite.rect);

			var fallback = LevelScene.Resource("default");
			// A missing path and an undecodable three-byte file both return the very fallback
			// passed in, checked with Assert.Same.
			Assert.Same(fallback, CommonIncludes.LoadNewSprite(file + ".missing", fallback));
			File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
			Assert.Same(fallback, CommonIncludes.LoadNewSprite(file, fallback));
		}
	}
}

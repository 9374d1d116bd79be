/*
 * Tests fog and forest patches, a rain cloud that regrows trees, its timer and a water tower on
 * the example's level. Patch adds a road point at (0,1) linked to point 1 and builds the patch at
 * (0,2) with four tree positions and an inactive prefab tree. Tree builds a tree whose state order
 * decides whether it starts alive or as a stump. The tests click objects, run time, and check work
 * flags, gold, tree visibility, the timer's fill and work times.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.LevelScene;

namespace Program.Tests
{
	/// <summary>
	/// J11 and J12 in the example's level: a fog or forest patch at (0,2) on a side road off the
	/// crossing (0,-2), a rain cloud with a regenerator and timer, a water tower by the sawmill.
	/// </summary>
	public class ForestWaterTests : EngineTest
	{
		/// <summary>
		/// The patch position; the added road point sits one unit below it.
		/// </summary>
		static readonly Vector3 At = new Vector3(0, 2);

		static T Patch<T>(State state) where T : Fog
		{
			var roads = GameObject.Find("Roads").GetComponent<CWaypoints>();
			// The new point becomes child index 3 of Roads, which relies on Roads already having
			// three children. It is then moved to (0,1) and linked to point 1.
			new GameObject("point").transform.SetParent(roads.transform);
			roads.transform.GetChild(3).position = new Vector3(0, 1);
			roads.links.Add(new CWaypoints.Link(1, 3));
			var prefabs = new GameObject("TreePrefabs");
			// The prefab holder is inactive, so Trees, which uses FindObjectsOfType, does not
			// count the prefab; the fog test expects exactly the four placed trees.
			prefabs.SetActive(false);
			var patch = Building("patch", At);
			patch.GetComponent<StateController>().GetStates.Add(state);
			var fog = patch.gameObject.AddComponent<T>();
			// Four tree positions; the forest test expects only the trees at x -1 and 1.5 to be
			// taken.
			SetField(fog, "TreePositions", new List<Vector3> { new Vector3(-1, 0), new Vector3(1.5f, 0), new Vector3(0, 1), new Vector3(2, 1) });
			SetField(fog, "TreePrefab", Tree(prefabs.transform, true, Vector3.zero));
			return fog;
		}

		static InteractableObject Tree(Transform parent, bool alive, Vector3 position)
		{
			var tree = Building("tree", position, parent);
			tree.GetComponent<BoxCollider2D>().size = Vector2.one;
			var states = tree.GetComponent<StateController>();
			states.GetStates.Add(Work("Alive", 1, Cost(Gold, 1), new ResourceList(Wood, 5)));
			// With alive true the list is Alive, Stump; otherwise it is Stump, Alive. Cycle index
			// 0 then starts the tree on the first of these.
			states.GetStates.Insert(alive ? 1 : 0, new State { StateName = "Stump", WorkTime = 0.5f });
			states.CycleIndex = 0;
			return tree;
		}

		static InteractableObject[] Trees() => Object.FindObjectsOfType<InteractableObject>().Where(o => o.Name == "tree").ToArray();

		[Fact]
		public void ForestQueuesTheNearestTreesUpToThree()
		{
			StartLevel(() =>
			{
				var forest = Patch<Forest>(new State { StateName = "forest" });
				var clicks = forest.GetComponent<InteractionController>();
				clicks.DefaultClick = false;
				clicks.OnClick.AddListener(forest.Click);
				clicks.OnRightClick.AddListener(forest.RightClick);
			});
			// Four left clicks and one right click leave two trees busy. Gold falls from 30 to 28,
			// 1 gold for each tree's Alive state.
			for (int i = 0; i < 4; i++)
			{
				Click(At);
			}
			Click(At, 1);
			var busy = Trees().Where(t => t.IsWorkTarget || t.IsWorkInProgress).Select(t => t.transform.position.x);
			Assert.Equal(new[] { -1f, 1.5f }, busy.OrderBy(x => x));
			Assert.Equal(28, CLevelController.Instance.GetInventoryObjectCount(Gold));

			// Moving the mouse away and back makes the patch hovered again, so the info row value
			// reads 2.
			MoveMouse(new Vector3(0, 8));
			MoveMouse(At);
			Assert.Equal("2", GameObject.Find("LeftRow/value0").GetComponent<Text>().text);
		}

		[Fact]
		public void FogClearsAfterItsLastStage()
		{
			StartLevel(() => Patch<Fog>(new State { StateName = "fog", WorkTime = 0.2f }));
			var fog = GameObject.Find("patch").GetComponent<InteractableObject>();
			var trees = Trees();
			Assert.Equal(4, trees.Length);
			Assert.All(trees, t => Assert.Same(fog.PlacePos.neighbours[0], t.PlacePos.neighbours[0].neighbours[0]));

			Click(At);
			// 3.2 seconds after one click the fog's stages are done: its interaction is disabled
			// and every tree is fully transparent with its collider off.
			Engine.Run(3.2f);
			Assert.True(fog.GetComponent<InteractionController>().IsInteractionDisabled);
			Assert.All(trees, t => Assert.Equal(0f, t.GetComponentInChildren<SpriteRenderer>().color.a));
			Assert.All(trees, t => Assert.False(t.GetComponent<Collider2D>().enabled));
		}

		[Fact]
		public void RainTimerFillsForwardThenBackAndTreesRegrow()
		{
			Image fill = null;
			StartLevel(() =>
			{
				var rain = Building("rain", new Vector3(0, 3));
				var states = rain.GetComponent<StateController>();
				states.GetStates.Add(new State { StateName = "dry", WorkTime = 1 });
				var wet = new State { StateName = "rain", WorkTime = 1 };
				// The rain state needs an E_TIME worker, and its end calls ActivateAllTree on the
				// regenerator.
				wet.RequiredWorkers.Add(new RequiredWorker { workerType = E_PEOPLE_TYPE.E_TIME });
				states.GetStates.Add(wet);
				states.CycleIndex = 0;
				wet.interaction.EndInteraction.AddListener(rain.gameObject.AddComponent<TreeRegenerator>().ActivateAllTree);
				// One stump at (-2,2) and one live tree at (-4,3); after the rain both are
				// expected Alive and not working.
				Tree(null, false, new Vector3(-2, 2));
				Tree(null, true, new Vector3(-4, 3));
				var timer = Ui("RainTimer", null).AddComponent<LevelRainTiming>();
				fill = timer.gameObject.AddComponent<Image>();
				SetField(timer, "_fillImage", fill);
			});
			Click(new Vector3(0, 3));
			// The fill goes forward through the 1-second dry state and back through the rain
			// state. At 0.5 s it is about 0.5; at 1.25 s it is about 1 − 0.25 = 0.75.
			Engine.Run(0.5f);
			Assert.InRange(fill.fillAmount, 0.4f, 0.6f);
			Engine.Run(0.75f);
			Assert.InRange(fill.fillAmount, 0.65f, 0.85f);
			Engine.Run(1.5f);
			Assert.All(Trees(), t => Assert.Equal("Alive", t.CurrentState.StateName));
			Assert.All(Trees(), t => Assert.False(t.IsWorkInProgress));
		}

		[Fact]
		public void RainTimerGoesWithoutRegenerator()
		{
			StartLevel(() => Ui("RainTimer", null).AddComponent<LevelRainTiming>());
			// Without a TreeRegenerator in the level, the RainTimer object is expected to be gone
			// once the level has started.
			Assert.False(GameObject.Find("RainTimer"));
		}

		[Fact]
		public void EmptyTowerDoublesWorkTimeOnce()
		{
			StartLevel(() =>
			{
				// Both Sawmill and Castle get a Water child and a WaterNeed, so the test can tell
				// which one the tower affects.
				foreach (var building in new[] { Sawmill, Castle })
				{
					new GameObject("Water").transform.SetParent(building.transform, false);
					building.gameObject.AddComponent<WaterNeed>();
				}
				var tower = Building("tower", new Vector3(7, 0));
				var area = new GameObject("Area");
				area.transform.SetParent(tower.transform, false);
				// An 8×8 area around the tower at (7,0) covers x 3 to 11 and y -4 to 4; the test
				// expects it to reach the Sawmill but not the Castle.
				area.AddComponent<BoxCollider2D>().size = new Vector2(8, 8);
				var water = tower.gameObject.AddComponent<WaterTower>();
				var states = tower.GetComponent<StateController>();
				// Four pump states, two ending in FillTower and two in EmptyTower, cycled in that
				// order.
				foreach (bool fills in new[] { true, true, false, false })
				{
					var state = new State { StateName = "pump", WorkTime = 0.1f };
					state.interaction.EndInteraction.AddListener(fills ? water.FillTower : water.EmptyTower);
					states.GetStates.Add(state);
				}
				states.CycleIndex = 0;
			});
			// Sawmill work time before each of six pump cycles. It is 4 while the tower is empty,
			// which also shows Water, and 2 after a fill. Emptying twice gives 4, not 8, so the
			// doubling applies once.
			foreach (float workTime in new[] { 4f, 2f, 2f, 4f, 4f, 2f })
			{
				Assert.Equal(workTime, Sawmill.CurrentState.WorkTime);
				Assert.Equal(workTime > 2, Sawmill.transform.Find("Water").gameObject.activeSelf);
				Click(new Vector3(7, 0));
				Engine.Run(0.2f);
			}
			// The Castle, outside the area, keeps its work time of 5 and its Water child stays
			// hidden.
			Assert.Equal(5, Castle.CurrentState.WorkTime);
			Assert.False(Castle.transform.Find("Water").gameObject.activeSelf);
		}
	}
}

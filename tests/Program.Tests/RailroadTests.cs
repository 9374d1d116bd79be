/*
 * Builds a level with a main Railroad and a SubRailroad that share their first nine parts, rail
 * objects made as buildings beside the track, a switch, and a train pulling one wagon. The tests
 * then check the states the parts take from those objects and how the train moves, stops, loads
 * and unloads. StartRail does the setup inside StartLevel and runs its optional callback last, so
 * a test can change fields before the level starts. Track, Car and Child build the objects. Until
 * steps frames of 0.02 s until a condition holds or the time is spent, then asserts it.
 */
using System;
using System.Linq;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static Example.LevelScene;

namespace Program.Tests
{
	/// <summary>
	/// J9 on the example's level with a railroad of 14 parts along y = -4 (part i at x = i - 6):
	/// a slow-down, a block and a station (each attached to the part after its nearest one: parts
	/// 2, 4 and 8), a train with one wagon, and a branch that leaves the main path at part 9 with
	/// its switch.
	/// </summary>
	public class RailroadTests : EngineTest
	{
		/// <summary>
		/// Set inside StartRail's callback and read by the tests after it returns.
		/// </summary>
		Railroad rail;
		SubRailroad sub;
		InteractableObject block, lever;
		Train train;
		Wagon wagon;
		Sprite[] sprites;

		void StartRail(Action more = null)
		{
			StartLevel(() =>
			{
				UnityEngine.Object.FindObjectOfType<CLevelConfig>().start_resorce = new ResourceList(new[] { 0, 5, 5, 30 });
				// Five rail sprites: the tests expect a blocked part to show sprites[4] and a free
				// one sprites[0].
				sprites = Enumerable.Range(0, 5).Select(i => Resource("rail" + i)).ToArray();
				rail = Track<Railroad>(null, 14);
				// The sub track is a child of the main one and diverges from part 9 on; the switch
				// test asserts that part 8 is the same object on both.
				sub = Track<SubRailroad>(rail.transform, 9);

				var slow = Building("slow", new Vector3(-5, -4));
				slow.GetComponent<StateController>().GetStates.Add(Work("mend", 1, Cost(Gold, 5), new ResourceList()));
				Child(slow.mainImage.gameObject, "img_0");
				SetField(slow.gameObject.AddComponent<RailObject>(), "state", E_RAIL_OBJECT_STATE.SPEED_DOWN);

				block = Building("block", new Vector3(-3, -4));
				block.GetComponent<StateController>().GetStates.Add(Work("clear", 0.5f, new StateResources { Resources = new ResourceList { [Metal] = 5, [Wood] = 5 } }, new ResourceList()));
				SetField(block.gameObject.AddComponent<RailObject>(), "state", E_RAIL_OBJECT_STATE.BLOCK);

				var station = Building("station", new Vector3(1, -4)).gameObject;
				var load = new State { StateName = "load", WorkTime = 0.5f };
				station.GetComponent<StateController>().GetStates.Add(load);
				station.GetComponent<StateController>().CycleIndex = 0;
				var stop = station.AddComponent<RailStation>();
				SetField(stop, "state", E_RAIL_OBJECT_STATE.STATION);
				SetField(stop, "LoadType", ResourseType.Wood);
				// Arrival starts the station's work and the end of its load work calls FreeTrain,
				// so the train waits there for the 0.5 s of loading.
				var arrived = new UnityEvent();
				arrived.AddListener(station.GetComponent<WorkerController>().StartWork);
				SetField(stop, "OnTrainArrived", arrived);
				load.interaction.EndInteraction.AddListener(stop.FreeTrain);

				// The switch stands at y = -8, away from the parts; clicking it flips the
				// branches.
				lever = Building("switch", new Vector3(0, -8));
				lever.GetComponent<StateController>().GetStates.Add(new State { StateName = "switch", WorkTime = 0.1f });
				lever.GetComponent<StateController>().CycleIndex = 0;
				lever.gameObject.AddComponent<RailroadSwitch>();

				train = Car<Train>();
				wagon = Car<Wagon>();
				Child(wagon.transform.GetChild(0).gameObject, "Wood");
				// The wagon follows the train; these accelerations, stop times and maxSpeed set
				// the timings the tests wait for.
				SetField(train, "PreviousWagon", wagon);
				SetField(train, "maxAccelerationUp", 16f);
				SetField(train, "maxAccelerationDown", 32f);
				SetField(train, "stationStopTime", 0.1f);
				SetField(train, "stopTime", 0.5f);
				train.maxSpeed = 8;
				more?.Invoke();
			});
		}

		/// <summary>
		/// A railroad with its default (free) rail object far off and its parts; parts from split
		/// on lie at y = -6.
		/// </summary>
		T Track<T>(Transform parent, int split) where T : BaseRailroad
		{
			var go = new GameObject(typeof(T).Name);
			go.transform.SetParent(parent);
			Child(go, "free", typeof(RailObject)).transform.position = new Vector3(0, 50);
			var holder = Child(go, "PartsHolder");
			for (int i = 0; i < 14; i++)
			{
				var part = Child(holder, "part" + i);
				// Part i lies at x = i - 6, from -6 to 7; parts at or after split drop to y = -6,
				// so with split 14 the main track stays at -4.
				part.transform.position = new Vector3(i - 6, i < split ? -4 : -6);
				// "next" lies one unit right of the part, the same as the spacing between parts.
				Child(part, "next").transform.localPosition = Vector3.right;
				var image = Child(part, "image", typeof(HitImage));
				Child(image, "Bushes");
				Child(image, "Caps");
				// Rail and Sleepers get the same five sprites, each showing the one matching the
				// part's state.
				Child(image, "Rail", typeof(SpriteRenderer), typeof(CImageHolder)).GetComponent<CImageHolder>().Sprites = sprites.ToList();
				Child(image, "Sleepers", typeof(SpriteRenderer), typeof(CImageHolder)).GetComponent<CImageHolder>().Sprites = sprites.ToList();
				Child(Child(image, "rail_particles"), "wreckage_particle", typeof(ParticleSystem));
				// The block test reads this red back from the part's ParticleSystem.
				SetField(part.AddComponent<RailPart>(), "ParticleWoodIronColor", (ParticleSystem.MinMaxGradient)Color.red);
			}
			return go.AddComponent<T>();
		}

		T Car<T>() where T : Wagon
		{
			var go = Child(rail.gameObject, typeof(T).Name);
			Child(go, "body");
			return go.AddComponent<T>();
		}

		/// <summary>
		/// worldPositionStays is false, so the child keeps its local transform relative to the
		/// parent.
		/// </summary>
		static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var go = new GameObject(name, components);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		static void Until(Func<bool> done, float seconds)
		{
			// The last check fails the test if the time ran out before done held.
			for (float t = 0; t < seconds && !done(); t += 0.02f) Engine.Frame();
			Assert.True(done());
		}

		[Fact]
		public void BlockClearedTrainLoadsAtStationAndComesBack()
		{
			StartRail();
			// Part 4 starts blocked, and after 0.5 s the train is still at the origin.
			var part = rail.GetPart(4).transform.Find("image");
			Assert.Equal(E_RAIL_OBJECT_STATE.BLOCK, rail.GetPart(4).State);
			Assert.Same(sprites[4], part.Find("Rail").GetComponent<SpriteRenderer>().sprite);
			Assert.Equal(Color.red, part.GetComponentInChildren<ParticleSystem>().main.startColor.color);
			Engine.Run(0.5f);
			Assert.Equal(Vector3.zero, train.transform.position);

			// Clicking the block clears it; within 6 s the wagon shows its wood, the train is
			// between x 3 and 5, about a unit ahead of the wagon, and part 4 shows the free
			// sprite.
			Click(block.transform.position);
			var cargo = wagon.transform.Find("body/Wood").gameObject;
			Until(() => cargo.activeSelf, 6);
			Assert.Equal(E_RAIL_OBJECT_STATE.FREE, rail.GetPart(4).State);
			Assert.Same(sprites[0], part.Find("Rail").GetComponent<SpriteRenderer>().sprite);
			Assert.InRange(train.transform.position.x, 3, 5);
			Assert.Equal(1, Vector3.Distance(train.transform.position, wagon.transform.position), 1);
			Assert.Equal(E_RAIL_OBJECT_STATE.FREE, rail.GetPart(0).State);

			// Back at the start the wagons unload and, the station being reachable, it sets off again.
			Until(() => !cargo.activeSelf, 4);
			// The unloaded wagon is back near part 0, at x -6.
			Assert.Equal(-6, wagon.transform.position.x, 1);
		}

		[Fact]
		public void OnAClearPathTheTrainRunsOnToTheEnd()
		{
			StartRail(() =>
			{
				// The block is freed before the level starts, so nothing stands between the train
				// and the end of the path.
				SetField(block.GetComponent<RailObject>(), "state", E_RAIL_OBJECT_STATE.FREE);
				SetField(train, "stopTime", 5f);
				// Objects four parts wide by either end of the path take only the parts there are.
				foreach (var at in new[] { new Vector3(-6, -4), new Vector3(7, -4), new Vector3(7, -6) })
					Building("end", at).gameObject.AddComponent<RailObject>().ConnectedRailPartConut = 4;
			});
			// Each end object is four parts wide, but only parts 0 and 13 of either track exist
			// beside them, and those take the object.
			Assert.Equal("end end end end", string.Join(" ", new[] { rail.GetPart(0), rail.GetPart(13), sub.GetPart(0), sub.GetPart(13) }.Select(p => p.GetRailObject().name)));
			var cargo = wagon.transform.Find("body/Wood").gameObject;
			Until(() => cargo.activeSelf, 3);
			Until(() => !cargo.activeSelf, 3);
			// The train has loaded and unloaded within 6 s and stands between x 5 and 7, by the
			// last part.
			Assert.InRange(train.transform.position.x, 5, 7);
		}

		/// <summary>
		/// Cleared, the stop (on part 6) is back after its reload time, for its work time; a train
		/// moving onto it puts that off.
		/// </summary>
		[Fact]
		public void StopReArmsUnlessATrainMovedOn()
		{
			InteractableObject stop = null;
			StartRail(() =>
			{
				stop = Building("stop", new Vector3(-1, -4));
				stop.GetComponent<StateController>().GetStates.Add(new State { StateName = "open", WorkTime = 0.5f });
				stop.GetComponent<StateController>().CycleIndex = 0;
				SetField(stop.gameObject.AddComponent<RailStopObject>(), "ReloadTime", 2f);
			});
			// The stop at x -1 lands on part 6 and starts as STOP.
			var part = rail.GetPart(6);
			Assert.Equal(E_RAIL_OBJECT_STATE.STOP, part.State);
			// Once cleared after its 0.5 s of work, the part stays free for 1.5 s, turns back to
			// STOP when its 2 s reload is over, and frees itself again after its work time.
			Click(stop.transform.position);
			Until(() => part.State == E_RAIL_OBJECT_STATE.FREE, 1);
			Engine.Run(1.5f);
			Assert.Equal(E_RAIL_OBJECT_STATE.FREE, part.State);
			Until(() => part.State == E_RAIL_OBJECT_STATE.STOP, 1);
			Until(() => part.State == E_RAIL_OBJECT_STATE.FREE, 1);

			// With the block cleared, the train moves onto part 6 and the part never returns to
			// STOP within 200 frames.
			Click(block.transform.position);
			for (int i = 0; i < 200; i++)
			{
				Engine.Frame();
				Assert.NotEqual(E_RAIL_OBJECT_STATE.STOP, part.State);
			}
		}

		[Fact]
		public void SwitchFlipsWhichBranchIsFree()
		{
			StartRail();
			Assert.Same(rail.GetPart(8), sub.GetPart(8));
			Assert.NotSame(rail.GetPart(9), sub.GetPart(9));
			// Starting with the main branch free, each lever click followed by 0.3 s (work time
			// 0.1 s) swaps which part 9 is FREE and which is BLOCK.
			foreach (bool mainFree in new[] { true, false, true })
			{
				Assert.Equal(mainFree ? E_RAIL_OBJECT_STATE.FREE : E_RAIL_OBJECT_STATE.BLOCK, rail.GetPart(9).State);
				Assert.Equal(mainFree ? E_RAIL_OBJECT_STATE.BLOCK : E_RAIL_OBJECT_STATE.FREE, sub.GetPart(9).State);
				Click(lever.transform.position);
				Engine.Run(0.3f);
			}
		}

		[Fact]
		public void StationsAndSpeedAlongThePath()
		{
			StartRail();
			// With part 4 blocked, no station is reachable from 0 or 4, nor from 9 or from 14, one
			// past the last part.
			Assert.Equal(-1, rail.GetNextAchievableStation(0));
			Assert.Equal(-1, rail.GetNextAchievableStation(4));
			Assert.Equal(-1, rail.GetNextAchievableStation(9));
			Assert.Equal(-1, rail.GetNextAchievableStation(14));
			var station = rail.GetPart(8);
			// From part 5 the station on part 8 gives 10 for STATION, 9 for STATION_SHORT and 8
			// for STATION_WATER and STATION_BLOCK.
			foreach (var (state, stop) in new[] { (E_RAIL_OBJECT_STATE.STATION, 10), (E_RAIL_OBJECT_STATE.STATION_SHORT, 9), (E_RAIL_OBJECT_STATE.STATION_WATER, 8), (E_RAIL_OBJECT_STATE.STATION_BLOCK, 8) })
			{
				station.State = state;
				Assert.Equal(stop, rail.GetNextAchievableStation(5));
			}

			// Speed is 1 at part 0 and 0.67 at part 3, one part before the block. With SPEED_DOWN
			// on part 3, part 2 gets 0.67 × 0.67, and STOP on part 13 gives 0.001 there.
			Assert.Equal(1f, rail.GetSpeedByPoint(0));
			Assert.Equal(0.67f, rail.GetSpeedByPoint(3), 3);
			rail.GetPart(3).State = E_RAIL_OBJECT_STATE.SPEED_DOWN;
			rail.GetPart(13).State = E_RAIL_OBJECT_STATE.STOP;
			Assert.Equal(0.67f * 0.67f, rail.GetSpeedByPoint(2), 3);
			Assert.Equal(0.001f, rail.GetSpeedByPoint(13), 4);
		}
	}
}

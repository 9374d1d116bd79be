/*
 * Tests limiters, blockers, home repair, the mail box and packages on objects added to the
 * example's level. Obj, S, Add, Child and Counter are internal builders that other test classes
 * can use. They make objects with states, set component fields by name, add child objects and
 * count event calls. Cycle clicks an object and runs one work cycle. Home fills shared static
 * fields with a home group that two tests read after StartLevel.
 */
using System;
using System.Linq;
using Example;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static Example.LevelScene;

namespace Program.Tests
{
	/// <summary>
	/// J14: limiters, blockers, home repair, mail box and packages, on objects added to the
	/// example's level.
	/// </summary>
	public class LimiterTests : EngineTest
	{
		/// <summary>
		/// An object with the given states at (x, y), its worker controller of kind T.
		/// </summary>
		internal static InteractableObject Obj<T>(string name, float x, float y, Transform parent, params State[] states) where T : WorkerController
		{
			var o = Building(name, new Vector3(x, y), parent);
			// The default WorkerController is replaced only when T is another kind. It is
			// destroyed immediately so T becomes the object's only worker controller.
			if (typeof(T) != typeof(WorkerController))
			{
				UnityEngine.Object.DestroyImmediate(o.GetComponent<WorkerController>());
				o.gameObject.AddComponent<T>();
			}
			o.GetComponent<StateController>().GetStates.AddRange(states);
			return o;
		}

		internal static State S(string name, float time, ResourceList income = null, int gold = 0)
		{
			// A null income becomes an empty list, and the price is gold gold, 0 by default.
			return new State { StateName = name, WorkTime = time, Price = Cost(Gold, gold), Incom = new StateResources { Resources = income ?? new ResourceList() } };
		}

		internal static T Add<T>(Component o, params (string, object)[] fields) where T : Component
		{
			var c = o.gameObject.AddComponent<T>();
			// Each pair is a field name and value set through SetField, so each name must match a
			// field of T.
			foreach (var (field, value) in fields) SetField(c, field, value);
			return c;
		}

		internal static GameObject Child(Component parent, string name, bool active = true)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			go.SetActive(active);
			return go;
		}

		internal static UnityEvent Counter(int[] count)
		{
			var e = new UnityEvent();
			// The count lives in a one-element array so the listener and the test share it.
			e.AddListener(() => count[0]++);
			return e;
		}

		/// <summary>
		/// The default 0.4 s covers the 0.2 s states used in these tests.
		/// </summary>
		static void Cycle(InteractableObject o, float seconds = 0.4f)
		{
			Click(o.transform.position);
			Engine.Run(seconds);
		}

		[Fact]
		public void CycleAndStateLimitsStopCycling()
		{
			InteractableObject cycler = null, limited = null;
			int[] reached = { 0 };
			// Sprites named 0, 1 and 2. The well's counter shows the cycles left by name: 2 at the
			// start and 1 after one cycle.
			var sprites = new[] { Resource("0"), Resource("1"), Resource("2") }.ToList();
			StartLevel(() =>
			{
				cycler = Obj<WorkerController>("well", -2, 3, null, S("draw", 0.2f));
				cycler.GetComponent<StateController>().CycleIndex = 0;
				Child(cycler, "count").AddComponent<SpriteRenderer>().gameObject.AddComponent<CImageHolder>().Sprites = sprites;
				Add<CycleLimiter>(cycler, ("Count", 2), ("OnLimitReach", Counter(reached)));
				limited = Obj<WorkerController>("mine", 1, 3, null, S("Limited", 0.2f), S("rest", 0.2f));
				limited.GetComponent<StateController>().CycleIndex = 0;
				Add<StateLimiter>(limited, ("Count", 2));
			});
			Assert.Equal("2", cycler.transform.Find("count").GetComponent<SpriteRenderer>().sprite.name);

			Cycle(cycler);
			Assert.Equal("1", cycler.transform.Find("count").GetComponent<SpriteRenderer>().sprite.name);
			Assert.Equal("draw", cycler.CurrentState.StateName);
			Cycle(cycler);
			// After its second cycle the well has no current state, and OnLimitReach has fired
			// once.
			Assert.Null(cycler.CurrentState);
			Assert.Equal(1, reached[0]);

			// With Count 2 the mine goes rest, then Limited, and the next cycle leaves it with no
			// state.
			foreach (string name in new[] { "rest", "Limited" })
			{
				Cycle(limited);
				Assert.Equal(name, limited.CurrentState.StateName);
			}
			Cycle(limited);
			Assert.Null(limited.CurrentState);
		}

		[Fact]
		public void UpgradeLimiterCutsStatesToTheAllowedLevel()
		{
			InteractableObject cut = null, merged = null, given = null, done = null;
			StartLevel(() =>
			{
				// Allows a level count of 1 for the first upgrade type.
				GameObject.Find("LevelConfig").GetComponent<CLevelConfig>().upgradeCounts[0] = 1;
				// By the asserts below, index 2 of this income is wood and index 3 gold: the
				// merged object gains 5 wood and the given one 4 gold.
				var top = S("top", 1, new ResourceList(new[] { 0, 0, 5, 4 }));
				cut = Obj<WorkerController>("a", -2, 3, null, S("s0", 1), S("s1", 1), S("s2", 1));
				Add<UpgradeLimiter>(cut, ("FinalState", top));
				merged = Obj<WorkerController>("b", 1, 3, null, S("s0", 1, new ResourceList(Wood, 2)), S("s1", 1));
				Add<UpgradeLimiter>(merged, ("FinalState", top), ("IsAddFinalState", false), ("type", E_UPGRADE_TYPE.E_FOOD));
				given = Obj<WorkerController>("c", 4, 3, null);
				Add<UpgradeLimiter>(given, ("FinalState", top), ("IsAddFinalState", false), ("BaseLevelCount", 0));
				done = Obj<WorkerController>("d", 7, 3, null, S("s0", 1));
				Add<UpgradeLimiter>(done, ("FinalState", top), ("BaseLevelCount", 0), ("type", E_UPGRADE_TYPE.E_FOOD));
			});

			// a is cut to s0 and s1, and top is appended. b keeps only s0, with top's 5 wood
			// merged into its 2 for 7. c, with no states, adds top's 4 gold to 30 for 34. d ends
			// with no current state.
			Assert.Equal(new[] { "s0", "s1", "top" }, cut.GetComponent<StateController>().GetStates.Select(s => s.StateName));
			Assert.Equal(new[] { "s0" }, merged.GetComponent<StateController>().GetStates.Select(s => s.StateName));
			Assert.Equal(7, merged.CurrentState.Incom.Resources[Wood]);
			Assert.Equal(34, CLevelController.Instance.PlayersResources[Gold]);
			Assert.Null(done.CurrentState);
		}

		[Fact]
		public void BlockerUnlocksWhenItsBlockersIncomeIsInStock()
		{
			InteractableObject bridge = null, rock1 = null, rock2 = null;
			StartLevel(() =>
			{
				// The bridge costs 5 gold and carries a lock sprite as its special requirement.
				// With its two blockers, the price is expected to also need 2 food and the counter
				// reads 0/2.
				var build = S("build", 0.2f, null, 5);
				build.Price.SpecialRequirementsSprite = Resource("lock");
				bridge = Obj<WorkerController>("bridge", -2, 3, null, build);
				Child(Child(bridge, "counter").transform, "text").AddComponent<Text>();
				foreach (string name in new[] { "icon", "GoldFX", "Arrow", "fx-build-up" }) Child(bridge, name, false);
				rock1 = Obj<WorkerController>("rock", 1, 3, null, S("clear", 0.2f, new ResourceList(Food, 1)));
				rock2 = Obj<WorkerController>("rock", 4, 3, null, S("clear", 0.2f, new ResourceList(Food, 1)));
				rock1.gameObject.AddComponent<DropIncomController>();
				rock2.gameObject.AddComponent<DropIncomController>();
				Add<InteractableBlocker>(bridge, ("Blockers", new[] { rock1, rock2 }.ToList()));
			});
			Func<string, bool> shown = name => bridge.transform.Find(name).gameObject.activeSelf;
			Assert.Equal("0/2", bridge.GetComponentInChildren<Text>().text);
			Assert.Equal(2, bridge.CurrentState.Price.Resources[Food]);
			// Cycling the locked bridge spends nothing, so gold stays 30.
			Cycle(bridge);
			Assert.Equal(30, CLevelController.Instance.PlayersResources[Gold]);

			// rock1 is clicked and rock2 cycled for 7 s, so both drop their 1 food. The lock
			// sprite is then cleared, the counter hidden, and icon, GoldFX and Arrow shown.
			Click(rock1.transform.position);
			Cycle(rock2, 7);
			Assert.Null(bridge.CurrentState.Price.SpecialRequirementsSprite);
			Assert.False(shown("counter"));
			Assert.True(shown("icon") && shown("GoldFX") && shown("Arrow"));

			// Building the unlocked bridge spends the 2 food and swaps the arrow for the build
			// effect.
			Cycle(bridge);
			Assert.Equal(0, CLevelController.Instance.PlayersResources[Food]);
			Assert.False(shown("Arrow"));
			Assert.True(shown("fx-build-up"));
		}

		/// <summary>
		/// Set by Home and read by the tests. EngineTest's assembly attribute turns off parallel
		/// tests, so two tests never fill these at once.
		/// </summary>
		static InteractableObject home, generator, mailbox;
		static StatesChangerSenser senser;

		static void Home()
		{
			var group = new GameObject("homes").transform;
			home = Obj<WorkerController>("home", -2, 3, group, S("up1", 1), S("up2", 1));
			home.mainImage.gameObject.AddComponent<Animator>();
			Add<UpgradeLimiter>(home, ("FinalState", S("top", 1)));
			Add<GiveHomeResourcesBubble>(home);
			var icons = Child(home, "icons").AddComponent<IconController>();
			icons.SmallIcon = Child(icons, "small").AddComponent<SpriteRenderer>();
			icons.BigIcon = Child(icons, "big").AddComponent<SpriteRenderer>();
			// The generator is a child of home with a BuildingWorkerController; its income is 2
			// wood and -3 gold by the index reading above.
			generator = Obj<BuildingWorkerController>("resourse_generator", -2, 6, home.transform, S("gen", 1, new ResourceList(new[] { 0, 0, 2, -3 })));
			Child(generator.mainImage, "WorkerIcon").AddComponent<SpriteRenderer>();
			var repairs = new[] { S("repair1", 0.2f), S("repair2", 0.2f) }.ToList();
			// The two repair states, along with the small and big icons, go to the changer; the
			// test expects them placed in front of home's own states.
			Add<StartStatesChanger>(Child(group, "changer").transform, ("States", repairs), ("SmallIcon", Resource("small")), ("BigIcon", Resource("big")));
			senser = Add<StatesChangerSenser>(Child(group, "senser").transform);
			senser.OnStartStatesEnd.AddListener(() => senser.SetAnimationTrigger("repaired"));
			mailbox = Obj<WorkerController>("mailbox", 1, 3, group, S("build", 0.2f));
			Add<MailBoxActivator>(mailbox);
		}

		[Fact]
		public void HomeRepairStagesComeFirstThenTheGeneratorStarts()
		{
			StartLevel(Home);
			var bubble = home.GetComponent<GiveHomeResourcesBubble>();
			var animator = home.mainImage.GetComponent<Animator>();
			// The repairs come first, then up1 and the final top; up2 is not kept.
			Assert.Equal(new[] { "repair1", "repair2", "up1", "top" }, home.GetComponent<StateController>().GetStates.Select(s => s.StateName));
			Assert.Equal(new[] { 0, 0, 0, 10, 20, 30, 40, 0 }, bubble.Values);
			Assert.Equal(new[] { 0, 0, 0, 1, 2, 3, 4, 0 }, bubble.Mail);
			Assert.Equal("big", home.GetComponentInChildren<IconController>().BigIcon.sprite.name);
			Assert.Equal(Animator.StringToHash("noRepairs"), animator.playedStateHash);

			// After the first repair the generator is idle. After the second it works, and the
			// senser's listener sets the repaired trigger.
			Cycle(home);
			Assert.False(generator.IsWorkInProgress);
			Cycle(home);
			Assert.True(generator.IsWorkInProgress);
			Assert.True(animator.IsTriggerSet("repaired"));
		}

		[Fact]
		public void MailBoxTurnsTheHomeCostsIntoGains()
		{
			StartLevel(Home);
			// After the mail box is built, the generator's -3 gold becomes +3 and its 2 wood
			// stays.
			Cycle(mailbox);
			Assert.Equal(3, generator.CurrentState.Incom.Resources[Gold]);
			Assert.Equal(2, generator.CurrentState.Incom.Resources[Wood]);
		}

		[Fact]
		public void PackagesGoToStockAndDropPilesWithTheNextPackage()
		{
			InteractableObject post = null;
			var package = Resource("package_res");
			StartLevel(() =>
			{
				var level = GameObject.Find("Level").GetComponent<CLevelController>();
				// Package drops use the level's default drop resource.
				level.packageDropRes = level.defaultDropRes;
				// PackageController is looked up by name in the InteractableObject assembly and
				// added as a component, with two item sprites set on it.
				var packages = new GameObject("packages").AddComponent(typeof(InteractableObject).Assembly.GetType("Interactable.PackageController"));
				SetField(packages, "PackegeItems", new[] { Resource("1p_res"), Resource("2p_res") }.ToList());
				post = Obj<WorkerController>("post", -2, 3, null, S("send", 0.2f, new ResourceList(package, 2)));
				post.gameObject.AddComponent<DropIncomController>();
			});
			// One second covers the 0.2 s send, so 2 packages enter stock and two piles drop. Each
			// pile shows the package sprite first and an item sprite second; the names are sorted
			// so pile order does not matter.
			Cycle(post, 1);
			Assert.Equal(2, CLevelController.Instance.PlayersResources[package]);
			var piles = UnityEngine.Object.FindObjectsOfType<GetIncomController>().Select(p => p.GetComponentsInChildren<SpriteRenderer>());
			Assert.Equal(new[] { "1p_res", "2p_res" }, piles.Select(p => p[1].sprite.name).OrderBy(n => n));
			Assert.All(piles, p => Assert.Same(package, p[0].sprite));
		}
	}
}

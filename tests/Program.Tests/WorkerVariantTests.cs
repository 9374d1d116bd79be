/*
 * Tests worker variants built on InteractableObject: a building with worker slots, a clicker paid
 * once per cycle, a timed state that runs without a click, income per arrived worker, peasant
 * piles that expire, a cooperator that switches a group of objects off and on, and effects that
 * follow an object's work. Each test builds its objects in the StartLevel callback. It then drives
 * the level through Click, MoveMouse and Engine.Run and checks resources, states and components.
 */
using System.Linq;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.LevelScene;
using static Program.Tests.LimiterTests;

namespace Program.Tests
{
	/// <summary>
	/// J15: the slots building, the clicker, build income, peasants' piles and object effects.
	/// </summary>
	public class WorkerVariantTests : EngineTest
	{
		/// <summary>
		/// Gives the building a WorkerIcon renderer, sets the slot count and the cycle limit (-1
		/// unless given), and routes clicks to the slot controller instead of the default click.
		/// </summary>
		static BuildingWorkerController Slots(InteractableObject o, int max, int limit = -1)
		{
			Child(o.mainImage, "WorkerIcon").AddComponent<SpriteRenderer>();
			var slots = o.GetComponent<BuildingWorkerController>();
			SetField(slots, "MaxWorkerCount", max);
			SetField(slots, "CountLimit", limit);
			Clicks(o, slots.Click);
			return slots;
		}

		/// <summary>
		/// Turning DefaultClick off leaves the added listener as the only click handling.
		/// </summary>
		static void Clicks(InteractableObject o, UnityEngine.Events.UnityAction click)
		{
			var c = o.GetComponent<InteractionController>();
			c.DefaultClick = false;
			c.OnClick.AddListener(click);
		}

		/// <summary>
		/// Pads the required workers by copying the first one, so Work must supply at least one.
		/// For example, count 3 gives three identical workers.
		/// </summary>
		static State Workers(int count, float time, ResourceList income = null)
		{
			var state = Work("work", time, Cost(Gold, 0), income ?? new ResourceList());
			while (state.RequiredWorkers.Count < count) state.RequiredWorkers.Add(state.RequiredWorkers[0]);
			return state;
		}

		[Fact]
		public void SlotBuildingCallsAndSendsHomeWorkersAndClosesAfterItsCycles()
		{
			InteractableObject mill = null, big = null;
			// A one-element array lets the Counter listener raise a count that the test reads
			// later.
			int[] ends = { 0 };
			var bad = new AudioClip();
			StartLevel(() =>
			{
				mill = Obj<BuildingWorkerController>("mill", 0, 3, null, Workers(2, 1));
				mill.GetComponent<StateController>().CycleIndex = 0;
				var slots = Slots(mill, 2, 2);
				var end = Counter(ends);
				end.AddListener(slots.StartWork);
				SetField(slots, "OnWorkEnd", end);
				big = Obj<WorkerController>("big", 3, 3, null, Workers(3, 1));
				GameObject.Find("Level").GetComponent<CBubble>().BubleBadClickSound = bad;
			});
			var icons = mill.mainImage.GetComponentsInChildren<SpriteRenderer>(true);
			// Neighbouring slot icons sit 0.5 apart.
			Assert.Equal(0.5f, icons[2].transform.localPosition.x - icons[1].transform.localPosition.x);
			// The first slot lies 0.75 left of the mill's centre.
			var slot0 = mill.transform.position + Vector3.left * 0.75f;
			var sounds = CLevelController.Instance.GetComponents<AudioSource>();

			// A click on an empty slot calls a worker and shows its icon, with no bad-click sound.
			Click(slot0);
			Assert.True(icons[1].enabled);
			Assert.DoesNotContain(sounds, s => s.clip == bad);
			Engine.Run(1.5f);
			Assert.True(mill.IsWorkInProgress);
			// A click on big, which needs three workers, tints the first slot icon away from
			// white.
			Click(big.transform.position);
			Engine.Frame();
			Assert.NotEqual(Color.white, icons[0].color);

			// Clicking the filled slot again sends its worker home, so progress stays still for
			// the next half second.
			Click(slot0);
			float progress = mill.mainImage.Progress;
			Engine.Run(0.5f);
			Assert.Equal(progress, mill.mainImage.Progress);

			// Refilling the slot lets the work run out its two cycles: OnWorkEnd fires once and
			// the mill is deactivated.
			Click(slot0);
			Engine.Run(4);
			Assert.Equal(1, ends[0]);
			Assert.False(mill.gameObject.activeSelf);
		}

		[Fact]
		public void ClickerPaysOnceAndCompletesAfterWorkTimePlusOneClicks()
		{
			InteractableObject pump = null;
			StartLevel(() =>
			{
				pump = Obj<ClickerWorkerController>("pump", -2, 3, null, S("pump", 2, null, 5), S("done", 1));
				Child(pump, "ClickFX").AddComponent<ParticleSystem>();
				Clicks(pump, pump.GetComponent<ClickerWorkerController>().OnClick);
			});
			var bubble = CLevelController.Instance.Bubble.bubble.transform;
			Click(pump.transform.position);
			// The first click pays the 5 gold once, leaving 25.
			Assert.Equal(25, CLevelController.Instance.PlayersResources[Gold]);
			// With a work time of 2, finishing takes three clicks, so one click gives progress of
			// 1/3.
			Assert.Equal(1 / 3f, pump.mainImage.Progress, 3);
			Assert.True(pump.GetComponentInChildren<ParticleSystem>().isPlaying);
			MoveMouse(Sawmill.transform.position);
			Engine.Run(1);
			var shown = bubble.position;
			MoveMouse(pump.transform.position);
			Engine.Run(1);
			// While the cycle runs, hovering the pump moves the bubble off the depth it had when
			// shown.
			Assert.NotEqual(shown.z, bubble.position.z);

			Click(pump.transform.position);
			Click(pump.transform.position);
			Assert.Equal("done", pump.CurrentState.StateName);
			// The later clicks finish the cycle without charging again.
			Assert.Equal(25, CLevelController.Instance.PlayersResources[Gold]);
			// The cycle over, the bubble shows again.
			MoveMouse(Sawmill.transform.position);
			MoveMouse(pump.transform.position);
			Engine.Run(1);
			Assert.Equal(shown.z, bubble.position.z);
		}

		[Fact]
		public void TimedStateStartedByTheLastStateRunsAsTheObjectsWork()
		{
			InteractableObject clock = null;
			StartLevel(() =>
			{
				var tick = S("tick", 1);
				// A state whose required worker is E_TIME runs on its own once wind finishes.
				tick.RequiredWorkers.Add(new RequiredWorker { workerType = E_PEOPLE_TYPE.E_TIME });
				clock = Obj<WorkerController>("clock", 0, 3, null, S("wind", 1), tick);
			});
			Click(clock.transform.position);
			Engine.Run(1.5f);
			Assert.Equal("tick", clock.CurrentState.StateName);
			Assert.True(clock.IsWorkInProgress);
		}

		[Fact]
		public void BuildIncomeDropsOneIncomePerArrivedWorker()
		{
			InteractableObject mill = null;
			StartLevel(() =>
			{
				mill = Obj<BuildingWorkerController>("mill", 0, 3, null, Workers(2, 0.5f, new ResourceList(Wood, 3)));
				Slots(mill, 2);
				Add<BuildIncomController>(mill, ("BuidingImage", mill.mainImage));
			});
			Click(mill.transform.position + Vector3.left * 0.75f);
			Click(mill.transform.position + Vector3.left * 0.25f);
			Engine.Run(2.5f);
			// Two arrived workers each drop one income of 3 wood, for a total of 6.
			Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<GetIncomController>().Sum(p => p.GetComponent<InteractableObject>().CurrentState.Incom.Resources[Wood]));
		}

		[Fact]
		public void PeasantPilesFinishAndShowIncomeText()
		{
			InteractableObject[] piles = new InteractableObject[2];
			StartLevel(() =>
			{
				var level = GameObject.Find("Level").GetComponent<CLevelController>();
				var prefabs = new GameObject("prefabs");
				// The prefab container is inactive, so the income text template stays off and is
				// only used as a template.
				prefabs.SetActive(false);
				var text = Ui("income", prefabs);
				text.AddComponent<Text>();
				Ui("icon", text).AddComponent<Image>();
				level.IncomeTextPrefrab = text.AddComponent<CIncomeText>();
				level.incomParent = level.transform;
				for (int i = 0; i < 2; i++)
				{
					piles[i] = Obj<WorkerController>("pile", i * 3, 3, null, S("pile", 1, new ResourceList(Wood, 4)));
					// LiveTime 0.5 makes each pile end within the half-second run and pay out its
					// 4 wood: 2 piles × 4 = 8.
					Add<GetIncomControllerForPeasants>(piles[i], ("LiveTime", 0.5f));
				}
			});
			Engine.Run(0.5f);
			Assert.Equal(8, CLevelController.Instance.PlayersResources[Wood]);
			Assert.All(piles, p => Assert.Null(p.CurrentState));
			Assert.Equal(new[] { "4", "4" }, UnityEngine.Object.FindObjectsOfType<CIncomeText>().Select(t => t.GetComponent<Text>().text));
		}

		[Fact]
		public void CooperatorTurnsInteractionAndGeneratorsOffAndBack()
		{
			InteractableObject a = null, b = null, gen = null;
			InteractableObjectsCooperator town = null;
			int[] started = { 0 };
			StartLevel(() =>
			{
				town = new GameObject("town").AddComponent<InteractableObjectsCooperator>();
				a = Obj<WorkerController>("a", -2, 3, town.transform, S("a", 1, null, 5));
				a.StartupInteraction.AddListener(() => started[0]++);
				b = Obj<WorkerController>("b", 1, 3, town.transform);
				b.GetComponent<InteractionController>().IsInteractionDisabled = true;
				gen = Obj<BuildingWorkerController>("gen", 4, 3, town.transform, S("gen", 1));
				Slots(gen, 1);
			});
			// Objects are saved and then deactivated, so clicking a does nothing and the gold
			// stays at 30.
			town.SaveObjectsStates(null);
			town.DeactivateSavedObjects();
			Click(a.transform.position);
			Assert.Equal(30, CLevelController.Instance.PlayersResources[Gold]);
			// Reactivation restores each saved flag: a becomes clickable, b stays disabled, and
			// a's startup event fires once.
			town.ActivateSavedObjects();
			Assert.False(a.GetComponent<InteractionController>().IsInteractionDisabled);
			Assert.True(b.GetComponent<InteractionController>().IsInteractionDisabled);
			Assert.Equal(1, started[0]);

			// Resource givers are hidden when switched off and restart their work when switched
			// back on.
			town.SetActiveResourceGivers(false);
			Assert.False(gen.gameObject.activeSelf);
			town.SetActiveResourceGivers(true);
			Assert.True(gen.IsWorkInProgress);
		}

		[Fact]
		public void EffectsFollowTheObjectsWorkAndAcceptedClicks()
		{
			InteractableObject fx = null;
			AnimationHitImage kid = null, still = null;
			CTimeBar bar = null;
			int[] accepted = { 0 };
			StartLevel(() =>
			{
				var prefabs = new GameObject("prefabs");
				prefabs.SetActive(false);
				var effect = Child(prefabs.transform, "effect").AddComponent<ParticleSystem>();
				fx = Obj<WorkerController>("fx", -2, 3, null, S("fx", 1));
				Add<FXActivator>(fx, ("OnStagesCompleteFX", effect), ("OnStagesCompleteClip", new AudioClip()));
				// Each animated image gets its own Animator, which the assertions read.
				AnimationHitImage Anim(string name) => Child(fx, name).AddComponent<Animator>().gameObject.AddComponent<AnimationHitImage>();
				fx.mainImage = Anim("anim");
				kid = Anim("kid");
				fx.mainImage.AddChild(kid);
				still = Anim("still");
				still.gameObject.AddComponent<SetFixedAnimation>();
				var bonus = Add<BonusInterface>(fx, ("value", 50.9f));
				var start = Counter(accepted);
				start.AddListener(() => bonus.AddBonusResIncomByValue(Wood));
				Add<InteractionEventInterface>(fx, ("OnInteractionStart", start));
				bar = Child(fx, "bar").AddComponent<SpriteRenderer>().gameObject.AddComponent<CTimeBar>();
				bar.GetComponent<SpriteRenderer>().size = new Vector2(2, 1);
				// The time bar starts filling over one second when the state's work begins.
				fx.CurrentState.interaction.StartWorkingInteraction.AddListener(() => bar.StartFilling(1));
			});
			Click(fx.transform.position);
			Engine.Run(0.5f);
			// A second click during the work is not accepted, so the start counter stays at 1.
			Click(fx.transform.position);
			Assert.Equal(1, accepted[0]);
			// The one accepted start added the bonus, which raises 100 wood of income to 150.
			Assert.Equal(150, CLevelController.Instance.UseAllIncomeResourcesBonus(Wood, 100));
			// Halfway through the one-second work, the child animation is near its middle. The bar
			// has partly shrunk from width 2, and the fixed animation is held at its end.
			Assert.InRange(kid.GetComponent<Animator>().playedNormalizedTime, 0.4f, 0.7f);
			Assert.InRange(bar.GetComponent<SpriteRenderer>().size.x, 0.8f, 1.4f);
			Assert.True(still.GetComponent<Animator>().playedNormalizedTime > 0.99f);

			Engine.Run(1);
			// After the work, the child gets its Next trigger, the bar is hidden, the completion
			// effect is playing and the clip is set.
			Assert.True(kid.GetComponent<Animator>().IsTriggerSet("Next"));
			Assert.False(bar.gameObject.activeSelf);
			Assert.True(fx.GetComponentsInChildren<ParticleSystem>().Single().isPlaying);
			Assert.NotNull(fx.GetComponent<AudioSource>().clip);
		}
	}
}

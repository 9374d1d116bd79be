/*
 * Builds a whole playable level from code when the engine loads it under Name. Register hands
 * Build to the engine. Build then creates each object and wires components together, setting
 * public fields directly and private serialized fields through SetField's reflection. Ui is the
 * shared helper that makes RectTransform objects, and the Build* helpers each fill one branch of
 * the UI tree under the level object. The resource sprites, the castle, the sawmill and the units
 * are kept in static fields so the host can reach them after loading.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Builds the scene "Level1" from code, as Unity would load it from the scene file: a camera,
	/// the level object with its panels, bubble, dialog, inventory, objectives and timer, the level
	/// config, a road from the castle to a sawmill, two worker units and the prefabs the level uses.
	/// </summary>
	public static class LevelScene
	{
		/// <summary>
		/// The key that Build is registered under and that the host passes to
		/// SceneManager.LoadScene.
		/// </summary>
		public const string Name = "Level1";

		/// <summary>
		/// Filled by Build; each sprite's name is its resource key, and that name is what the host
		/// prints for the player's resources.
		/// </summary>
		public static Sprite Food, Metal, Wood, Gold;
		public static InteractableObject Castle, Sawmill;
		public static CUnit[] Units;

		public static void Register()
		{
			// Passes Build as the builder for Name, so this has to run before the scene is loaded
			// by that name.
			Engine.RegisterScene(Name, Build);
		}

		public static void Build()
		{
			Food = Resource("food_res");
			Metal = Resource("metal_res");
			Wood = Resource("wood_res");
			Gold = Resource("gold_res");
			var resources = ScriptableObject.CreateInstance<RequiredResourcesList>();
			// In the game's order, which the skills index.
			resources.baseResources = new[] { Food, Metal, Wood, Gold };
			Engine.RegisterAsset("RequiredResourcesList", resources);

			var camera = new GameObject("Main Camera").AddComponent<Camera>();
			// At z = -10 the camera sits in front of the objects at z = 0; the host's click
			// subtracts this position from a world point.
			camera.transform.position = new Vector3(0, 0, -10);
			new GameObject("Awards").AddComponent<CInGameAwards>();

			var prefabs = new GameObject("Prefabs");
			// Inactive, so the template objects parented here (check mark, pile) stay inactive in
			// the hierarchy and neither show nor update.
			prefabs.SetActive(false);

			var level = Ui("Level", null);
			level.AddComponent<Canvas>();
			var controller = level.AddComponent<CLevelController>();
			controller.OnResourceCountChange = new UnityEngine.Events.UnityEvent();
			controller.defaultCheckMark = new GameObject("CheckMark");
			controller.defaultCheckMark.transform.SetParent(prefabs.transform);
			// The default drop pile is a full clickable object, built under the inactive Prefabs
			// parent.
			controller.defaultDropRes = Pile(prefabs.transform);
			controller.BaseResources = resources.baseResources;
			BuildBubble(level.AddComponent<CBubble>(), level);
			var dialog = level.AddComponent<CDialog>();

			// AddComponent<Panel>().gameObject returns the same object, so ui is the
			// InterfacePanel itself.
			var ui = Ui("InterfacePanel", level).AddComponent<Panel>().gameObject;
			Ui("bg_top_timer", ui);
			Ui("bg_top_no_timer", ui);
			BuildObjectives(Ui("Objectives", ui));
			BuildInventory(Ui("Inventory", ui));
			BuildTimer(Ui("Timer", ui));

			var scroll = Ui("scroll_panel", level);
			scroll.AddComponent<Panel>();
			Ui("Text", scroll).AddComponent<Text>();
			Ui("Image", scroll).AddComponent<Image>();
			// The scroll, simple, dialog, start and result panels are all built inactive, with
			// their children in place.
			scroll.SetActive(false);

			var simple = Ui("simple_panel", level);
			simple.AddComponent<Panel>();
			Ui("title", simple).AddComponent<Text>();
			Ui("yes_button", simple).AddComponent<Button>();
			simple.SetActive(false);

			var dialogPanel = Ui("DialogPanel", level);
			dialog.DialogPanel = dialogPanel.AddComponent<Panel>();
			dialogPanel.AddComponent<ActiveReplicaController>();
			// Each side gets one replica object with a text and a name child.
			foreach (string side in new[] { "left", "right" })
			{
				var replica = Ui(side, dialogPanel);
				Ui("text", replica).AddComponent<Text>();
				Ui("name", replica).AddComponent<Text>();
			}
			dialogPanel.SetActive(false);

			var startPanel = Ui("StartPanel", level);
			var start = startPanel.AddComponent<StartPanel>();
			// The play button closes the start panel through StartPanel.Close, the same call the
			// host makes directly.
			Ui("play_button", startPanel).AddComponent<Button>().onClick.AddListener(start.Close);
			startPanel.SetActive(false);

			BuildResultPanel(Ui("ResultPanel", level));

			var config = new GameObject("LevelConfig").AddComponent<CLevelConfig>();
			// Starting with 30 gold pays the sawmill's 10-gold build price and leaves 20 gold.
			config.start_resorce = new ResourceList(Gold, 30);
			// The two goals line up with the sawmill: finishing "build" brings in 15 wood, meeting
			// the first goal, and the state then moves on to "work", meeting the second.
			config.objectives = new List<Objective>
			{
				new Objective { inventoryName = Wood, needCount = 15 },
				new Objective { objectName = "sawmill", objectStage = "work", needCount = 1 },
			};

			var roads = new GameObject("Roads").AddComponent<CWaypoints>();
			// Three points at x = -4, 0 and 4 on y = -2, so the castle and the sawmill each stand
			// above one end of the road.
			foreach (var point in new[] { new Vector3(-4, -2), new Vector3(0, -2), new Vector3(4, -2) })
			{
				new GameObject("point").transform.SetParent(roads.transform);
				// The point just created is the last child, so GetChild(childCount - 1) always
				// picks it.
				roads.transform.GetChild(roads.transform.childCount - 1).position = point;
			}
			// Links 0-1 and 1-2 make one straight road; there is no direct link from 0 to 2.
			roads.links.Add(new CWaypoints.Link(0, 1));
			roads.links.Add(new CWaypoints.Link(1, 2));

			Castle = Building("castle", new Vector3(-4, 0));
			// Priced at 999 gold, far more than the 30 the level starts with, so a click on the
			// castle cannot pay.
			Castle.GetComponent<StateController>().GetStates.Add(new State { StateName = "castle", WorkTime = 5, Price = Cost(Gold, 999) });
			var units = new GameObject("Units");
			// The units' parent stands near the castle, and the two workers sit 0.3 left and right
			// of it.
			units.transform.position = new Vector3(-4, -1.5f);
			units.AddComponent<CUnitController>();
			Units = new[] { Unit(units, -0.3f), Unit(units, 0.3f) };

			Sawmill = Building("sawmill", new Vector3(4, 0));
			Sawmill.NameTitle = "Sawmill\nMakes wood";
			Sawmill.gameObject.AddComponent<DropIncomController>();
			var sawmill = Sawmill.GetComponent<StateController>();
			// Build: 2 seconds, 10 gold, 15 wood. Work: 2 seconds, no gold, 5 wood each time.
			sawmill.GetStates.Add(Work("build", 2, Cost(Gold, 10), new ResourceList(Wood, 15)));
			sawmill.GetStates.Add(Work("work", 2, Cost(Gold, 0), new ResourceList(Wood, 5)));
			// Index 1 is the "work" state added just above.
			sawmill.CycleIndex = 1;
		}

		/// <summary>
		/// A blank placeholder picture for a resource; 2x2 so the inventory shows it.
		/// </summary>
		public static Sprite Resource(string name)
		{
			// 2x2 texture, pivot at the centre, 100 pixels per unit.
			var sprite = Sprite.Create(new Texture2D(2, 2, TextureFormat.ARGB32, false), new Rect(0, 0, 2, 2), Vector2.one / 2, 100);
			sprite.name = name;
			return sprite;
		}

		public static StateResources Cost(Sprite sprite, int count)
		{
			return new StateResources { Resources = new ResourceList(sprite, count) };
		}

		/// <summary>
		/// A state that one worker unit does in workTime seconds.
		/// </summary>
		public static State Work(string name, float workTime, StateResources price, ResourceList income)
		{
			var state = new State { StateName = name, WorkTime = workTime, Price = price, Incom = new StateResources { Resources = income } };
			// Each state made here asks for one worker of type E_WORKER, which is the type Unit
			// gives both workers.
			state.RequiredWorkers.Add(new RequiredWorker { workerType = E_PEOPLE_TYPE.E_WORKER, Animation = "work" });
			return state;
		}

		/// <summary>
		/// A clickable object with its state, worker and click controllers, collider and picture.
		/// </summary>
		public static InteractableObject Building(string name, Vector3 position, Transform parent = null)
		{
			var go = new GameObject(name);
			// A null parent leaves the object at the scene root; the position is set after
			// parenting, so it is a world position.
			go.transform.SetParent(parent);
			go.transform.position = position;
			var building = go.AddComponent<InteractableObject>();
			building.Name = name;
			building.NameTitle = name;
			go.AddComponent<StateController>();
			go.AddComponent<WorkerController>();
			go.AddComponent<InteractionController>();
			// A 2x2 box around the centre receives mouse events for InteractionController; the
			// host clicks at the building's exact position.
			go.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
			var image = new GameObject("image");
			image.transform.SetParent(go.transform, false);
			image.AddComponent<SpriteRenderer>();
			// Set here; left empty, OnLevelStart would search the children for a HitImage instead.
			building.mainImage = image.AddComponent<HitImage>();
			return building;
		}

		static InteractableObject Pile(Transform prefabs)
		{
			var pile = Building("pile", Vector3.zero, prefabs);
			// The pile's single state lasts only 0.1 seconds.
			pile.GetComponent<StateController>().GetStates.Add(new State { StateName = "pile", WorkTime = 0.1f });
			pile.gameObject.AddComponent<Moover>();
			pile.gameObject.AddComponent<GetIncomController>();
			var bonus = new GameObject("bonus");
			bonus.transform.SetParent(pile.transform, false);
			bonus.AddComponent<SpriteRenderer>();
			return pile;
		}

		static CUnit Unit(GameObject units, float x)
		{
			var unit = new GameObject("worker").AddComponent<CUnit>();
			unit.transform.SetParent(units.transform, false);
			unit.transform.localPosition = new Vector3(x, 0);
			unit.speed = 4;
			// A private serialized field, so it is set through reflection.
			SetField(unit, "workerType", E_PEOPLE_TYPE.E_WORKER);
			return unit;
		}

		static void BuildObjectives(GameObject panel)
		{
			var objectives = panel.AddComponent<CObjectivesController>();
			objectives.objectives = new List<Objective>();
			objectives.objectives_text = new List<Text>();
			Ui("level_number_text", panel).AddComponent<Text>();
			// Two objective texts, named objective0 and objective1, which the host reads by name;
			// each has a hidden "done" child.
			for (int i = 0; i < 2; i++)
			{
				var text = Ui("objective" + i, panel);
				objectives.objectives_text.Add(text.AddComponent<Text>());
				Ui("done", text).SetActive(false);
			}
		}

		static void BuildInventory(GameObject panel)
		{
			panel.AddComponent<CUIinventory>();
			var part = panel.AddComponent<UIinventoryPart>();
			var slot = Ui("slot", panel);
			slot.AddComponent<Image>();
			Ui("icon", slot).AddComponent<Image>();
			Ui("count", Ui("holder", slot)).AddComponent<Text>();
			// The slot is a hidden template passed to the inventory part through its private
			// slotTemplate field.
			slot.SetActive(false);
			SetField(part, "slotTemplate", slot);
			SetField(panel.GetComponent<CUIinventory>(), "FirstPart", part);
		}

		static void BuildTimer(GameObject panel)
		{
			var timer = panel.AddComponent<CLevelTiming>();
			// One empty clip slot.
			panel.AddComponent<AnimationHelper>().clips = new AudioClip[1];
			timer.medalImages = new Image[3];
			// The animator array is created with three empty entries; only the medal images are
			// filled.
			timer.medalAnimator = new Animator[3];
			for (int i = 0; i < 3; i++)
			{
				timer.medalImages[i] = Ui("medal" + i, panel).AddComponent<Image>();
			}
			timer.whistleAnimator = Ui("whistle", panel).AddComponent<Animator>();
			timer.snowParticle = Ui("snow", panel).AddComponent<Animator>();
			timer.freezeImage = Ui("freeze", panel).AddComponent<Image>();
		}

		public static void BuildResultPanel(GameObject panel)
		{
			panel.AddComponent<Panel>();
			var result = panel.AddComponent<CLevelResult>();
			result.title = Ui("title", panel).AddComponent<Text>();
			result.time_text = Ui("time_text", panel).AddComponent<Text>();
			var content = Ui("Content", Ui("all", panel));
			var owl = Ui("Owl", Ui("OwlPaper", content));
			owl.AddComponent<OwlHolder>().owlImage = owl.AddComponent<Image>();
			var medals = Ui("medals", content);
			for (int i = 0; i < 3; i++)
			{
				// Medals start hidden; the host counts the active ones after the level ends.
				Ui("medal" + i, medals).SetActive(false);
			}
			panel.SetActive(false);
		}

		static void BuildBubble(CBubble bubble, GameObject level)
		{
			var holder = Ui("BubbleHolder", level);
			holder.GetComponent<RectTransform>().sizeDelta = new Vector2(20, 12);
			bubble.bubble = Ui("bubble", holder);
			bubble.bubble.GetComponent<RectTransform>().sizeDelta = new Vector2(4, 3);
			SetField(bubble, "Title", Ui("Title", bubble.bubble).AddComponent<Text>());
			SetField(bubble, "SubTitle", Ui("SubTitle", bubble.bubble).AddComponent<Text>());
			// Each row name must match a field on CBubble, or SetField throws
			// MissingFieldException; each row has a description and two icon/value pairs.
			foreach (string row in new[] { "NeedRow", "NeedRowDeficit", "WorkerNeedRowDeficit", "WorkerNeedRow", "IncomeRow", "NowRow", "NowRowText", "AfterRow", "AfterRowText", "LeftRow" })
			{
				var line = Ui(row, bubble.bubble);
				Ui("description", line).AddComponent<Text>();
				for (int i = 0; i < 2; i++)
				{
					Ui("icon" + i, line).AddComponent<Image>();
					Ui("value" + i, line).AddComponent<Text>();
				}
				SetField(bubble, row, line.AddComponent<CBubbleLine>());
			}
			SetField(bubble, "HeroImage", Ui("HeroImage", bubble.bubble).AddComponent<Image>());
			SetField(bubble, "Picture", Ui("Picture", bubble.bubble).AddComponent<Image>());
			SetField(bubble, "ProgressBar", Ui("fill", Ui("back", Ui("Progress", bubble.bubble))).AddComponent<Image>());
			// One sprite per index 0 to 5, named by the enum value's ToString.
			bubble.PeopleTypeToSprite = new Sprite[6];
			for (int i = 0; i < bubble.PeopleTypeToSprite.Length; i++)
			{
				bubble.PeopleTypeToSprite[i] = Resource(((E_PEOPLE_TYPE)i).ToString());
			}
		}

		public static GameObject Ui(string name, GameObject parent)
		{
			var go = new GameObject(name, typeof(RectTransform));
			// Without a parent the object stays at the root; false keeps its local transform
			// rather than its world position.
			if (parent) go.transform.SetParent(parent.transform, false);
			return go;
		}

		/// <summary>
		/// Sets a serialized private field, as the scene file does.
		/// </summary>
		public static void SetField(object target, string field, object value)
		{
			// Walks from the runtime type up through the base types, because GetField with
			// NonPublic does not return private fields declared on a base class.
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (info == null) continue;
				info.SetValue(target, value);
				return;
			}
			// Reached only when no type in the chain declares the field.
			throw new MissingFieldException(target.GetType().Name, field);
		}
	}
}

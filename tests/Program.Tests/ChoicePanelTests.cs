/*
 * Tests a market that opens the BuildingPanel instead of working on a click, and takes whichever
 * case the player picks there. Market builds the market with a 1-gold override state, wires its
 * click to ShowBuildingPanel and builds a panel with two buttons. Case makes the priced work
 * states the buttons offer. The tests hover and press the buttons, then check the bubble title,
 * the gold, the market's current state and the food in the income piles.
 */
using System.Linq;
using Example;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// J8: a "market" whose override state takes the case chosen on the BuildingPanel.
	/// </summary>
	public class ChoicePanelTests : EngineTest
	{
		/// <summary>
		/// The market (clicks wired to ShowBuildingPanel, one override state cycling) and a panel
		/// with two buttons, each with a picture and a hover trigger.
		/// </summary>
		internal static MultipleStateChoice Market(params State[] cases)
		{
			var market = LevelScene.Building("market", Vector3.up * 3);
			market.gameObject.AddComponent<DropIncomController>();
			var states = market.GetComponent<StateController>();
			// The override state is the market's only own state, and cycle index 0 selects it; it
			// costs 1 gold, which the tests check is restored afterwards.
			states.GetStates.Add(new State { StateName = "override", Price = LevelScene.Cost(LevelScene.Gold, 1) });
			states.CycleIndex = 0;
			var choice = market.gameObject.AddComponent<MultipleStateChoice>();
			choice.Cases.AddRange(cases);
			var click = market.GetComponent<InteractionController>();
			// Default click handling is off, so a click only opens the panel through the listener
			// added next.
			click.DefaultClick = false;
			click.OnClick.AddListener(choice.ShowBuildingPanel);
			var panel = LevelScene.Ui("BuildingPanel", GameObject.Find("Level"));
			panel.AddComponent<BuildingPanel>();
			// Two buttons, matching the two cases each test passes. Each gets its own Image, a
			// child picture Image and PointerEnter/PointerExit entries. The tests reach all of
			// these by index.
			for (int i = 0; i < 2; i++)
			{
				var button = LevelScene.Ui("button" + i, panel);
				button.AddComponent<Image>();
				button.AddComponent<Button>();
				LevelScene.Ui("picture", button).AddComponent<Image>();
				var trigger = button.AddComponent<EventTrigger>();
				trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter });
				trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerExit });
			}
			return choice;
		}

		static State Case(string name, int price)
		{
			// A work state priced at price gold whose income is 7 food; the first test expects
			// exactly those 7 food in piles after the chosen case runs.
			return LevelScene.Work(name, 1, LevelScene.Cost(LevelScene.Gold, price), new ResourceList(LevelScene.Food, 7));
		}

		static Button[] OpenPanel()
		{
			// The market stands at (0,3), so clicking there opens the panel; the buttons are then
			// read from BuildingPanel.Instance.
			Click(Vector3.up * 3);
			return BuildingPanel.Instance.GetComponentsInChildren<Button>();
		}

		/// <summary>
		/// Current gold in the level inventory; the level starts with 30.
		/// </summary>
		static int Gold => CLevelController.Instance.GetInventoryObjectCount(LevelScene.Gold);

		/// <summary>
		/// Sums one resource over the income of every pile on the map.
		/// </summary>
		static int Piles(Sprite sprite) => Object.FindObjectsOfType<GetIncomController>()
			.Sum(p => p.GetComponent<InteractableObject>().CurrentState.Incom.Resources[sprite]);

		[Fact]
		public void ChosenCaseIsPaidDropsItsIncomeAndTheOverrideStateComesBack()
		{
			MultipleStateChoice choice = null;
			StartLevel(() => choice = Market(Case("bread", 5), Case("meat", 12)));
			var buttons = OpenPanel();
			// Index 0 is the button's own Image and index 1 the picture child, which shows the
			// gold sprite at full white for an affordable case.
			var picture = buttons[1].GetComponentsInChildren<Image>()[1];
			Assert.Same(LevelScene.Gold, picture.sprite);
			Assert.Equal(Color.white, picture.color);

			// Invokes the PointerEnter entry (triggers[0]) directly, as a hover would; after a
			// frame the bubble title shows the hovered case's name.
			buttons[1].GetComponent<EventTrigger>().triggers[0].callback.Invoke(new PointerEventData());
			Engine.Frame();
			Assert.Equal("meat", GameObject.Find("Level").transform.Find("BubbleHolder/bubble/Title").GetComponent<Text>().text);

			buttons[1].onClick.Invoke();
			var state = choice.GetComponent<StateController>().CurrentState;
			Assert.Equal("meat", state.StateName);
			// 30 starting gold minus the 12 the meat case costs.
			Assert.Equal(30 - 12, Gold);
			Assert.True(BuildingPanel.Instance.transform.position.z > 0);

			// After 3 seconds the meat work has dropped its 7 food, and the override state with
			// its 1-gold price is current again.
			Engine.Run(3);
			Assert.Equal(7, Piles(LevelScene.Food));
			Assert.Equal("override", state.StateName);
			Assert.Equal(1, state.Price.Resources[LevelScene.Gold]);
		}

		[Fact]
		public void UnaffordableCaseIsRefusedAndTheDefaultsStay()
		{
			MultipleStateChoice choice = null;
			StartLevel(() =>
			{
				choice = Market(Case("bread", 5), Case("gold", 999));
				// Moving the market to x = -1 puts it left of the middle, so the panel lays the
				// button fan out mirrored.
				choice.transform.position = new Vector3(-1, 3);
			});
			Click(new Vector3(-1, 3));
			var buttons = BuildingPanel.Instance.GetComponentsInChildren<Button>();
			// Left of the middle the fan is the mirror of the right side's: it starts straight up.
			Assert.InRange((buttons[0].GetComponent<RectTransform>().anchoredPosition - new Vector2(0, 160)).magnitude, 0, 0.01f);
			// 999 gold is more than the 30 in stock, so that case's picture is half transparent
			// and its button Image fully transparent.
			Assert.Equal(0.5f, buttons[1].GetComponentsInChildren<Image>()[1].color.a);
			Assert.Equal(0f, buttons[1].GetComponent<Image>().color.a);

			// Pressing the unaffordable case changes nothing: the state stays override at 1 gold,
			// gold stays 30 and the market is not a work target.
			buttons[1].onClick.Invoke();
			Engine.Frame();
			var state = choice.GetComponent<StateController>().CurrentState;
			Assert.Equal("override", state.StateName);
			Assert.Equal(1, state.Price.Resources[LevelScene.Gold]);
			Assert.Equal(30, Gold);
			Assert.False(choice.GetComponent<InteractableObject>().IsWorkTarget);
		}
	}
}

/*
 * Checks that skill flags written to the profile before StartLevel change the started level: the
 * castle's gold price, unit speed, wood income, market prices and the medal that is kept.
 */
using System.Linq;
using Example;
using game;
using Interactable;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// J7: the skills the profile holds (a property named after the SkillType above 0) act at the
	/// level start.
	/// </summary>
	public class SkillTests : EngineTest
	{
		[Fact]
		public void HeldSkillsCutTheCastlePriceRaiseWoodIncomeAndSpeedUnits()
		{
			// Each skill is stored under its enum name with value 1. The writes come before
			// StartLevel because the skills act at level start.
			foreach (var skill in new[] { SkillType.bonus_worker, SkillType.bonus_wood, SkillType.bonus_speed })
				ProfileManager.SetProperty(skill.ToString(), 1);
			// The game's base resource order: food, metal, wood.
			StartLevel();

			Assert.Equal(699, LevelScene.Castle.CurrentState.Price.Resources[LevelScene.Gold]);
			Assert.All(LevelScene.Units, u => Assert.Equal(4.8f, u.speed, 3));
			Click(LevelScene.Sawmill.transform.position);
			Engine.Run(4.5f);
			// Wood is summed over every income pile in the scene, so the total covers all piles
			// produced after the sawmill click.
			int wood = Object.FindObjectsOfType<GetIncomController>()
				.Sum(p => p.GetComponent<InteractableObject>().CurrentState.Incom.Resources[LevelScene.Wood]);
			Assert.Equal(16, wood);
		}

		[Fact]
		public void TraderSkillCutsTheChoicesAndTimeSkillKeepsTheGoldMedal()
		{
			ProfileManager.SetProperty("bonus_trader", 1);
			ProfileManager.SetProperty("bonus_time", 1);
			MultipleStateChoice market = null;
			StartLevel(() =>
			{
				market = ChoicePanelTests.Market(new State { StateName = "fish", Price = LevelScene.Cost(LevelScene.Gold, 100) });
				// With gold_time at 1, the two-second run below passes it, so a medal of 3 depends
				// on the time skill.
				Object.FindObjectOfType<CLevelConfig>().gold_time = 1;
			});

			// The market case was set to cost 100 gold, so 80 is the price after the trader skill.
			Assert.Equal(80, market.Cases[0].Price.Resources[LevelScene.Gold]);
			Engine.Run(2);
			Assert.Equal(3, CLevelTiming.Instance.medal);
		}
	}
}

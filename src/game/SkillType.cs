namespace game
{
	public enum SkillType
	{
		bonus_none,
		bonus_worker,
		bonus_house,
		bonus_trader,
		bonus_wood,
		bonus_food,
		bonus_metal,
		bonus_coal,
		bonus_setteler,
		bonus_loot,
		bonus_train,
		bonus_speed,
		bonus_time,
		bonus_letter,
		bonus_bandit,
		bonus_shaman,
		bonus_railroad,
	}
}

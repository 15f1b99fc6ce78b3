/*
 * Damage is 1 and Poison is 4, and the rest count on from Shield at 5 to NoSkill at 20.
 */
namespace GameDataModel.EnumTypes
{
	public enum SkillEffectType
	{
		Damage = 1,
		Poison = 4,
		Shield,
		Stun,
		Heal,
		Cleanse,
		Dispel,
		ManaDrain,
		Root,
		Curse,
		Energize,
		Blind,
		SpeedBuff,
		SpeedDebuff,
		PowerBuff,
		PowerDebuff,
		NoAttack,
		NoSkill
	}

}

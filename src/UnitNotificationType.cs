/// <summary>
/// Unit notices numbered 0 to 11: skill and attack maxed, skill and buff use, set, dead, alive,
/// damaged, attacked, charged, targeted and skill selected.
/// </summary>
public enum UnitNotificationType
    {
        SkillMax = 0,
        AttackMax = 1,
        UseSkill = 2,
        UseBuff = 3,
        UnitSet = 4,
        UnitDead = 5,
        UnitAlive = 6,
        UnitDamaged = 7,
        UnitAttacked = 8,
        UnitSkillCharged = 9,
        UnitTargeted = 10,
        SkillSelected = 11,
    }

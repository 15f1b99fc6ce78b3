/// <summary>
/// Numbers data model notices 0 to 13 without gaps: view set and update, last stand on and off,
/// unit id, class, rarity and owner changes, skill charge and limits, attacks and HP limits.
/// </summary>
public enum DataModelNotificationType
    {
        SetView                 = 0,
        UpdateView              = 1,
        LastStandActive         = 2,
        LastStandDeactive       = 3,
        UnitIdChange            = 4,
        UnitClassChange         = 5,
        RarityChange            = 6,
        UnitOwnerChange         = 7,
        ReceiveSkillCharge      = 8,
        SkillMinLevelReached    = 9,
        SkillMaxLevelReached    = 10,
        ReceiveAttack           = 11,
        HPMinLevelReached       = 12,
        HPMaxLevelReached       = 13
    }

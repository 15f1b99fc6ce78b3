/// <summary>
/// Skill view states from Hidden 0 through Rarity and SkillCounter to SkillReady 3.
/// </summary>
public enum SkillViewStateType
    {
        Hidden       = 0,
        Rarity       = 1,
        SkillCounter = 2,
        SkillReady   = 3
    }

/// <summary>
/// Floating text effect kinds: plain hits 1 to 3, skill hits 10 to 12 with the same RPS split,
/// skill energy per class 20 to 24, and a mid-wave reward at 25.
/// </summary>
public enum TextVFXType
    {
        None                     = 0,
        Normal                   = 1,
        RPS_Stronger             = 2,
        RPS_Weaker               = 3,
        Skill_Normal             = 10,
        Skill_RPS_Stronger       = 11,
        Skill_RPS_Weaker         = 12,
        Skill_Energy_Warrior     = 20,
        Skill_Energy_Guardian    = 21,
        Skill_Energy_Wizard      = 22,
        Skill_Energy_Rogue       = 23,
        Skill_Energy_Ranger      = 24,
        MidWaveReward            = 25
    }

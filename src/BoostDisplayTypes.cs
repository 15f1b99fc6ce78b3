/// <summary>
/// Boost display kinds: power, speed and HP each take bronze, silver and gold in runs of three from
/// 0, then values 9 to 12 are single boosts.
/// </summary>
public enum BoostDisplayTypes
    {
        BoostPowerBronze  = 0,
        BoostPowerSilver  = 1,
        BoostPowerGold    = 2,
        BoostSpeedBronze  = 3,
        BoostSpeedSilver  = 4,
        BoostSpeedGold    = 5,
        BoostHPBronze     = 6,
        BoostHPSilver     = 7,
        BoostHPGold       = 8,
        BoostKillerDragon = 9,
        BoostMaxSkill     = 10,
        BoostMinusOneMatch= 11,
        BoostMinusOneColor= 12
    }

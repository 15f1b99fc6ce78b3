/// <summary>
/// Lists puzzle piece kinds: None is 0, plain tokens take 1 to 5, scrolls 6 to 10, then stone
/// tokens 11 to 15 and gold tokens 16 to 20 in the same class order.
/// </summary>
public enum BBPieceType
    {
    None = 0,
    TokenWarrior ,
    TokenWizard,
    TokenRanger,
    TokenRogue,
    TokenGuardian,
    ScrollVerticalLineDestroyer,
    ScrollHorizontalLineDestroyer,
    ScrollHVLineDestroyer,
    ScrollExplosive,
    ScrollPrism,
    StoneTokenWarrior,
    StoneTokenWizard,
    StoneTokenRanger,
    StoneTokenRogue,
    StoneTokenGuardian,
    GoldTokenWarrior,
    GoldTokenWizard,
    GoldTokenRanger,
    GoldTokenRogue,
    GoldTokenGuardian,
    }

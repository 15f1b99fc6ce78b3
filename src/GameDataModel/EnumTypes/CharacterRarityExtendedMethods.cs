namespace GameDataModel.EnumTypes
    {
    /// <summary>
    /// Names of the rarities as the rarity sprites spell them.
    /// </summary>
    public static class CharacterRarityExtendedMethods
        {
        /// <summary>
        /// "Common", "Uncommon", "Rare" or "Epic"; any other value gives "--".
        /// </summary>
        public static string FullName(this CharacterRarity rarity)
            {
            switch (rarity)
                {
                case CharacterRarity.COMMON:
                    return "Common";
                case CharacterRarity.UNCOMMON:
                    return "Uncommon";
                case CharacterRarity.RARE:
                    return "Rare";
                case CharacterRarity.EPIC:
                    return "Epic";
                default:
                    return "--";
                }
            }
        }
    }

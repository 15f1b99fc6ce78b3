/*
 * Lookup tables from a character's class and rarity to sprite names in the UI atlas, filled once
 * when the type is initialized and shared by every reader. Reading them with the indexer throws
 * KeyNotFoundException for a class or rarity that isn't listed.
 */
using System.Collections.Generic;
using GameDataModel.EnumTypes;

/// <summary>
/// Names of the UI atlas sprites that show a character's class and rarity.
/// </summary>
public static class GameCharacterUIDefinitions
{
	public static readonly Dictionary<CharacterClass, string> ClassTokenSpriteName = new Dictionary<CharacterClass, string> {
		{ CharacterClass.WARRIOR, "class_token_warrior" },
		{ CharacterClass.WIZARD, "class_token_wizard" },
		{ CharacterClass.RANGER, "class_token_ranger" },
		{ CharacterClass.ROGUE, "class_token_rogue" },
		{ CharacterClass.GUARDIAN, "class_token_guardian" },
	};

	/// <summary>
	/// RaritySprites and RarityFrames list the same four rarities, so a new rarity needs an entry
	/// in both.
	/// </summary>
	public static readonly Dictionary<CharacterRarity, string> RaritySprites = new Dictionary<CharacterRarity, string> {
		{ CharacterRarity.COMMON, "rarity_common" },
		{ CharacterRarity.UNCOMMON, "rarity_uncommon" },
		{ CharacterRarity.RARE, "rarity_rare" },
		{ CharacterRarity.EPIC, "rarity_epic" },
	};

	public static readonly Dictionary<CharacterRarity, string> RarityFrames = new Dictionary<CharacterRarity, string> {
		{ CharacterRarity.COMMON, "rarity_frame_common" },
		{ CharacterRarity.UNCOMMON, "rarity_frame_uncommon" },
		{ CharacterRarity.RARE, "rarity_frame_rare" },
		{ CharacterRarity.EPIC, "rarity_frame_epic" },
	};
}

/*
 * Gives each dialog, overlay and scene its own explicit number, from 0 up to 39.
 */
using UnityEngine;

public enum DialogType {
  BBSingleEncounterPreparationDialog = 0,
  BBMultipleEncounterPreparationDialog = 1,
  BBTrainingDialog = 2,
  BBPurchaseConfirmDialog = 3,
  BBCharacterInfoDialog = 4,
  BBSettingsDialog = 5,
  BBItemUseDialog = 6,
  BBPauseDialog = 7,
  BBVictoryDialog = 8,
  BBDefeatDialog = 9,
  BBLevelUpDialog = 10,
  /// <summary>
  /// The numbering jumps here from 10 to 18; 11 to 17, 20, 27, 28 and 32 have no name.
  /// </summary>
  BBDeckDialog = 18,
  BBBattleArenaDialog = 19,
  BBRegionSelectionDialog = 21,
  BBLoginDialog = 22,
  BBPopupDialog = 23,
  BBGachaPrisonScene = 24,
  BBEvolutionDialog = 25,
  BBEvolutionAnimationDialog = 26,
  BBGachaPrisonAnimationDialog = 29,
  BBClaimRewardDialog = 30,
  BBStoreDialog = 31,
  BBPuzzleTutorialShowSkillChar = 33,
  BBFacebookRewardDialog = 34,
  BBTutorialDialogOverlay = 35,
  BBEvolutionCharacterListDialog = 36,
  BBItemsDialog = 37,
  BBPuzzleCharacterInfoDialog = 38,
  BBDefeatCallToAction = 39,
}

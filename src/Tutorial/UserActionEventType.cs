/*
 * Action event ids grouped in hundreds by area: map 100, match 200 to 212, arena 300, gacha 400
 * and 401, evolution 500 to 505.
 */
namespace Tutorial
{
	public enum UserActionEventType
	{
		UAET_EnterMap = 100,
		UAET_EnterMatch = 200,
		UAET_PlayerPuzzleTurn,
		UAET_PlayerPuzzleCombo,
		UAET_PlayerBattleTurn,
		UAET_PlayerVictory,
		UAET_PlayerCharacterSkillReady,
		UAET_PlayerCharacterSkillSelected,
		UAET_PlayerCharacterSkillTriggered,
		UAET_MidWaveRewardDrop,
		UAET_AllOpponentsDead,
		UAET_PlayerFirstMove,
		UAET_PlayerGachaKey,
		UAET_SaveBattleEnd,
		UAET_EnterBattleArena = 300,
		UAET_EnterGacha = 400,
		UAET_ReleasedCard = 401,
		UAET_EnterEvolution = 500,
		UAET_EnterEvolveCharacter,
		UAET_EnterCharacterTrain,
		UAET_CharacterMaxTrained,
		UAET_EnterEvolve,
		UAET_CharacterEvolved
	}

}

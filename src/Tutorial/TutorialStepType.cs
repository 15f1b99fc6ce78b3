/*
 * Tutorial step ids grouped by thousands per prefix, where explicit values make declaration order
 * differ from numeric order.
 */
namespace Tutorial
{
	public enum TutorialStepType
	{
		TST_MAP_Welcome = 1000,
		TST_MAP_MoreHeroes,
		TST_MAP_ChallengeYourHero,
		TST_MAP_MoreChallenges,
		TST_MAP_GoToEvolution,
		TST_PB_FirstMatch = 2000,
		TST_PB_FirstPuzzleTurn,
		/// <summary>
		/// Set to 2013, so FirstPuzzleCombo needs its own 2002 to resume the sequence.
		/// </summary>
		TST_PB_FirstMatchFisrtMove = 2013,
		TST_PB_FirstPuzzleCombo = 2002,
		TST_PB_FirstBattleTurn,
		TST_PB_FirstVictory,
		TST_PB_SecondMatch,
		/// <summary>
		/// Set to 2014; an unvalued member added right after this one would take 2015 and silently
		/// duplicate PlayerGachaKey.
		/// </summary>
		TST_PB_SecondMatchFirstMove = 2014,
		TST_PB_FirstSkillReady = 2006,
		TST_PB_FirstSkillSelected,
		TST_PB_FirstSkillTriggered,
		TST_PB_FirstMidWaveReward,
		/// <summary>
		/// Set to 2012, while ThirdVictory takes 2010 and TonsOfSkillByPass 2011 after it.
		/// </summary>
		TST_PB_SecondVictory = 2012,
		TST_PB_ThirdVictory = 2010,
		TST_PB_TonsOfSkillByPass,
		/// <summary>
		/// Set to 2015, so the three save steps take 2016 to 2018.
		/// </summary>
		TST_PB_PlayerGachaKey = 2015,
		TST_PB_SaveFirstBattleEnd,
		TST_PB_SaveSecondBattleEnd,
		TST_PB_SaveThirdBattleEnd,
		TST_PS_WelcomeBattleArena = 3000,
		TST_GCH_WelcomeGacha = 4000,
		TST_GCH_FirstGachaDraw,
		TST_EVO_WelcomeEvolution = 5000,
		TST_EVO_FirstCharacterTrain,
		TST_EVO_FirstMaxTrained,
		TST_EVO_FirstCharacterEvolution,
		TST_EVO_FirstEvolutionClicked,
		TST_EVO_FirstCharacterEvolved,
		TST_RESERVED_Null = 0,
		TST_RESERVED_TutorialFinished = 9999
	}

}

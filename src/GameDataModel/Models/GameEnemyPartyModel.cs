/*
 * Describes an enemy party of up to three character slots, each with an id and a level read from
 * JSON (0 when missing). Characters and UserCharacters fill their lists on first use and keep them
 * for later calls. UserCharacters turns each slot that resolves to a character model into a
 * levelled UserCharacter. StrongerCharacter and BestCharacter both rank that same list.
 * BestCharacter sorts it in place and stores its pick, so reading it changes the order that later
 * UserCharacters callers see.
 */
using System;
using System.Collections.Generic;
using GameDataModel.Metas;
using GameDataModel.JSON;
using LinqTools;

namespace GameDataModel.Models
{
	public class GameEnemyPartyModel : GameBaseModel
	{
		private int _version;
		private int _characterId1;
		private int _characterId2;
		private int _characterId3;
		private int _characterLevel2;
		private int _characterLevel3;
		private int _characterLevel1;

		/// <summary>
		/// These three public fields are not assigned by the constructor. They keep their default
		/// of 0 until outside code sets them.
		/// </summary>
		public int BotId;
		public int PuzzleBotId;
		public int BattleBotId;

		/// <summary>
		/// Stays null until BestCharacter is first read. After that it holds the chosen character,
		/// even if the list changes later.
		/// </summary>
		private UserCharacter bestCharacter;
		
		/// <summary>
		/// Both lists act as lazy caches. An empty list means "not built yet".
		/// </summary>
		private List<GameCharacterModel> characterList = new List<GameCharacterModel>();
		private List<UserCharacter> userCharacterList = new List<UserCharacter>();
		
		public GameEnemyPartyModel( InterfaceJson data ) : base( data )
		{
			_version = data.Contains( MetaEnemyPartyModel.meta_version ) ? data.GetObject( MetaEnemyPartyModel.meta_version ).GetInt : 0;
			_characterId1 = data.Contains( MetaEnemyPartyModel.meta_character_id1 ) ? data.GetObject( MetaEnemyPartyModel.meta_character_id1 ).GetInt : 0;
			_characterId2 = data.Contains( MetaEnemyPartyModel.meta_character_id2 ) ? data.GetObject( MetaEnemyPartyModel.meta_character_id2 ).GetInt : 0;
			_characterId3 = data.Contains( MetaEnemyPartyModel.meta_character_id3 ) ? data.GetObject( MetaEnemyPartyModel.meta_character_id3 ).GetInt : 0;
			_characterLevel2 = data.Contains( MetaEnemyPartyModel.meta_character_level2 ) ? data.GetObject( MetaEnemyPartyModel.meta_character_level2 ).GetInt : 0;
			_characterLevel3 = data.Contains( MetaEnemyPartyModel.meta_character_level3 ) ? data.GetObject( MetaEnemyPartyModel.meta_character_level3 ).GetInt : 0;
			_characterLevel1 = data.Contains( MetaEnemyPartyModel.meta_character_level1 ) ? data.GetObject( MetaEnemyPartyModel.meta_character_level1 ).GetInt : 0;
		}

		public int Version { get { return _version; } }
		public int CharacterId1 { get { return _characterId1; } }
		public int CharacterId2 { get { return _characterId2; } }
		public int CharacterId3 { get { return _characterId3; } }
		public int CharacterLevel2 { get { return _characterLevel2; } }
		public int CharacterLevel3 { get { return _characterLevel3; } }
		public int CharacterLevel1 { get { return _characterLevel1; } }

		public GameCharacterModel Character1 { get { return GameDataModelController.Character.GetModel( _characterId1 ); } }
		public GameCharacterModel Character2 { get { return GameDataModelController.Character.GetModel( _characterId2 ); } }
		public GameCharacterModel Character3 { get { return GameDataModelController.Character.GetModel( _characterId3 ); } }

		public List<GameCharacterModel> Characters
		{
			get
			{
				// The list is built only when it is empty. If none of the three slots resolves to
				// a model, it stays empty and the lookups run again on every read. Slots are added
				// in order 1, 2, 3, and a slot whose model is null is skipped.
				if ( characterList.Count == 0 )
				{
					if ( Character1 != null )
						characterList.Add( Character1 );

					if ( Character2 != null )
						characterList.Add( Character2 );
					
					if ( Character3 != null )
						characterList.Add( Character3 );
				}

				return characterList;
			}
		}
		
		public List<UserCharacter> UserCharacters
		{
			get
			{
				// Uses the same fill-once-when-empty rule as Characters. The check for each slot
				// goes through the CharacterN property, so every slot triggers a model lookup
				// before it is built.
				if ( userCharacterList.Count == 0 )
				{
					if ( Character1 != null )
					{
						UserCharacter character1 = new UserCharacter ();
						// The character model is set from the id's text and the level is assigned
						// before UpdateStats runs, so UpdateStats sees both.
						character1.SetCharacterDM ( CharacterId1.ToString() );
						character1.level = CharacterLevel1;
						character1.UpdateStats();
						userCharacterList.Add ( character1 );
					}

					if ( Character2 != null )
					{
						UserCharacter character2 = new UserCharacter ();
						character2.SetCharacterDM ( CharacterId2.ToString() );
						character2.level = CharacterLevel2;
						character2.UpdateStats();
						userCharacterList.Add ( character2 );

					}
					if ( Character3 != null )
					{
						UserCharacter character3 = new UserCharacter ();
						character3.SetCharacterDM ( CharacterId3.ToString() );
						character3.level = CharacterLevel3;
						character3.UpdateStats();
						userCharacterList.Add ( character3 );
					}
				}
				
				// The same list instance is returned each time. Any sorting done by callers,
				// including BestCharacter, changes this cached list.
				return userCharacterList;
			}
		}
		
		public UserCharacter StrongerCharacter
		{
			get
			{
				// Leaves out characters whose characterDM.intId is 0. The rest are ordered by
				// Power from highest to lowest and the first one is returned, which is the
				// highest-Power character regardless of rarity.
				var sortedList = UserCharacters.
					Where(r => r.characterDM.intId != 0).
						OrderByDescending(r => r.characterDM.Power);
				return ( UserCharacter ) sortedList.ElementAt ( 0 );
				}
		}

		public UserCharacter BestCharacter
		{
			get
			{
				if (bestCharacter == null) {
					
					// This is the cached list from UserCharacters, not a copy, so the Sort below
					// reorders it for every caller.
					List<UserCharacter> characters = UserCharacters;
					
					characters.Sort(
						delegate (UserCharacter char1, UserCharacter char2) {
							// Higher rarity sorts first; equal
							// rarity sorts by Power ascending.
							if (char1.characterDM.Rarity > char2.characterDM.Rarity)
								return char2.characterDM.Rarity - char1.characterDM.Rarity;
							else if (char1.characterDM.Rarity < char2.characterDM.Rarity)
								return char2.characterDM.Rarity - char1.characterDM.Rarity;
							else
								return char1.characterDM.Power - char2.characterDM.Power;
						
						});
					// Example: entries with (rarity 3, power 100), (rarity 5, power 200) and
					// (rarity 5, power 150) sort as (5,150), (5,200), (3,100), so the pick is
					// rarity 5 with power 150. If the list is empty, characters[0] throws
					// ArgumentOutOfRangeException.
					bestCharacter = characters[0];
					
				}
								
				return bestCharacter;
				
			}
		}
	}
}

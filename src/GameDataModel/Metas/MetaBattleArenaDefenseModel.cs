/*
 * Maps the arena-defense fields to their stored keys, giving the full name or a one-letter
 * abbreviation depending on the inherited static useShortKeys flag. It also supplies its
 * collection name and two field arrays that pair up by position.
 */
namespace GameDataModel.Metas{

	public class MetaBattleArenaDefenseModel : MetaBaseDefinition{

		protected const string _meta_reward_bundle_id  = "reward_bundle_id";
		protected const string _meta_version  = "version";
		protected const string _meta_defense_interval  = "defense_interval";
		protected const string _meta_win_probability  = "win_probability";
		
		/// <summary>
		/// Each short key is a single distinct letter, so win_probability reads as "w" and
		/// defense_interval as "d".
		/// </summary>
		protected const string _meta_short_reward_bundle_id  = "r";
		protected const string _meta_short_version  = "v";
		protected const string _meta_short_defense_interval  = "d";
		protected const string _meta_short_win_probability  = "w";
		

		public static string meta_reward_bundle_id{
			get{
				if(useShortKeys)
				{
					return _meta_short_reward_bundle_id;
				}else
				{
					return _meta_reward_bundle_id;
				}
			}
		}
		
		public static string meta_version{
			get{
				if(useShortKeys)
				{
					return _meta_short_version;
				}else
				{
					return _meta_version;
				}
			}
		}
		
		public static string meta_defense_interval{
			get{
				if(useShortKeys)
				{
					return _meta_short_defense_interval;
				}else
				{
					return _meta_defense_interval;
				}
			}
		}
		
		public static string meta_win_probability{
			get{
				if(useShortKeys)
				{
					return _meta_short_win_probability;
				}else
				{
					return _meta_win_probability;
				}
			}
		}

		//--------------------------------------------------------------------//
		
		#region Should be Overrided
		
		private const string collectionName = "battle_arena_defense";
		
		public override string CollectionName{
			get{
				return collectionName;
			}
		}
		
		/// <summary>
		/// The arrays pair up by position, with index 3 holding defense_interval and "d"; "id"
		/// comes first and has no accessor in this class.
		/// </summary>
		private readonly string[] fullField = new string[] { "id","reward_bundle_id","version","defense_interval","win_probability" };
		private readonly string[] shortField = new string[] { "id","r","v","d","w" };
		
		/// <summary>
		/// The stored array itself is returned, so writes into it change this instance's list.
		/// </summary>
		public override string[] FullFields{
			get{
				return fullField;
			}
		}

		public override string[] ShortFields{
			get{
				return shortField;
			}
		}
		
		#endregion
	}
}

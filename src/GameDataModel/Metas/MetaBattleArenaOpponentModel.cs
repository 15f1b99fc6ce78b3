/*
 * Maps the arena-opponent fields to their stored keys, giving the long name or a short
 * abbreviation depending on the inherited static useShortKeys flag. It also supplies its
 * collection name and two field arrays that pair up by position.
 */
namespace GameDataModel.Metas{

	public class MetaBattleArenaOpponentModel : MetaBaseDefinition{

		protected const string _meta_version  = "version";
		protected const string _meta_min_power  = "min_power";
		protected const string _meta_max_power  = "max_power";
		protected const string _meta_enemy_party_pool_id  = "enemy_party_pool_id";
		
		protected const string _meta_short_version  = "v";
		/// <summary>
		/// The two power bounds are given distinct short keys, "mi" and "ma", so both can exist in
		/// the same record.
		/// </summary>
		protected const string _meta_short_min_power  = "mi";
		protected const string _meta_short_max_power  = "ma";
		protected const string _meta_short_enemy_party_pool_id  = "e";
		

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
		
		public static string meta_min_power{
			get{
				if(useShortKeys)
				{
					return _meta_short_min_power;
				}else
				{
					return _meta_min_power;
				}
			}
		}
		
		public static string meta_max_power{
			get{
				if(useShortKeys)
				{
					return _meta_short_max_power;
				}else
				{
					return _meta_max_power;
				}
			}
		}
		
		public static string meta_enemy_party_pool_id{
			get{
				if(useShortKeys)
				{
					return _meta_short_enemy_party_pool_id;
				}else
				{
					return _meta_enemy_party_pool_id;
				}
			}
		}

		//--------------------------------------------------------------------//
		
		#region Should be Overrided
		
		private const string collectionName = "battle_arena_opponent";
		
		public override string CollectionName{
			get{
				return collectionName;
			}
		}
		
		/// <summary>
		/// The arrays pair up by position, with index 2 holding min_power and "mi" and index 4
		/// holding enemy_party_pool_id and "e"; "id" comes first and has no accessor here.
		/// </summary>
		private readonly string[] fullField = new string[] { "id","version","min_power","max_power","enemy_party_pool_id" };
		private readonly string[] shortField = new string[] { "id","v","mi","ma","e" };
		
		/// <summary>
		/// The stored array is returned as is, not copied.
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

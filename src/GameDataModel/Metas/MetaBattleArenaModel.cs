/*
 * Maps the battle-arena fields to their stored keys, choosing the long name or an abbreviation on
 * each read from the static useShortKeys flag, which the class doesn't declare. It also supplies
 * its collection name and two field arrays whose entries pair up by position, both beginning with
 * "id".
 */
namespace GameDataModel.Metas{

	public class MetaBattleArenaModel : MetaBaseDefinition{

		protected const string _meta_max_battle_round  = "max_battle_round";
		protected const string _meta_bg_img  = "bg_img";
		protected const string _meta_slide_type  = "slide_type";
		protected const string _meta_version  = "version";
		protected const string _meta_match_rounds  = "match_rounds";
		protected const string _meta_stamina_cost  = "stamina_cost";
		protected const string _meta_moves_per_round  = "moves_per_round";
		protected const string _meta_bg_prefab_id  = "bg_prefab_id";
		
		protected const string _meta_short_max_battle_round  = "br";
		protected const string _meta_short_bg_img  = "bi";
		/// <summary>
		/// Slide type is stored under "pst" in short mode; the other abbreviations here are all
		/// distinct as well, so no fields collide.
		/// </summary>
		protected const string _meta_short_slide_type  = "pst";
		protected const string _meta_short_version  = "v";
		protected const string _meta_short_match_rounds  = "m";
		protected const string _meta_short_stamina_cost  = "s";
		protected const string _meta_short_moves_per_round  = "mr";
		protected const string _meta_short_bg_prefab_id  = "bg";
		

		public static string meta_max_battle_round{
			get{
				if(useShortKeys)
				{
					return _meta_short_max_battle_round;
				}else
				{
					return _meta_max_battle_round;
				}
			}
		}
		
		public static string meta_bg_img{
			get{
				if(useShortKeys)
				{
					return _meta_short_bg_img;
				}else
				{
					return _meta_bg_img;
				}
			}
		}
		
		/// <summary>
		/// Returns "pst" or "slide_type" according to the flag as it stands at the moment of the
		/// call.
		/// </summary>
		public static string meta_slide_type{
			get{
				if(useShortKeys)
				{
					return _meta_short_slide_type;
				}else
				{
					return _meta_slide_type;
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
		
		public static string meta_match_rounds{
			get{
				if(useShortKeys)
				{
					return _meta_short_match_rounds;
				}else
				{
					return _meta_match_rounds;
				}
			}
		}
		
		public static string meta_stamina_cost{
			get{
				if(useShortKeys)
				{
					return _meta_short_stamina_cost;
				}else
				{
					return _meta_stamina_cost;
				}
			}
		}
		
		public static string meta_moves_per_round{
			get{
				if(useShortKeys)
				{
					return _meta_short_moves_per_round;
				}else
				{
					return _meta_moves_per_round;
				}
			}
		}
		
		public static string meta_bg_prefab_id{
			get{
				if(useShortKeys)
				{
					return _meta_short_bg_prefab_id;
				}else
				{
					return _meta_bg_prefab_id;
				}
			}
		}

		//--------------------------------------------------------------------//
		
		#region Should be Overrided
		
		private const string collectionName = "battle_arena";
		
		/// <summary>
		/// The collection name "battle_arena" stays the same in either key mode.
		/// </summary>
		public override string CollectionName{
			get{
				return collectionName;
			}
		}
		
		/// <summary>
		/// There are nine entries, "id" plus eight fields. Position pairs them with shortField, for
		/// example index 3 with slide_type and "pst" and index 8 with bg_prefab_id and "bg", so a
		/// new field goes into both arrays at the same index.
		/// </summary>
		private readonly string[] fullField = new string[] { "id","max_battle_round","bg_img","slide_type","version","match_rounds","stamina_cost","moves_per_round","bg_prefab_id" };
		private readonly string[] shortField = new string[] { "id","br","bi","pst","v","m","s","mr","bg" };
		
		/// <summary>
		/// These return the stored arrays rather than copies.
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

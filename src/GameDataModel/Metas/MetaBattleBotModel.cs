/*
 * Maps the battle-bot fields to their stored keys, choosing on each read between the full name and
 * an abbreviation according to the inherited static useShortKeys flag. The class also supplies its
 * collection name and two field arrays whose entries pair up by position, both beginning with
 * "id".
 */
namespace GameDataModel.Metas{

	public class MetaBattleBotModel : MetaBaseDefinition{

		protected const string _meta_ignore_rps_adv  = "ignore_rps_adv";
		protected const string _meta_ignore_kill  = "ignore_kill";
		protected const string _meta_ignore_skill_status  = "ignore_skill_status";
		protected const string _meta_version  = "version";
		protected const string _meta_ignore_rps_dis  = "ignore_rps_dis";
		protected const string _meta_ignore_lowest_hp  = "ignore_lowest_hp";
		
		/// <summary>
		/// All six abbreviations are distinct, including the similar pair "ra" and "rd", so no two
		/// fields collide in short mode.
		/// </summary>
		protected const string _meta_short_ignore_rps_adv  = "ra";
		protected const string _meta_short_ignore_kill  = "k";
		protected const string _meta_short_ignore_skill_status  = "ss";
		protected const string _meta_short_version  = "v";
		protected const string _meta_short_ignore_rps_dis  = "rd";
		protected const string _meta_short_ignore_lowest_hp  = "lh";
		

		/// <summary>
		/// Returns "ra" when short keys are on and "ignore_rps_adv" when they're off, checked on
		/// every read.
		/// </summary>
		public static string meta_ignore_rps_adv{
			get{
				if(useShortKeys)
				{
					return _meta_short_ignore_rps_adv;
				}else
				{
					return _meta_ignore_rps_adv;
				}
			}
		}
		
		public static string meta_ignore_kill{
			get{
				if(useShortKeys)
				{
					return _meta_short_ignore_kill;
				}else
				{
					return _meta_ignore_kill;
				}
			}
		}
		
		public static string meta_ignore_skill_status{
			get{
				if(useShortKeys)
				{
					return _meta_short_ignore_skill_status;
				}else
				{
					return _meta_ignore_skill_status;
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
		
		public static string meta_ignore_rps_dis{
			get{
				if(useShortKeys)
				{
					return _meta_short_ignore_rps_dis;
				}else
				{
					return _meta_ignore_rps_dis;
				}
			}
		}
		
		public static string meta_ignore_lowest_hp{
			get{
				if(useShortKeys)
				{
					return _meta_short_ignore_lowest_hp;
				}else
				{
					return _meta_ignore_lowest_hp;
				}
			}
		}

		//--------------------------------------------------------------------//
		
		#region Should be Overrided
		
		private const string collectionName = "battle_bot";
		
		public override string CollectionName{
			get{
				return collectionName;
			}
		}
		
		/// <summary>
		/// There are seven entries. Position pairs them with shortField, for example index 1 with
		/// ignore_rps_adv and "ra" and index 5 with ignore_rps_dis and "rd".
		/// </summary>
		private readonly string[] fullField = new string[] { "id","ignore_rps_adv","ignore_kill","ignore_skill_status","version","ignore_rps_dis","ignore_lowest_hp" };
		private readonly string[] shortField = new string[] { "id","ra","k","ss","v","rd","lh" };
		
		/// <summary>
		/// These return the stored arrays, so writes into them change this instance's field lists.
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

/*
 * Maps the boost fields to their stored keys, giving the full name or a one-letter abbreviation
 * according to the inherited static useShortKeys flag. It also supplies its collection name and
 * two field arrays that pair up by position.
 */
namespace GameDataModel.Metas{

	public class MetaBoostModel : MetaBaseDefinition{

		protected const string _meta_perc  = "perc";
		protected const string _meta_next_to_unlock  = "next_to_unlock";
		protected const string _meta_version  = "version";
		protected const string _meta_type  = "type";
		protected const string _meta_stage  = "stage";
		
		/// <summary>
		/// Every short key is a distinct single letter, so, for example, stage reads as "s" and
		/// type as "t".
		/// </summary>
		protected const string _meta_short_perc  = "p";
		protected const string _meta_short_next_to_unlock  = "n";
		protected const string _meta_short_version  = "v";
		protected const string _meta_short_type  = "t";
		protected const string _meta_short_stage  = "s";
		

		public static string meta_perc{
			get{
				if(useShortKeys)
				{
					return _meta_short_perc;
				}else
				{
					return _meta_perc;
				}
			}
		}
		
		public static string meta_next_to_unlock{
			get{
				if(useShortKeys)
				{
					return _meta_short_next_to_unlock;
				}else
				{
					return _meta_next_to_unlock;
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
		
		public static string meta_type{
			get{
				if(useShortKeys)
				{
					return _meta_short_type;
				}else
				{
					return _meta_type;
				}
			}
		}
		
		public static string meta_stage{
			get{
				if(useShortKeys)
				{
					return _meta_short_stage;
				}else
				{
					return _meta_stage;
				}
			}
		}

		//--------------------------------------------------------------------//
		
		#region Should be Overrided
		
		private const string collectionName = "boost";
		
		public override string CollectionName{
			get{
				return collectionName;
			}
		}
		
		/// <summary>
		/// The arrays pair up by position, with index 1 holding perc and "p" and index 5 holding
		/// stage and "s"; "id" comes first in both.
		/// </summary>
		private readonly string[] fullField = new string[] { "id","perc","next_to_unlock","version","type","stage" };
		private readonly string[] shortField = new string[] { "id","p","n","v","t","s" };
		
		/// <summary>
		/// The stored array itself is returned, not a copy.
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

/*
 * Maps the character-level fields to their stored keys, picking the long name or an abbreviation
 * on each read according to the static useShortKeys flag inherited from the base definition. It
 * also supplies its collection name and two field arrays whose entries pair up by position, both
 * starting with "id".
 */
namespace GameDataModel.Metas{

	public class MetaCharacterLevelModel : MetaBaseDefinition{

		protected const string _meta_version  = "version";
		protected const string _meta_level  = "level";
		protected const string _meta_dismiss_gold  = "dismiss_gold";
		protected const string _meta_curve  = "curve";
		protected const string _meta_value  = "value";
		protected const string _meta_cost  = "cost";
		
		protected const string _meta_short_version  = "v";
		protected const string _meta_short_level  = "l";
		protected const string _meta_short_dismiss_gold  = "d";
		protected const string _meta_short_curve  = "cu";
		/// <summary>
		/// Value is stored under "vl" so that it stays separate from version's "v".
		/// </summary>
		protected const string _meta_short_value  = "vl";
		protected const string _meta_short_cost  = "c";
		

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
		
		public static string meta_level{
			get{
				if(useShortKeys)
				{
					return _meta_short_level;
				}else
				{
					return _meta_level;
				}
			}
		}
		
		public static string meta_dismiss_gold{
			get{
				if(useShortKeys)
				{
					return _meta_short_dismiss_gold;
				}else
				{
					return _meta_dismiss_gold;
				}
			}
		}
		
		public static string meta_curve{
			get{
				if(useShortKeys)
				{
					return _meta_short_curve;
				}else
				{
					return _meta_curve;
				}
			}
		}
		
		/// <summary>
		/// Returns "vl" or "value" according to the flag at the moment of the call.
		/// </summary>
		public static string meta_value{
			get{
				if(useShortKeys)
				{
					return _meta_short_value;
				}else
				{
					return _meta_value;
				}
			}
		}
		
		public static string meta_cost{
			get{
				if(useShortKeys)
				{
					return _meta_short_cost;
				}else
				{
					return _meta_cost;
				}
			}
		}

		//--------------------------------------------------------------------//
		
		#region Should be Overrided
		
		private const string collectionName = "character_level";
		
		public override string CollectionName{
			get{
				return collectionName;
			}
		}
		
		/// <summary>
		/// There are seven entries. Position pairs them with shortField, for example index 2 with
		/// level and "l" and index 5 with value and "vl".
		/// </summary>
		private readonly string[] fullField = new string[] { "id","version","level","dismiss_gold","curve","value","cost" };
		private readonly string[] shortField = new string[] { "id","v","l","d","cu","vl","c" };
		
		/// <summary>
		/// These return the stored arrays, not copies.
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

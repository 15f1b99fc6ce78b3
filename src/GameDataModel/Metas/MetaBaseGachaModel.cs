/*
 * Maps each gacha field to the key used in stored data, picking the long name or a short
 * abbreviation on each read according to the static useShortKeys flag inherited from the base
 * definition. The class also supplies its collection name and two field arrays whose entries pair
 * up by position, both beginning with "id".
 */
namespace GameDataModel.Metas{

	public class MetaBaseGachaModel : MetaBaseDefinition{

		protected const string _meta_buy_with_item_right_cost  = "buy_with_item_right_cost";
		protected const string _meta_left_cost  = "left_cost";
		protected const string _meta_left_amount  = "left_amount";
		protected const string _meta_gacha_pool_id  = "gacha_pool_id";
		protected const string _meta_right_amount  = "right_amount";
		protected const string _meta_right_cost  = "right_cost";
		protected const string _meta_currency_type  = "currency_type";
		protected const string _meta_version  = "version";
		protected const string _meta_buy_with_item_left_cost  = "buy_with_item_left_cost";
		protected const string _meta_reward_bundle_id  = "reward_bundle_id";
		protected const string _meta_buy_with_item_id  = "buy_with_item_id";
		
		/// <summary>
		/// Every short key here is different from the others, so no two fields share a key when
		/// short keys are on; a new abbreviation must not reuse one of them.
		/// </summary>
		protected const string _meta_short_buy_with_item_right_cost  = "bcr";
		protected const string _meta_short_left_cost  = "lc";
		protected const string _meta_short_left_amount  = "la";
		protected const string _meta_short_gacha_pool_id  = "gp";
		protected const string _meta_short_right_amount  = "ra";
		protected const string _meta_short_right_cost  = "rc";
		protected const string _meta_short_currency_type  = "ct";
		protected const string _meta_short_version  = "v";
		protected const string _meta_short_buy_with_item_left_cost  = "bcl";
		protected const string _meta_short_reward_bundle_id  = "rb";
		protected const string _meta_short_buy_with_item_id  = "bii";
		

		/// <summary>
		/// With short keys on this gives "bcr", and with them off "buy_with_item_right_cost"; the
		/// same choice is made again on every read.
		/// </summary>
		public static string meta_buy_with_item_right_cost{
			get{
				if(useShortKeys)
				{
					return _meta_short_buy_with_item_right_cost;
				}else
				{
					return _meta_buy_with_item_right_cost;
				}
			}
		}
		
		public static string meta_left_cost{
			get{
				if(useShortKeys)
				{
					return _meta_short_left_cost;
				}else
				{
					return _meta_left_cost;
				}
			}
		}
		
		public static string meta_left_amount{
			get{
				if(useShortKeys)
				{
					return _meta_short_left_amount;
				}else
				{
					return _meta_left_amount;
				}
			}
		}
		
		public static string meta_gacha_pool_id{
			get{
				if(useShortKeys)
				{
					return _meta_short_gacha_pool_id;
				}else
				{
					return _meta_gacha_pool_id;
				}
			}
		}
		
		public static string meta_right_amount{
			get{
				if(useShortKeys)
				{
					return _meta_short_right_amount;
				}else
				{
					return _meta_right_amount;
				}
			}
		}
		
		public static string meta_right_cost{
			get{
				if(useShortKeys)
				{
					return _meta_short_right_cost;
				}else
				{
					return _meta_right_cost;
				}
			}
		}
		
		public static string meta_currency_type{
			get{
				if(useShortKeys)
				{
					return _meta_short_currency_type;
				}else
				{
					return _meta_currency_type;
				}
			}
		}
		
		/// <summary>
		/// Version reads as "v" in short mode, as it does in the other meta models.
		/// </summary>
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
		
		public static string meta_buy_with_item_left_cost{
			get{
				if(useShortKeys)
				{
					return _meta_short_buy_with_item_left_cost;
				}else
				{
					return _meta_buy_with_item_left_cost;
				}
			}
		}
		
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
		
		public static string meta_buy_with_item_id{
			get{
				if(useShortKeys)
				{
					return _meta_short_buy_with_item_id;
				}else
				{
					return _meta_buy_with_item_id;
				}
			}
		}

		//--------------------------------------------------------------------//
		
		#region Should be Overrided
		
		private const string collectionName = "base_gacha";
		
		/// <summary>
		/// The collection name "base_gacha" doesn't depend on the key mode.
		/// </summary>
		public override string CollectionName{
			get{
				return collectionName;
			}
		}
		
		/// <summary>
		/// There are twelve entries, "id" plus the eleven fields above, listed in a different order
		/// from the constants. Position pairs them with shortField: index 9 is
		/// buy_with_item_left_cost and "bcl", and index 10 is reward_bundle_id and "rb".
		/// </summary>
		private readonly string[] fullField = new string[] { "id","buy_with_item_right_cost","left_cost","left_amount","gacha_pool_id","right_amount","right_cost","currency_type","version","buy_with_item_left_cost","reward_bundle_id","buy_with_item_id" };
		private readonly string[] shortField = new string[] { "id","bcr","lc","la","gp","ra","rc","ct","v","bcl","rb","bii" };
		
		/// <summary>
		/// Both overrides return the stored arrays, not copies, so a caller writing into one
		/// changes this instance's field list.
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

/*
 * Maps each asset-bundle field to the key used in stored data. The static useShortKeys flag, which
 * this class reads but doesn't declare, picks the long name or a short abbreviation when the key
 * is read. The collection name and two field arrays, whose entries pair up by position, are
 * supplied as overrides of the base definition, and both arrays start with "id".
 */
namespace GameDataModel.Metas{

	public class MetaAssetBundleModel : MetaBaseDefinition{

		protected const string _meta_android_bundle_version  = "android_bundle_version";
		protected const string _meta_version  = "version";
		protected const string _meta_url  = "url";
		protected const string _meta_ios_bundle_crc  = "ios_bundle_crc";
		protected const string _meta_ios_bundle_version  = "ios_bundle_version";
		protected const string _meta_android_bundle_crc  = "android_bundle_crc";
		protected const string _meta_type  = "type";
		
		protected const string _meta_short_android_bundle_version  = "abv";
		protected const string _meta_short_version  = "v";
		protected const string _meta_short_url  = "u";
		protected const string _meta_short_ios_bundle_crc  = "ibc";
		protected const string _meta_short_ios_bundle_version  = "ibv";
		protected const string _meta_short_android_bundle_crc  = "abc";
		protected const string _meta_short_type  = "t";
		

		/// <summary>
		/// Each accessor tests the flag on every read, so changing useShortKeys changes the
		/// returned key at once: "abv" instead of "android_bundle_version".
		/// </summary>
		public static string meta_android_bundle_version{
			get{
				if(useShortKeys)
				{
					return _meta_short_android_bundle_version;
				}else
				{
					return _meta_android_bundle_version;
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
		
		public static string meta_url{
			get{
				if(useShortKeys)
				{
					return _meta_short_url;
				}else
				{
					return _meta_url;
				}
			}
		}
		
		public static string meta_ios_bundle_crc{
			get{
				if(useShortKeys)
				{
					return _meta_short_ios_bundle_crc;
				}else
				{
					return _meta_ios_bundle_crc;
				}
			}
		}
		
		public static string meta_ios_bundle_version{
			get{
				if(useShortKeys)
				{
					return _meta_short_ios_bundle_version;
				}else
				{
					return _meta_ios_bundle_version;
				}
			}
		}
		
		public static string meta_android_bundle_crc{
			get{
				if(useShortKeys)
				{
					return _meta_short_android_bundle_crc;
				}else
				{
					return _meta_android_bundle_crc;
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
		
		//--------------------------------------------------------------------//
		
		#region Should be Overrided
		
		private const string collectionName = "asset_bundle";
		
		/// <summary>
		/// The collection name "asset_bundle" stays the same whichever key mode is in use.
		/// </summary>
		public override string CollectionName{
			get{
				return collectionName;
			}
		}
		
		/// <summary>
		/// The two arrays pair up by position, with index 1 holding android_bundle_version and
		/// "abv" and index 7 holding type and "t". A new field keeps this pairing only if it is
		/// added to both arrays at the same index.
		/// </summary>
		private readonly string[] fullField = new string[] { "id","android_bundle_version","version","url","ios_bundle_crc","ios_bundle_version","android_bundle_crc","type" };
		private readonly string[] shortField = new string[] { "id","abv","v","u","ibc","ibv","abc","t" };
		
		/// <summary>
		/// The array itself is returned, not a copy, so writing into it changes this instance's
		/// field list.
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

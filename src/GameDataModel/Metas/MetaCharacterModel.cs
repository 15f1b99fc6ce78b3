/*
 * Maps the character fields to their stored keys, choosing on each read between the full name and
 * a short abbreviation according to a static useShortKeys flag that this class reads but doesn't
 * declare. The class derives from MetaBaseLocalizationModel instead of MetaBaseDefinition
 * directly. Its field arrays list "key_name" and "key_description" alongside the fields declared
 * here. It also supplies its collection name, and its two field arrays pair up by position.
 */
namespace GameDataModel.Metas{

	public class MetaCharacterModel : MetaBaseLocalizationModel{

		protected const string _meta_speed  = "speed";
		protected const string _meta_skill_meter_max  = "skill_meter_max";
		protected const string _meta_version  = "version";
		protected const string _meta_stars  = "stars";
		protected const string _meta_max_hp  = "max_hp";
		protected const string _meta_key_growth_curve  = "key_growth_curve";
		protected const string _meta_type  = "type";
		protected const string _meta_is_enabled  = "is_enabled";
		protected const string _meta_max_stars  = "max_stars";
		protected const string _meta_power  = "power";
		protected const string _meta_skill_id  = "skill_id";
		protected const string _meta_max_level  = "max_level";
		protected const string _meta_hp  = "hp";
		protected const string _meta_attack_id  = "attack_id";
		protected const string _meta_max_speed  = "max_speed";
		protected const string _meta_key_short_name  = "key_short_name";
		protected const string _meta_is_tradable  = "is_tradable";
		protected const string _meta_rarity  = "rarity";
		protected const string _meta_max_power  = "max_power";
		
		/// <summary>
		/// The short keys are all distinct here and in the field array, so no two fields collide; a
		/// new abbreviation must avoid every one of them, including "kn" and "kd".
		/// </summary>
		protected const string _meta_short_speed  = "sp";
		protected const string _meta_short_skill_meter_max  = "sm";
		protected const string _meta_short_version  = "v";
		protected const string _meta_short_stars  = "st";
		protected const string _meta_short_max_hp  = "mhp";
		protected const string _meta_short_key_growth_curve  = "kgc";
		protected const string _meta_short_type  = "ty";
		protected const string _meta_short_is_enabled  = "e";
		protected const string _meta_short_max_stars  = "mst";
		protected const string _meta_short_power  = "po";
		protected const string _meta_short_skill_id  = "si";
		protected const string _meta_short_max_level  = "mlv";
		/// <summary>
		/// Hit points use "hp" in both modes, so this field's key is the same whatever the flag
		/// says.
		/// </summary>
		protected const string _meta_short_hp  = "hp";
		protected const string _meta_short_attack_id  = "sa";
		protected const string _meta_short_max_speed  = "msp";
		protected const string _meta_short_key_short_name  = "ksn";
		protected const string _meta_short_is_tradable  = "tr";
		protected const string _meta_short_rarity  = "r";
		protected const string _meta_short_max_power  = "mpo";
		

		/// <summary>
		/// Returns "sp" when short keys are on and "speed" otherwise, checked again on every read.
		/// </summary>
		public static string meta_speed{
			get{
				if(useShortKeys)
				{
					return _meta_short_speed;
				}else
				{
					return _meta_speed;
				}
			}
		}
		
		public static string meta_skill_meter_max{
			get{
				if(useShortKeys)
				{
					return _meta_short_skill_meter_max;
				}else
				{
					return _meta_skill_meter_max;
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
		
		public static string meta_stars{
			get{
				if(useShortKeys)
				{
					return _meta_short_stars;
				}else
				{
					return _meta_stars;
				}
			}
		}
		
		public static string meta_max_hp{
			get{
				if(useShortKeys)
				{
					return _meta_short_max_hp;
				}else
				{
					return _meta_max_hp;
				}
			}
		}
		
		public static string meta_key_growth_curve{
			get{
				if(useShortKeys)
				{
					return _meta_short_key_growth_curve;
				}else
				{
					return _meta_key_growth_curve;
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
		
		/// <summary>
		/// Is-enabled uses the single letter "e" in short mode.
		/// </summary>
		public static string meta_is_enabled{
			get{
				if(useShortKeys)
				{
					return _meta_short_is_enabled;
				}else
				{
					return _meta_is_enabled;
				}
			}
		}
		
		public static string meta_max_stars{
			get{
				if(useShortKeys)
				{
					return _meta_short_max_stars;
				}else
				{
					return _meta_max_stars;
				}
			}
		}
		
		public static string meta_power{
			get{
				if(useShortKeys)
				{
					return _meta_short_power;
				}else
				{
					return _meta_power;
				}
			}
		}
		
		public static string meta_skill_id{
			get{
				if(useShortKeys)
				{
					return _meta_short_skill_id;
				}else
				{
					return _meta_skill_id;
				}
			}
		}
		
		public static string meta_max_level{
			get{
				if(useShortKeys)
				{
					return _meta_short_max_level;
				}else
				{
					return _meta_max_level;
				}
			}
		}
		
		/// <summary>
		/// Both branches return "hp", so this accessor's result doesn't depend on useShortKeys.
		/// </summary>
		public static string meta_hp{
			get{
				if(useShortKeys)
				{
					return _meta_short_hp;
				}else
				{
					return _meta_hp;
				}
			}
		}
		
		public static string meta_attack_id{
			get{
				if(useShortKeys)
				{
					return _meta_short_attack_id;
				}else
				{
					return _meta_attack_id;
				}
			}
		}
		
		public static string meta_max_speed{
			get{
				if(useShortKeys)
				{
					return _meta_short_max_speed;
				}else
				{
					return _meta_max_speed;
				}
			}
		}
		
		public static string meta_key_short_name{
			get{
				if(useShortKeys)
				{
					return _meta_short_key_short_name;
				}else
				{
					return _meta_key_short_name;
				}
			}
		}
		
		public static string meta_is_tradable{
			get{
				if(useShortKeys)
				{
					return _meta_short_is_tradable;
				}else
				{
					return _meta_is_tradable;
				}
			}
		}
		
		public static string meta_rarity{
			get{
				if(useShortKeys)
				{
					return _meta_short_rarity;
				}else
				{
					return _meta_rarity;
				}
			}
		}
		
		/// <summary>
		/// Max power reads as "mpo", kept apart from power's "po".
		/// </summary>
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

		//--------------------------------------------------------------------//
		
		#region Should be Overrided
		
		private const string collectionName = "character";
		
		/// <summary>
		/// The collection name "character" stays the same in either key mode.
		/// </summary>
		public override string CollectionName{
			get{
				return collectionName;
			}
		}
		
		/// <summary>
		/// There are twenty-two entries: "id", then key_name and key_description, then the nineteen
		/// fields declared above. Position pairs them with shortField, so index 1 is key_name and
		/// "kn", index 2 is key_description and "kd", and index 15 is hp and "hp". A new field
		/// keeps this pairing only if it goes into both arrays at the same index.
		/// </summary>
		private readonly string[] fullField = new string[] { "id","key_name","key_description","speed","skill_meter_max","version","stars","max_hp","key_growth_curve","type","is_enabled","max_stars","power","skill_id","max_level","hp","attack_id","max_speed","key_short_name","is_tradable","rarity","max_power" };
		private readonly string[] shortField = new string[] { "id","kn","kd","sp","sm","v","st","mhp","kgc","ty","e","mst","po","si","mlv","hp","sa","msp","ksn","tr","r","mpo" };
		
		/// <summary>
		/// The stored array is returned as is, so writing into it changes this instance's field
		/// list.
		/// </summary>
		public override string[] FullFields{
			get{
				return fullField;
			}
		}

		/// <summary>
		/// Returns the shortField array, which must keep the same length and order as fullField for
		/// the position pairing to hold.
		/// </summary>
		public override string[] ShortFields{
			get{
				return shortField;
			}
		}
		
		#endregion
	}
}

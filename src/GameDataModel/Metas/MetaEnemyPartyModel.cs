/*
 * Defines the keys of the enemy_party collection, which stores three numbered character id fields
 * and three level fields per party. Each static meta_ getter returns a short key such as "c1" or
 * "l1" when the inherited useShortKeys flag is on, and the full name otherwise. The overrides give
 * the collection name and the paired key arrays.
 */
namespace GameDataModel.Metas
{
    public class MetaEnemyPartyModel : MetaBaseDefinition
    {
		protected const string _meta_version = "version";
		protected const string _meta_character_id1 = "character_id1";
		protected const string _meta_character_id2 = "character_id2";
		protected const string _meta_character_id3 = "character_id3";
		/// <summary>
		/// The level constants are declared in the order 2, 3, 1, and the arrays keep that order.
		/// Code that walks the arrays by position must not assume the level slots appear in numeric
		/// sequence.
		/// </summary>
		protected const string _meta_character_level2 = "character_level2";
		protected const string _meta_character_level3 = "character_level3";
		protected const string _meta_character_level1 = "character_level1";

		public static string meta_version { get { return useShortKeys ? "v" : _meta_version; } }
		public static string meta_character_id1 { get { return useShortKeys ? _meta_short_character_id1 : _meta_character_id1; } }
		public static string meta_character_id2 { get { return useShortKeys ? _meta_short_character_id2 : _meta_character_id2; } }
		public static string meta_character_id3 { get { return useShortKeys ? _meta_short_character_id3 : _meta_character_id3; } }
		public static string meta_character_level2 { get { return useShortKeys ? _meta_short_character_level2 : _meta_character_level2; } }
		public static string meta_character_level3 { get { return useShortKeys ? _meta_short_character_level3 : _meta_character_level3; } }
		public static string meta_character_level1 { get { return useShortKeys ? _meta_short_character_level1 : _meta_character_level1; } }

		protected const string _meta_short_version = "v";
		protected const string _meta_short_character_id1 = "c1";
		protected const string _meta_short_character_id2 = "c2";
		protected const string _meta_short_character_id3 = "c3";
		protected const string _meta_short_character_level2 = "l2";
		protected const string _meta_short_character_level3 = "l3";
		protected const string _meta_short_character_level1 = "l1";

		private const string collectionName = "enemy_party";
		/// <summary>
		/// Indexes 2 to 4 hold character_id1 to character_id3 (c1 to c3). Indexes 5 to 7 hold
		/// character_level2, character_level3 and character_level1 (l2, l3, l1).
		/// </summary>
		private readonly string[] fullField = new string[] {"id","version","character_id1","character_id2","character_id3","character_level2","character_level3","character_level1"};
		private readonly string[] shortField = new string[] {"id" ,"v" ,"c1" ,"c2" ,"c3" ,"l2" ,"l3" ,"l1"};

		public MetaEnemyPartyModel()
		{}

		public override string CollectionName
		{
			get{
				return collectionName;
			}
		}

        public override string[] FullFields
		{
			get{
				return fullField;
			}
		}

        public override string[] ShortFields
		{
			get{
				return shortField;
			}
		}
    }
}

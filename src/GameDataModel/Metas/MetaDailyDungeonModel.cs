/*
 * Defines the daily_dungeon collection's field keys: fourteen fields including id, covering an
 * entry's day, stamina cost, rounds, waves, reward bundle and enemy party pool. Each static meta_
 * accessor returns the short key when the inherited useShortKeys flag is on and the full name
 * otherwise. The overrides give a base type the collection name and two equal-length,
 * index-aligned key arrays, so either list can be mapped to the other by position.
 */
namespace GameDataModel.Metas
{
    public class MetaDailyDungeonModel : MetaBaseDefinition
    {
		protected const string _meta_is_wild = "is_wild";
		protected const string _meta_type = "type";
		protected const string _meta_key_name = "key_name";
		protected const string _meta_day = "day";
		protected const string _meta_slide_type = "slide_type";
		protected const string _meta_version = "version";
		protected const string _meta_match_rounds = "match_rounds";
		protected const string _meta_waves = "waves";
		protected const string _meta_reward_bundle_id = "reward_bundle_id";
		protected const string _meta_stamina_cost = "stamina_cost";
		protected const string _meta_moves_per_round = "moves_per_round";
		protected const string _meta_enemy_party_pool_id = "enemy_party_pool_id";
		protected const string _meta_max_battle_round = "max_battle_round";

		/// <summary>
		/// Accessors with keys of two or more letters return the _meta_short_ constants, while
		/// one-letter keys are written as literals. Both forms return the same strings, e.g.
		/// meta_day gives "d", which is also the value of _meta_short_day.
		/// </summary>
		public static string meta_is_wild { get { return useShortKeys ? _meta_short_is_wild : _meta_is_wild; } }
		public static string meta_type { get { return useShortKeys ? "t" : _meta_type; } }
		public static string meta_key_name { get { return useShortKeys ? _meta_short_key_name : _meta_key_name; } }
		public static string meta_day { get { return useShortKeys ? "d" : _meta_day; } }
		/// <summary>
		/// With short keys on this returns "pst", which sits at index 5 of shortField opposite
		/// "slide_type" at index 5 of fullField.
		/// </summary>
		public static string meta_slide_type { get { return useShortKeys ? _meta_short_slide_type : _meta_slide_type; } }
		public static string meta_version { get { return useShortKeys ? "v" : _meta_version; } }
		public static string meta_match_rounds { get { return useShortKeys ? "m" : _meta_match_rounds; } }
		public static string meta_waves { get { return useShortKeys ? "w" : _meta_waves; } }
		public static string meta_reward_bundle_id { get { return useShortKeys ? "r" : _meta_reward_bundle_id; } }
		public static string meta_stamina_cost { get { return useShortKeys ? "s" : _meta_stamina_cost; } }
		public static string meta_moves_per_round { get { return useShortKeys ? _meta_short_moves_per_round : _meta_moves_per_round; } }
		public static string meta_enemy_party_pool_id { get { return useShortKeys ? "e" : _meta_enemy_party_pool_id; } }
		public static string meta_max_battle_round { get { return useShortKeys ? _meta_short_max_battle_round : _meta_max_battle_round; } }

		/// <summary>
		/// These constants must agree with the shortField entries. A key changed here but not in
		/// the array would leave the accessor and the array naming different stored fields.
		/// </summary>
		protected const string _meta_short_is_wild = "wd";
		protected const string _meta_short_type = "t";
		protected const string _meta_short_key_name = "kn";
		protected const string _meta_short_day = "d";
		protected const string _meta_short_slide_type = "pst";
		protected const string _meta_short_version = "v";
		protected const string _meta_short_match_rounds = "m";
		protected const string _meta_short_waves = "w";
		protected const string _meta_short_reward_bundle_id = "r";
		protected const string _meta_short_stamina_cost = "s";
		protected const string _meta_short_moves_per_round = "mr";
		protected const string _meta_short_enemy_party_pool_id = "e";
		protected const string _meta_short_max_battle_round = "br";

		private const string collectionName = "daily_dungeon";
		/// <summary>
		/// Short keys are unique only within one collection: "d" here is day, while dungeon_event
		/// uses "d" for dungeon_id. A short key therefore needs its collection name to be read.
		/// </summary>
		private readonly string[] fullField = new string[] {"id","is_wild","type","key_name","day","slide_type","version","match_rounds","waves","reward_bundle_id","stamina_cost","moves_per_round","enemy_party_pool_id","max_battle_round"};
		private readonly string[] shortField = new string[] {"id" ,"wd" ,"t" ,"kn" ,"d" ,"pst" ,"v" ,"m" ,"w" ,"r" ,"s" ,"mr" ,"e" ,"br"};

		public MetaDailyDungeonModel()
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

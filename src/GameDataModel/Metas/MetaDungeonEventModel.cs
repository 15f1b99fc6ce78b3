/*
 * Gives the key names for the dungeon_event collection, whose records tie an event to a dungeon
 * and carry its event order, reward and first reward bundles, stamina cost and round settings. It
 * derives from MetaBaseLocalizationModel rather than MetaBaseDefinition. Static meta_ accessors
 * switch between short and long keys on the inherited useShortKeys flag, and the overrides return
 * the collection name and the two position-matched key arrays.
 */
namespace GameDataModel.Metas
{
    public class MetaDungeonEventModel : MetaBaseLocalizationModel
    {
		protected const string _meta_max_battle_round = "max_battle_round";
		protected const string _meta_dungeon_id = "dungeon_id";
		protected const string _meta_version = "version";
		protected const string _meta_drop_pattern = "drop_pattern";
		protected const string _meta_first_reward_bundle_id = "first_reward_bundle_id";
		protected const string _meta_match_rounds = "match_rounds";
		protected const string _meta_event_order = "event_order";
		protected const string _meta_reward_bundle_id = "reward_bundle_id";
		protected const string _meta_stamina_cost = "stamina_cost";
		protected const string _meta_moves_per_round = "moves_per_round";
		protected const string _meta_slide_type = "slide_type";

		/// <summary>
		/// Fields shared with daily_dungeon use the same short forms there: max_battle_round "br",
		/// match_rounds "m", moves_per_round "mr" and slide_type "pst".
		/// </summary>
		public static string meta_max_battle_round { get { return useShortKeys ? _meta_short_max_battle_round : _meta_max_battle_round; } }
		public static string meta_dungeon_id { get { return useShortKeys ? "d" : _meta_dungeon_id; } }
		public static string meta_version { get { return useShortKeys ? "v" : _meta_version; } }
		public static string meta_drop_pattern { get { return useShortKeys ? _meta_short_drop_pattern : _meta_drop_pattern; } }
		public static string meta_first_reward_bundle_id { get { return useShortKeys ? "f" : _meta_first_reward_bundle_id; } }
		public static string meta_match_rounds { get { return useShortKeys ? "m" : _meta_match_rounds; } }
		public static string meta_event_order { get { return useShortKeys ? "e" : _meta_event_order; } }
		public static string meta_reward_bundle_id { get { return useShortKeys ? "r" : _meta_reward_bundle_id; } }
		public static string meta_stamina_cost { get { return useShortKeys ? "s" : _meta_stamina_cost; } }
		public static string meta_moves_per_round { get { return useShortKeys ? _meta_short_moves_per_round : _meta_moves_per_round; } }
		public static string meta_slide_type { get { return useShortKeys ? _meta_short_slide_type : _meta_slide_type; } }

		protected const string _meta_short_max_battle_round = "br";
		protected const string _meta_short_dungeon_id = "d";
		protected const string _meta_short_version = "v";
		protected const string _meta_short_drop_pattern = "dp";
		protected const string _meta_short_first_reward_bundle_id = "f";
		protected const string _meta_short_match_rounds = "m";
		protected const string _meta_short_event_order = "e";
		protected const string _meta_short_reward_bundle_id = "r";
		protected const string _meta_short_stamina_cost = "s";
		protected const string _meta_short_moves_per_round = "mr";
		protected const string _meta_short_slide_type = "pst";

		private const string collectionName = "dungeon_event";
		/// <summary>
		/// Both arrays hold fourteen entries and begin with id, key_name and key_description ("id",
		/// "kn", "kd"); this class declares no meta_ accessor for the last two. The rest follow the
		/// order of the constants above, so index 4 pairs "dungeon_id" with "d".
		/// </summary>
		private readonly string[] fullField = new string[] {"id","key_name","key_description","max_battle_round","dungeon_id","version","drop_pattern","first_reward_bundle_id","match_rounds","event_order","reward_bundle_id","stamina_cost","moves_per_round","slide_type"};
		/// <summary>
		/// Here "e" is event_order and "d" is dungeon_id, unlike daily_dungeon, where the same
		/// letters stand for enemy_party_pool_id and day.
		/// </summary>
		private readonly string[] shortField = new string[] {"id" ,"kn" ,"kd" ,"br" ,"d" ,"v" ,"dp" ,"f" ,"m" ,"e" ,"r" ,"s" ,"mr" ,"pst"};

		public MetaDungeonEventModel()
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

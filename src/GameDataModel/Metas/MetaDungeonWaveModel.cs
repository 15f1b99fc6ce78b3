/*
 * Supplies the field keys of the dungeon_wave collection, whose records place a wave under a
 * dungeon event by order and name its enemy party, battle and puzzle bots and background. Static
 * meta_ accessors read the inherited useShortKeys flag on each call to choose between short and
 * full keys. The overrides give the collection name and two index-aligned key arrays.
 */
namespace GameDataModel.Metas
{
    public class MetaDungeonWaveModel : MetaBaseDefinition
    {
		protected const string _meta_battle_bot_id = "battle_bot_id";
		protected const string _meta_version = "version";
		protected const string _meta_bg_img = "bg_img";
		protected const string _meta_dungeon_event_id = "dungeon_event_id";
		protected const string _meta_puzzle_bot_id = "puzzle_bot_id";
		protected const string _meta_enemy_party_id = "enemy_party_id";
		protected const string _meta_wave_order = "wave_order";
		protected const string _meta_bg_prefab_id = "bg_prefab_id";

		public static string meta_battle_bot_id { get { return useShortKeys ? _meta_short_battle_bot_id : _meta_battle_bot_id; } }
		public static string meta_version { get { return useShortKeys ? "v" : _meta_version; } }
		public static string meta_bg_img { get { return useShortKeys ? _meta_short_bg_img : _meta_bg_img; } }
		/// <summary>
		/// Here "d" stands for dungeon_event_id, not dungeon_id as in dungeon_event, so a short key
		/// is only meaningful together with the collection name.
		/// </summary>
		public static string meta_dungeon_event_id { get { return useShortKeys ? "d" : _meta_dungeon_event_id; } }
		public static string meta_puzzle_bot_id { get { return useShortKeys ? _meta_short_puzzle_bot_id : _meta_puzzle_bot_id; } }
		public static string meta_enemy_party_id { get { return useShortKeys ? "e" : _meta_enemy_party_id; } }
		public static string meta_wave_order { get { return useShortKeys ? "w" : _meta_wave_order; } }
		public static string meta_bg_prefab_id { get { return useShortKeys ? _meta_short_bg_prefab_id : _meta_bg_prefab_id; } }

		protected const string _meta_short_battle_bot_id = "bb";
		protected const string _meta_short_version = "v";
		protected const string _meta_short_bg_img = "bi";
		protected const string _meta_short_dungeon_event_id = "d";
		protected const string _meta_short_puzzle_bot_id = "pb";
		protected const string _meta_short_enemy_party_id = "e";
		protected const string _meta_short_wave_order = "w";
		/// <summary>
		/// bg_prefab_id uses "bg" while bg_img uses "bi"; the two are easy to swap when editing.
		/// </summary>
		protected const string _meta_short_bg_prefab_id = "bg";

		private const string collectionName = "dungeon_wave";
		/// <summary>
		/// Nine entries each; index 3 pairs "bg_img" with "bi" and index 8 pairs "bg_prefab_id"
		/// with "bg".
		/// </summary>
		private readonly string[] fullField = new string[] {"id","battle_bot_id","version","bg_img","dungeon_event_id","puzzle_bot_id","enemy_party_id","wave_order","bg_prefab_id"};
		private readonly string[] shortField = new string[] {"id" ,"bb" ,"v" ,"bi" ,"d" ,"pb" ,"e" ,"w" ,"bg"};

		public MetaDungeonWaveModel()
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

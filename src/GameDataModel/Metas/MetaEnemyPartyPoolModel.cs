/*
 * Names the fields of the enemy_party_pool collection, whose entries group enemy parties by pool
 * id and add bot ids, a drop pattern and background settings. Static meta_ accessors choose the
 * short or full key according to the inherited useShortKeys flag. The overrides return the
 * collection name and two arrays aligned by index.
 */
namespace GameDataModel.Metas
{
    public class MetaEnemyPartyPoolModel : MetaBaseDefinition
    {
		protected const string _meta_battle_bot_id = "battle_bot_id";
		protected const string _meta_version = "version";
		protected const string _meta_pool_id = "pool_id";
		protected const string _meta_bg_img = "bg_img";
		protected const string _meta_drop_pattern = "drop_pattern";
		protected const string _meta_puzzle_bot_id = "puzzle_bot_id";
		protected const string _meta_enemy_party_id = "enemy_party_id";
		protected const string _meta_bg_prefab_id = "bg_prefab_id";
		protected const string _meta_bot_id = "bot_id";

		public static string meta_battle_bot_id { get { return useShortKeys ? _meta_short_battle_bot_id : _meta_battle_bot_id; } }
		public static string meta_version { get { return useShortKeys ? "v" : _meta_version; } }
		public static string meta_pool_id { get { return useShortKeys ? "p" : _meta_pool_id; } }
		public static string meta_bg_img { get { return useShortKeys ? _meta_short_bg_img : _meta_bg_img; } }
		public static string meta_drop_pattern { get { return useShortKeys ? _meta_short_drop_pattern : _meta_drop_pattern; } }
		public static string meta_puzzle_bot_id { get { return useShortKeys ? _meta_short_puzzle_bot_id : _meta_puzzle_bot_id; } }
		public static string meta_enemy_party_id { get { return useShortKeys ? "e" : _meta_enemy_party_id; } }
		public static string meta_bg_prefab_id { get { return useShortKeys ? _meta_short_bg_prefab_id : _meta_bg_prefab_id; } }
		/// <summary>
		/// Three bot keys coexist: bot_id ("b"), battle_bot_id ("bb") and puzzle_bot_id ("pb").
		/// Each is a separate field, so picking the wrong accessor reads a different value.
		/// </summary>
		public static string meta_bot_id { get { return useShortKeys ? "b" : _meta_bot_id; } }

		protected const string _meta_short_battle_bot_id = "bb";
		protected const string _meta_short_version = "v";
		protected const string _meta_short_pool_id = "p";
		protected const string _meta_short_bg_img = "bi";
		protected const string _meta_short_drop_pattern = "dp";
		protected const string _meta_short_puzzle_bot_id = "pb";
		protected const string _meta_short_enemy_party_id = "e";
		protected const string _meta_short_bg_prefab_id = "bg";
		protected const string _meta_short_bot_id = "b";

		private const string collectionName = "enemy_party_pool";
		/// <summary>
		/// Ten entries each, with short keys unique within this collection; index 9 pairs "bot_id"
		/// with "b". Here "p" is pool_id, while class_advantage uses "p" for penalty.
		/// </summary>
		private readonly string[] fullField = new string[] {"id","battle_bot_id","version","pool_id","bg_img","drop_pattern","puzzle_bot_id","enemy_party_id","bg_prefab_id","bot_id"};
		private readonly string[] shortField = new string[] {"id" ,"bb" ,"v" ,"p" ,"bi" ,"dp" ,"pb" ,"e" ,"bg" ,"b"};

		public MetaEnemyPartyPoolModel()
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

/*
 * Lists the keys of the dungeon collection: id, version, an image and the id of the next dungeon.
 * Each static meta_ getter returns a one-letter key when the inherited useShortKeys flag is on and
 * the full name otherwise. The overrides expose the collection name and the matching key arrays.
 */
namespace GameDataModel.Metas
{
    public class MetaDungeonModel : MetaBaseDefinition
    {
		protected const string _meta_version = "version";
		protected const string _meta_img = "img";
		protected const string _meta_next_dungeon_id = "next_dungeon_id";

		public static string meta_version { get { return useShortKeys ? "v" : _meta_version; } }
		public static string meta_img { get { return useShortKeys ? "i" : _meta_img; } }
		public static string meta_next_dungeon_id { get { return useShortKeys ? "n" : _meta_next_dungeon_id; } }

		protected const string _meta_short_version = "v";
		protected const string _meta_short_img = "i";
		protected const string _meta_short_next_dungeon_id = "n";

		private const string collectionName = "dungeon";
		/// <summary>
		/// Index 3 pairs "next_dungeon_id" with "n".
		/// </summary>
		private readonly string[] fullField = new string[] {"id","version","img","next_dungeon_id"};
		private readonly string[] shortField = new string[] {"id" ,"v" ,"i" ,"n"};

		public MetaDungeonModel()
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

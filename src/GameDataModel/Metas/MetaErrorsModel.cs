/*
 * Provides the key names of the errors collection, whose records hold a type, a message key and a
 * title key alongside a version. Static meta_ getters return "v", "t", "mk" or "tk" when the
 * inherited useShortKeys flag is set, and the full names otherwise. The overrides expose the
 * collection name and both key arrays.
 */
namespace GameDataModel.Metas
{
    public class MetaErrorsModel : MetaBaseDefinition
    {
		protected const string _meta_version = "version";
		protected const string _meta_type = "type";
		protected const string _meta_message_key = "message_key";
		protected const string _meta_title_key = "title_key";

		public static string meta_version { get { return useShortKeys ? "v" : _meta_version; } }
		public static string meta_type { get { return useShortKeys ? "t" : _meta_type; } }
		public static string meta_message_key { get { return useShortKeys ? _meta_short_message_key : _meta_message_key; } }
		public static string meta_title_key { get { return useShortKeys ? _meta_short_title_key : _meta_title_key; } }

		protected const string _meta_short_version = "v";
		protected const string _meta_short_type = "t";
		protected const string _meta_short_message_key = "mk";
		protected const string _meta_short_title_key = "tk";

		private const string collectionName = "errors";
		/// <summary>
		/// Index 3 pairs "message_key" with "mk" and index 4 pairs "title_key" with "tk".
		/// </summary>
		private readonly string[] fullField = new string[] {"id","version","type","message_key","title_key"};
		private readonly string[] shortField = new string[] {"id" ,"v" ,"t" ,"mk" ,"tk"};

		public MetaErrorsModel()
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

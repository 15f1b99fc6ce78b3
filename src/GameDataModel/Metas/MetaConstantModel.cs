/*
 * Holds the key names of the constant collection, where each record has a version, a type and a
 * value besides its id. Static meta_ getters give the short or long key according to the inherited
 * useShortKeys flag, and the overrides expose the collection name and both key lists.
 */
namespace GameDataModel.Metas
{
    public class MetaConstantModel : MetaBaseDefinition
    {
		protected const string _meta_version = "version";
		protected const string _meta_type = "type";
		protected const string _meta_value = "value";

		public static string meta_version { get { return useShortKeys ? "v" : _meta_version; } }
		public static string meta_type { get { return useShortKeys ? "t" : _meta_type; } }
		public static string meta_value { get { return useShortKeys ? _meta_short_value : _meta_value; } }

		protected const string _meta_short_version = "v";
		protected const string _meta_short_type = "t";
		protected const string _meta_short_value = "vl";

		private const string collectionName = "constant";
		/// <summary>
		/// Index 3 pairs "value" with "vl", which is what meta_value returns when short keys are
		/// on.
		/// </summary>
		private readonly string[] fullField = new string[] {"id","version","type","value"};
		private readonly string[] shortField = new string[] {"id" ,"v" ,"t" ,"vl"};

		public MetaConstantModel()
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

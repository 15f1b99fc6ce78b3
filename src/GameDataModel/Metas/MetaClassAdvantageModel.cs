/*
 * Describes the class_advantage collection's field names in long and short forms. Each static
 * meta_ property returns the short key when the inherited useShortKeys flag is set and the long
 * name otherwise. The instance overrides give a base type the collection name and two parallel key
 * arrays.
 */
namespace GameDataModel.Metas
{
    public class MetaClassAdvantageModel : MetaBaseDefinition
    {
		protected const string _meta_bonus = "bonus";
		protected const string _meta_advantage_class = "advantage_class";
		protected const string _meta_penalty = "penalty";
		protected const string _meta_version = "version";
		protected const string _meta_disadvantage_class = "disadvantage_class";

		/// <summary>
		/// The flag is read on every get, so changing it changes the key that later calls return.
		/// Here "b" and "p" are literals equal to the _meta_short_ constants below.
		/// </summary>
		public static string meta_bonus { get { return useShortKeys ? "b" : _meta_bonus; } }
		public static string meta_advantage_class { get { return useShortKeys ? _meta_short_advantage_class : _meta_advantage_class; } }
		public static string meta_penalty { get { return useShortKeys ? "p" : _meta_penalty; } }
		public static string meta_version { get { return useShortKeys ? "v" : _meta_version; } }
		public static string meta_disadvantage_class { get { return useShortKeys ? _meta_short_disadvantage_class : _meta_disadvantage_class; } }

		protected const string _meta_short_bonus = "b";
		protected const string _meta_short_advantage_class = "ac";
		protected const string _meta_short_penalty = "p";
		protected const string _meta_short_version = "v";
		protected const string _meta_short_disadvantage_class = "dc";

		private const string collectionName = "class_advantage";
		/// <summary>
		/// fullField and shortField are parallel: position i in one names the same field as
		/// position i in the other, e.g. "advantage_class" at index 2 pairs with "ac". "id" is the
		/// same in both forms.
		/// </summary>
		private readonly string[] fullField = new string[] {"id","bonus","advantage_class","penalty","version","disadvantage_class"};
		private readonly string[] shortField = new string[] {"id" ,"b" ,"ac" ,"p" ,"v" ,"dc"};

		public MetaClassAdvantageModel()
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

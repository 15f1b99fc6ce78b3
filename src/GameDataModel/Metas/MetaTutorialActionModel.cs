/*
 * Column schema for the tutorial_action collection with step id, total, type and version columns;
 * each property returns the long or short key under the shared mode flag, and the paired arrays
 * give Fields the same five columns, id first.
 */
namespace GameDataModel.Metas
{
    public class MetaTutorialActionModel : MetaBaseDefinition
    {
        protected const string _meta_step_id = "step_id";
        protected const string _meta_total = "total";
        protected const string _meta_type = "type";
        protected const string _meta_version = "version";

        protected const string _meta_short_step_id = "s";
        protected const string _meta_short_total = "t";
        /// <summary>
        /// Type is "ty" and total is "t"; short keys must stay distinct within one collection or
        /// two columns would read the same value.
        /// </summary>
        protected const string _meta_short_type = "ty";
        protected const string _meta_short_version = "v";

		private const string collectionName = "tutorial_action";

        public static string meta_step_id
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_step_id;
                return _meta_step_id;
            }
        }

        public static string meta_total
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_total;
                return _meta_total;
            }
        }

        public static string meta_type
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_type;
                return _meta_type;
            }
        }

        public static string meta_version
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_version;
                return _meta_version;
            }
        }

        /// <summary>
        /// Both arrays list id, step_id, total, type, version in that order; index 3 is "type" in
        /// one and "ty" in the other.
        /// </summary>
        private readonly string[] fullField = new string[]{"id","step_id","total","type","version"};
        private readonly string[] shortField = new string[]{"id","s","t","ty","v"};
        public MetaTutorialActionModel() : base()
        {
        }

		public override string CollectionName
        {
            // Same name in either key mode.
            get { return collectionName; }
        }

        public override string[] FullFields
        {
            get { return fullField; }
        }

        public override string[] ShortFields
        {
            get { return shortField; }
        }

    }
}

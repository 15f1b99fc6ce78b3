/*
 * Column schema for the tutorial_text collection, holding portrait id, version and title; each
 * property yields the long or short key as the shared mode flag dictates, and the index-aligned
 * arrays give Fields four columns, id first.
 */
namespace GameDataModel.Metas
{
    public class MetaTutorialTextModel : MetaBaseDefinition
    {
        protected const string _meta_portrait_id = "portrait_id";
        protected const string _meta_version = "version";
        protected const string _meta_title = "title";

        /// <summary>
        /// Portrait id and title shorten to "p" and "t"; both letters carry other meanings in other
        /// collections, such as payment and type in the store schema.
        /// </summary>
        protected const string _meta_short_portrait_id = "p";
        protected const string _meta_short_version = "v";
        protected const string _meta_short_title = "t";

		private const string collectionName = "tutorial_text";

        public static string meta_portrait_id
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_portrait_id;
                return _meta_portrait_id;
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

        public static string meta_title
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_title;
                return _meta_title;
            }
        }

        /// <summary>
        /// Index 3 is title in the full list and "t" in the short one.
        /// </summary>
        private readonly string[] fullField = new string[]{"id","portrait_id","version","title"};
        private readonly string[] shortField = new string[]{"id","p","v","t"};
        public MetaTutorialTextModel() : base()
        {
        }

		public override string CollectionName
        {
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

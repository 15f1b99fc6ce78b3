/*
 * Column schema for the special_pieces_pattern collection: each static property gives a column's
 * long or short name by the flag shared through MetaBaseDefinition, and the two arrays give the
 * same columns, starting with id, for Fields to select. Reading keys through these properties lets
 * the same code handle records stored either way.
 */
namespace GameDataModel.Metas
{
    public class MetaSpecialPiecesPatternModel : MetaBaseDefinition
    {
        protected const string _meta_off_color_generation = "off_color_generation";
        protected const string _meta_reward_bundle_id = "reward_bundle_id";
        protected const string _meta_on_color_generation = "on_color_generation";
        protected const string _meta_version = "version";

        protected const string _meta_short_off_color_generation = "off";
        protected const string _meta_short_reward_bundle_id = "rb";
        protected const string _meta_short_on_color_generation = "on";
        /// <summary>
        /// Short keys must stay distinct within this collection; "rb" here also names
        /// reward_bundle_id in the user level schema.
        /// </summary>
        protected const string _meta_short_version = "v";

		private const string collectionName = "special_pieces_pattern";

        public static string meta_off_color_generation
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_off_color_generation;
                return _meta_off_color_generation;
            }
        }

        public static string meta_reward_bundle_id
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_reward_bundle_id;
                return _meta_reward_bundle_id;
            }
        }

        public static string meta_on_color_generation
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_on_color_generation;
                return _meta_on_color_generation;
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
        /// The two arrays pair up by index (off_color_generation with "off", version with "v"), so
        /// a column added to one must go into the other at the same position and match the
        /// constants above.
        /// </summary>
        private readonly string[] fullField = new string[]{"id","off_color_generation","reward_bundle_id","on_color_generation","version"};
        private readonly string[] shortField = new string[]{"id","off","rb","on","v"};
        public MetaSpecialPiecesPatternModel() : base()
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

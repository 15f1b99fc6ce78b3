/*
 * Gives the field keys of "gacha_pool" records in long and short spellings. Each record ties a
 * character to a pool with a weight, a probability and a show field. The collection name and both
 * field lists reach the base type through the overrides. The static properties return one key
 * each, spelled according to the static useShortKeys flag when read.
 */
namespace GameDataModel.Metas
{
    public class MetaGachaPoolModel : MetaBaseDefinition
    {
        protected const string _meta_character_id = "character_id";
        protected const string _meta_weight = "weight";
        protected const string _meta_probability = "probability";
        protected const string _meta_show = "show";
        protected const string _meta_pool_id = "pool_id";
        protected const string _meta_version = "version";

        /// <summary>
        /// character_id takes "c" and pool_id takes "p", so probability uses "pr" to stay distinct.
        /// weight and show are "w" and "s".
        /// </summary>
        protected const string _meta_short_character_id = "c";
        protected const string _meta_short_weight = "w";
        protected const string _meta_short_probability = "pr";
        protected const string _meta_short_show = "s";
        protected const string _meta_short_pool_id = "p";
        protected const string _meta_short_version = "v";

        private const string collectionName = "gacha_pool";

        private readonly string[] fullField = new string[] {
            "id",
            "character_id",
            "weight",
            "probability",
            "show",
            "pool_id",
            "version"
        };

        /// <summary>
        /// Seven entries, matching fullField index for index. For example, index 3 is "probability"
        /// there and "pr" here.
        /// </summary>
        private readonly string[] shortField = new string[] {
            "id",
            "c",
            "w",
            "pr",
            "s",
            "p",
            "v"
        };

        public MetaGachaPoolModel()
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

        /// <summary>
        /// With useShortKeys set this yields "c", otherwise "character_id". The remaining
        /// properties below switch the same way.
        /// </summary>
        public static string meta_character_id
        {
            get { return useShortKeys ? _meta_short_character_id : _meta_character_id; }
        }

        public static string meta_weight
        {
            get { return useShortKeys ? _meta_short_weight : _meta_weight; }
        }

        public static string meta_probability
        {
            get { return useShortKeys ? _meta_short_probability : _meta_probability; }
        }

        public static string meta_show
        {
            get { return useShortKeys ? _meta_short_show : _meta_show; }
        }

        public static string meta_pool_id
        {
            get { return useShortKeys ? _meta_short_pool_id : _meta_pool_id; }
        }

        /// <summary>
        /// Yields "v" or "version". The same pair is used by every collection in this namespace.
        /// </summary>
        public static string meta_version
        {
            get { return useShortKeys ? _meta_short_version : _meta_version; }
        }
    }
}

/*
 * Gives the keys of "limited_gacha" records in long and short spellings: a base gacha id, a
 * version and a maximum amount. The overrides give the base type the collection name and field
 * lists. Each static property returns one key according to the static useShortKeys flag.
 */
namespace GameDataModel.Metas
{
    public class MetaLimitedGachaModel : MetaBaseDefinition
    {
        protected const string _meta_base_gacha_id = "base_gacha_id";
        protected const string _meta_version = "version";
        protected const string _meta_max_amount = "max_amount";

        /// <summary>
        /// base_gacha_id becomes "bid" and max_amount becomes "ma".
        /// </summary>
        protected const string _meta_short_base_gacha_id = "bid";
        protected const string _meta_short_version = "v";
        protected const string _meta_short_max_amount = "ma";

        private const string collectionName = "limited_gacha";

        private readonly string[] fullField = new string[] {
            "id",
            "base_gacha_id",
            "version",
            "max_amount"
        };

        /// <summary>
        /// Four entries, in the same order as fullField.
        /// </summary>
        private readonly string[] shortField = new string[] {
            "id",
            "bid",
            "v",
            "ma"
        };

        public MetaLimitedGachaModel()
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

        public static string meta_base_gacha_id
        {
            get { return useShortKeys ? _meta_short_base_gacha_id : _meta_base_gacha_id; }
        }

        public static string meta_version
        {
            get { return useShortKeys ? _meta_short_version : _meta_version; }
        }

        /// <summary>
        /// With useShortKeys set this yields "ma", otherwise "max_amount".
        /// </summary>
        public static string meta_max_amount
        {
            get { return useShortKeys ? _meta_short_max_amount : _meta_max_amount; }
        }
    }
}

/*
 * Provides the keys of "item_offer" records in long and short spellings. Each record holds a left
 * and a right cost and amount, a currency type, a version and a reward bundle link. The collection
 * name and both field lists go to the base type through the overrides, and the seven static
 * properties return one key each in the spelling selected by the static useShortKeys flag at read
 * time.
 */
namespace GameDataModel.Metas
{
    public class MetaItemOfferModel : MetaBaseDefinition
    {
        protected const string _meta_left_cost = "left_cost";
        protected const string _meta_left_amount = "left_amount";
        protected const string _meta_right_amount = "right_amount";
        protected const string _meta_right_cost = "right_cost";
        protected const string _meta_currency_type = "currency_type";
        protected const string _meta_version = "version";
        protected const string _meta_reward_bundle_id = "reward_bundle_id";

        /// <summary>
        /// The side letter comes first and the quantity letter second, so left_cost is "lc" and
        /// right_amount is "ra". currency_type is "c" here, while the gacha collection spells the
        /// same field name "ct".
        /// </summary>
        protected const string _meta_short_left_cost = "lc";
        protected const string _meta_short_left_amount = "la";
        protected const string _meta_short_right_amount = "ra";
        protected const string _meta_short_right_cost = "rc";
        protected const string _meta_short_currency_type = "c";
        protected const string _meta_short_version = "v";
        protected const string _meta_short_reward_bundle_id = "rb";

        private const string collectionName = "item_offer";

        /// <summary>
        /// The order is left_cost, left_amount, right_amount, right_cost, so the right-side pair is
        /// reversed. Both arrays keep that exact order.
        /// </summary>
        private readonly string[] fullField = new string[] {
            "id",
            "left_cost",
            "left_amount",
            "right_amount",
            "right_cost",
            "currency_type",
            "version",
            "reward_bundle_id"
        };

        /// <summary>
        /// Matches fullField position by position. For example, index 3 is "right_amount" there and
        /// "ra" here.
        /// </summary>
        private readonly string[] shortField = new string[] {
            "id",
            "lc",
            "la",
            "ra",
            "rc",
            "c",
            "v",
            "rb"
        };

        public MetaItemOfferModel()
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

        public static string meta_left_cost
        {
            get { return useShortKeys ? _meta_short_left_cost : _meta_left_cost; }
        }

        public static string meta_left_amount
        {
            get { return useShortKeys ? _meta_short_left_amount : _meta_left_amount; }
        }

        public static string meta_right_amount
        {
            get { return useShortKeys ? _meta_short_right_amount : _meta_right_amount; }
        }

        public static string meta_right_cost
        {
            get { return useShortKeys ? _meta_short_right_cost : _meta_right_cost; }
        }

        public static string meta_currency_type
        {
            get { return useShortKeys ? _meta_short_currency_type : _meta_currency_type; }
        }

        public static string meta_version
        {
            get { return useShortKeys ? _meta_short_version : _meta_version; }
        }

        /// <summary>
        /// With useShortKeys set this yields "rb", otherwise "reward_bundle_id".
        /// </summary>
        public static string meta_reward_bundle_id
        {
            get { return useShortKeys ? _meta_short_reward_bundle_id : _meta_reward_bundle_id; }
        }
    }
}

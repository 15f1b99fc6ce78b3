/*
 * Supplies the keys of "gacha" collection records, such as costs, currency, pool link and amounts,
 * in long and short spellings. The collection name and the two parallel field lists go to the base
 * type through the three overrides. Callers fetch a single field's key through the static meta_*
 * properties, each of which checks the static useShortKeys flag on every read, so the spelling
 * follows the flag's current value. Instances carry no record data, only the two field-list
 * arrays.
 */
namespace GameDataModel.Metas
{
    public class MetaGachaModel : MetaBaseDefinition
    {
        protected const string _meta_version = "version";
        protected const string _meta_gem_cost = "gem_cost";
        protected const string _meta_key_info = "key_info";
        protected const string _meta_buy_with_item_cost = "buy_with_item_cost";
        protected const string _meta_gacha_pool_id = "gacha_pool_id";
        protected const string _meta_currency_type = "currency_type";
        protected const string _meta_cost = "cost";
        protected const string _meta_character_amount = "character_amount";
        protected const string _meta_type = "type";
        protected const string _meta_buy_with_item_id = "buy_with_item_id";
        protected const string _meta_gold_cost = "gold_cost";

        /// <summary>
        /// gem_cost and gold_cost share the initials "gc", so here they are told apart as "gec" and
        /// "goc". buy_with_item_cost and buy_with_item_id become "bci" and "bii". A changed code
        /// must stay distinct from the others in this list, because they all key fields of the same
        /// record.
        /// </summary>
        protected const string _meta_short_version = "v";
        protected const string _meta_short_gem_cost = "gec";
        protected const string _meta_short_key_info = "ki";
        protected const string _meta_short_buy_with_item_cost = "bci";
        protected const string _meta_short_gacha_pool_id = "gp";
        protected const string _meta_short_currency_type = "ct";
        protected const string _meta_short_cost = "c";
        protected const string _meta_short_character_amount = "ca";
        protected const string _meta_short_type = "t";
        protected const string _meta_short_buy_with_item_id = "bii";
        protected const string _meta_short_gold_cost = "goc";

        private const string collectionName = "gacha";

        /// <summary>
        /// Twelve entries: "id" first, then the long keys in constant order.
        /// </summary>
        private readonly string[] fullField = new string[] {
            "id",
            "version",
            "gem_cost",
            "key_info",
            "buy_with_item_cost",
            "gacha_pool_id",
            "currency_type",
            "cost",
            "character_amount",
            "type",
            "buy_with_item_id",
            "gold_cost"
        };

        /// <summary>
        /// Matches fullField position by position: index 7 pairs "cost" with "c", and index 11
        /// pairs "gold_cost" with "goc". Reordering one array without the other would pair fields
        /// with the wrong codes.
        /// </summary>
        private readonly string[] shortField = new string[] {
            "id",
            "v",
            "gec",
            "ki",
            "bci",
            "gp",
            "ct",
            "c",
            "ca",
            "t",
            "bii",
            "goc"
        };

        public MetaGachaModel()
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
            // Hands out the stored array itself, so changes a caller makes to its elements show up
            // in later reads from this instance.
            get { return shortField; }
        }

        public static string meta_version
        {
            get { return useShortKeys ? _meta_short_version : _meta_version; }
        }

        /// <summary>
        /// Yields "gec" in short mode, whereas the in-game gem store spells its gem_cost field
        /// "gc". A short key therefore cannot be carried from one collection to another.
        /// </summary>
        public static string meta_gem_cost
        {
            get { return useShortKeys ? _meta_short_gem_cost : _meta_gem_cost; }
        }

        public static string meta_key_info
        {
            get { return useShortKeys ? _meta_short_key_info : _meta_key_info; }
        }

        public static string meta_buy_with_item_cost
        {
            get { return useShortKeys ? _meta_short_buy_with_item_cost : _meta_buy_with_item_cost; }
        }

        public static string meta_gacha_pool_id
        {
            get { return useShortKeys ? _meta_short_gacha_pool_id : _meta_gacha_pool_id; }
        }

        public static string meta_currency_type
        {
            get { return useShortKeys ? _meta_short_currency_type : _meta_currency_type; }
        }

        public static string meta_cost
        {
            get { return useShortKeys ? _meta_short_cost : _meta_cost; }
        }

        public static string meta_character_amount
        {
            get { return useShortKeys ? _meta_short_character_amount : _meta_character_amount; }
        }

        public static string meta_type
        {
            get { return useShortKeys ? _meta_short_type : _meta_type; }
        }

        public static string meta_buy_with_item_id
        {
            get { return useShortKeys ? _meta_short_buy_with_item_id : _meta_buy_with_item_id; }
        }

        /// <summary>
        /// With useShortKeys set this yields "goc", otherwise "gold_cost".
        /// </summary>
        public static string meta_gold_cost
        {
            get { return useShortKeys ? _meta_short_gold_cost : _meta_gold_cost; }
        }
    }
}

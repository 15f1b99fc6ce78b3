/*
 * Supplies the field keys of "in_game_gem_store" records in long and short spellings. The fields
 * cover store type, image, gem cost, text keys, the object sold with its type and amount, display
 * order, version and style. The overrides give the base type the collection name and the two field
 * lists. The twelve static properties each return one key, spelled by the static useShortKeys flag
 * as it stands when read.
 */
namespace GameDataModel.Metas
{
    public class MetaInGameGemStoreModel : MetaBaseDefinition
    {
        protected const string _meta_store_type = "store_type";
        protected const string _meta_img = "img";
        protected const string _meta_gem_cost = "gem_cost";
        protected const string _meta_key_name = "key_name";
        protected const string _meta_key_deal = "key_deal";
        protected const string _meta_object_type = "object_type";
        protected const string _meta_display_order = "display_order";
        protected const string _meta_object_id = "object_id";
        protected const string _meta_key_badge = "key_badge";
        protected const string _meta_object_amount = "object_amount";
        protected const string _meta_version = "version";
        protected const string _meta_style_id = "style_id";

        /// <summary>
        /// Text keys use "kn", "kde" and "kb". display_order and style_id shrink to single letters,
        /// "d" and "s". gem_cost is "gc" here but "gec" in the gacha collection.
        /// </summary>
        protected const string _meta_short_store_type = "st";
        protected const string _meta_short_img = "i";
        protected const string _meta_short_gem_cost = "gc";
        protected const string _meta_short_key_name = "kn";
        protected const string _meta_short_key_deal = "kde";
        protected const string _meta_short_object_type = "ot";
        protected const string _meta_short_display_order = "d";
        protected const string _meta_short_object_id = "oi";
        protected const string _meta_short_key_badge = "kb";
        protected const string _meta_short_object_amount = "oa";
        protected const string _meta_short_version = "v";
        protected const string _meta_short_style_id = "s";

        private const string collectionName = "in_game_gem_store";

        /// <summary>
        /// Thirteen entries. version sits at index 11 here, not near the front as in most other
        /// collections, so its position has to be checked per class.
        /// </summary>
        private readonly string[] fullField = new string[] {
            "id",
            "store_type",
            "img",
            "gem_cost",
            "key_name",
            "key_deal",
            "object_type",
            "display_order",
            "object_id",
            "key_badge",
            "object_amount",
            "version",
            "style_id"
        };

        /// <summary>
        /// Parallel to fullField: index 7 is "display_order" there and "d" here, and index 12 is
        /// "style_id" and "s".
        /// </summary>
        private readonly string[] shortField = new string[] {
            "id",
            "st",
            "i",
            "gc",
            "kn",
            "kde",
            "ot",
            "d",
            "oi",
            "kb",
            "oa",
            "v",
            "s"
        };

        public MetaInGameGemStoreModel()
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
            // Returns the stored array itself, so edits to its elements persist on this instance.
            get { return shortField; }
        }

        public static string meta_store_type
        {
            get { return useShortKeys ? _meta_short_store_type : _meta_store_type; }
        }

        public static string meta_img
        {
            get { return useShortKeys ? _meta_short_img : _meta_img; }
        }

        /// <summary>
        /// With useShortKeys set this yields "gc", otherwise "gem_cost".
        /// </summary>
        public static string meta_gem_cost
        {
            get { return useShortKeys ? _meta_short_gem_cost : _meta_gem_cost; }
        }

        public static string meta_key_name
        {
            get { return useShortKeys ? _meta_short_key_name : _meta_key_name; }
        }

        public static string meta_key_deal
        {
            get { return useShortKeys ? _meta_short_key_deal : _meta_key_deal; }
        }

        public static string meta_object_type
        {
            get { return useShortKeys ? _meta_short_object_type : _meta_object_type; }
        }

        public static string meta_display_order
        {
            get { return useShortKeys ? _meta_short_display_order : _meta_display_order; }
        }

        public static string meta_object_id
        {
            get { return useShortKeys ? _meta_short_object_id : _meta_object_id; }
        }

        public static string meta_key_badge
        {
            get { return useShortKeys ? _meta_short_key_badge : _meta_key_badge; }
        }

        public static string meta_object_amount
        {
            get { return useShortKeys ? _meta_short_object_amount : _meta_object_amount; }
        }

        public static string meta_version
        {
            get { return useShortKeys ? _meta_short_version : _meta_version; }
        }

        /// <summary>
        /// The last selector property, choosing between "s" and "style_id".
        /// </summary>
        public static string meta_style_id
        {
            get { return useShortKeys ? _meta_short_style_id : _meta_style_id; }
        }
    }
}

/*
 * Provides the field keys of "gacha_offer" records, covering text keys, a start and end time,
 * ordering, a background image, type and size, in long and short spellings. Three overrides give
 * the base type the collection name and the two field lists. Ten static properties each return one
 * field's key in the spelling chosen by the static useShortKeys flag at the time they are read.
 */
namespace GameDataModel.Metas
{
    public class MetaGachaOfferModel : MetaBaseDefinition
    {
        protected const string _meta_key_description = "key_description";
        protected const string _meta_start_date_time = "start_date_time";
        protected const string _meta_version = "version";
        protected const string _meta_offer_id = "offer_id";
        protected const string _meta_key_title = "key_title";
        protected const string _meta_sort_order = "sort_order";
        protected const string _meta_background_img = "background_img";
        protected const string _meta_end_date_time = "end_date_time";
        protected const string _meta_type = "type";
        protected const string _meta_size = "size";

        /// <summary>
        /// Most codes are initials, as with "sdt" for start_date_time and "edt" for end_date_time.
        /// offer_id is "o" and size is "os", so the codes cannot be derived from the long names and
        /// have to be looked up here.
        /// </summary>
        protected const string _meta_short_key_description = "kd";
        protected const string _meta_short_start_date_time = "sdt";
        protected const string _meta_short_version = "v";
        protected const string _meta_short_offer_id = "o";
        protected const string _meta_short_key_title = "kt";
        protected const string _meta_short_sort_order = "so";
        protected const string _meta_short_background_img = "bi";
        protected const string _meta_short_end_date_time = "edt";
        protected const string _meta_short_type = "t";
        protected const string _meta_short_size = "os";

        private const string collectionName = "gacha_offer";

        /// <summary>
        /// Eleven entries, starting with "id" and then following the constant order. version sits
        /// at index 3 in this collection.
        /// </summary>
        private readonly string[] fullField = new string[] {
            "id",
            "key_description",
            "start_date_time",
            "version",
            "offer_id",
            "key_title",
            "sort_order",
            "background_img",
            "end_date_time",
            "type",
            "size"
        };

        /// <summary>
        /// Kept in step with fullField: index 10 is "size" there and "os" here, and every other
        /// index pairs the same way.
        /// </summary>
        private readonly string[] shortField = new string[] {
            "id",
            "kd",
            "sdt",
            "v",
            "o",
            "kt",
            "so",
            "bi",
            "edt",
            "t",
            "os"
        };

        public MetaGachaOfferModel()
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

        /// <summary>
        /// Returns the array instance itself rather than a copy.
        /// </summary>
        public override string[] ShortFields
        {
            get { return shortField; }
        }

        public static string meta_key_description
        {
            get { return useShortKeys ? _meta_short_key_description : _meta_key_description; }
        }

        public static string meta_start_date_time
        {
            get { return useShortKeys ? _meta_short_start_date_time : _meta_start_date_time; }
        }

        public static string meta_version
        {
            get { return useShortKeys ? _meta_short_version : _meta_version; }
        }

        public static string meta_offer_id
        {
            get { return useShortKeys ? _meta_short_offer_id : _meta_offer_id; }
        }

        public static string meta_key_title
        {
            get { return useShortKeys ? _meta_short_key_title : _meta_key_title; }
        }

        public static string meta_sort_order
        {
            get { return useShortKeys ? _meta_short_sort_order : _meta_sort_order; }
        }

        public static string meta_background_img
        {
            get { return useShortKeys ? _meta_short_background_img : _meta_background_img; }
        }

        public static string meta_end_date_time
        {
            get { return useShortKeys ? _meta_short_end_date_time : _meta_end_date_time; }
        }

        public static string meta_type
        {
            get { return useShortKeys ? _meta_short_type : _meta_type; }
        }

        /// <summary>
        /// With useShortKeys set this yields "os", otherwise "size". It is the last of the ten
        /// selector properties.
        /// </summary>
        public static string meta_size
        {
            get { return useShortKeys ? _meta_short_size : _meta_size; }
        }
    }
}

/*
 * Lists the fields of "item" records for a base type named MetaBaseLocalizationModel, unlike the
 * classes that extend MetaBaseDefinition. It overrides the collection name and both field lists,
 * and adds static keys for four fields that switch spelling on the static useShortKeys flag.
 */
namespace GameDataModel.Metas
{
    public class MetaItemModel : MetaBaseLocalizationModel
    {
        protected const string _meta_is_enabled = "is_enabled";
        protected const string _meta_version = "version";
        protected const string _meta_type = "type";
        protected const string _meta_sub_type = "sub_type";

        protected const string _meta_short_is_enabled = "e";
        protected const string _meta_short_version = "v";
        protected const string _meta_short_type = "t";
        protected const string _meta_short_sub_type = "st";

        private const string collectionName = "item";

        /// <summary>
        /// Besides "id", this list holds "key_name" and "key_description", which have no constant
        /// or property in this class. Together with the four declared fields, that makes seven
        /// entries.
        /// </summary>
        private readonly string[] fullField = new string[] {
            "id",
            "key_name",
            "key_description",
            "is_enabled",
            "version",
            "type",
            "sub_type"
        };

        /// <summary>
        /// Same order as fullField, with "kn" and "kd" paired with the two text keys at indexes 1
        /// and 2.
        /// </summary>
        private readonly string[] shortField = new string[] {
            "id",
            "kn",
            "kd",
            "e",
            "v",
            "t",
            "st"
        };

        public MetaItemModel()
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
        /// With useShortKeys set this yields "e", otherwise "is_enabled".
        /// </summary>
        public static string meta_is_enabled
        {
            get { return useShortKeys ? _meta_short_is_enabled : _meta_is_enabled; }
        }

        public static string meta_version
        {
            get { return useShortKeys ? _meta_short_version : _meta_version; }
        }

        public static string meta_type
        {
            get { return useShortKeys ? _meta_short_type : _meta_type; }
        }

        public static string meta_sub_type
        {
            get { return useShortKeys ? _meta_short_sub_type : _meta_sub_type; }
        }
    }
}

/*
 * Describes "hint" collection records, which list only "id" and "version" as fields. The version
 * key is returned long or short according to the static useShortKeys flag.
 */
namespace GameDataModel.Metas
{
    public class MetaHintModel : MetaBaseDefinition
    {
        protected const string _meta_version = "version";

        protected const string _meta_short_version = "v";

        private const string collectionName = "hint";

        private readonly string[] fullField = new string[] {
            "id",
            "version"
        };

        /// <summary>
        /// "id" is the same in both lists, so "version"/"v" is the only pair that differs.
        /// </summary>
        private readonly string[] shortField = new string[] {
            "id",
            "v"
        };

        public MetaHintModel()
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

        public static string meta_version
        {
            get { return useShortKeys ? _meta_short_version : _meta_version; }
        }
    }
}

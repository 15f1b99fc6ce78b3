/*
 * Names the fields of "localization" records, one version field and one per language code (en, jp,
 * es), for the base type through the usual three overrides. The static properties return each key
 * in the spelling chosen by the static useShortKeys flag.
 */
namespace GameDataModel.Metas
{
    public class MetaLocalizationModel : MetaBaseDefinition
    {
        protected const string _meta_version = "version";
        protected const string _meta_en = "en";
        protected const string _meta_jp = "jp";
        protected const string _meta_es = "es";

        /// <summary>
        /// Only version shortens, to "v". The language codes are the same in both spellings, so the
        /// two field lists differ at index 1 alone.
        /// </summary>
        protected const string _meta_short_version = "v";
        protected const string _meta_short_en = "en";
        protected const string _meta_short_jp = "jp";
        protected const string _meta_short_es = "es";

        private const string collectionName = "localization";

        private readonly string[] fullField = new string[] {
            "id",
            "version",
            "en",
            "jp",
            "es"
        };

        private readonly string[] shortField = new string[] {
            "id",
            "v",
            "en",
            "jp",
            "es"
        };

        public MetaLocalizationModel()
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

        /// <summary>
        /// Both branches return "en", so this key is the same whatever the flag says, and meta_jp
        /// and meta_es behave likewise.
        /// </summary>
        public static string meta_en
        {
            get { return useShortKeys ? _meta_short_en : _meta_en; }
        }

        public static string meta_jp
        {
            get { return useShortKeys ? _meta_short_jp : _meta_jp; }
        }

        public static string meta_es
        {
            get { return useShortKeys ? _meta_short_es : _meta_es; }
        }
    }
}

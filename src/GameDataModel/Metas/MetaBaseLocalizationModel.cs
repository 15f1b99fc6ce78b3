/*
 * Adds the localization key-name and key-description columns to the shared schema base, each
 * property yielding "key_name"/"key_description" or "kn"/"kd" as the shared short-key flag says,
 * and leaves the collection name and field lists to its subclasses.
 */
namespace GameDataModel.Metas
{
    public abstract class MetaBaseLocalizationModel : MetaBaseDefinition
    {
        protected const string _meta_key_name = "key_name";
        protected const string _meta_short_key_name = "kn";
        protected const string _meta_key_description = "key_description";
        protected const string _meta_short_key_description = "kd";
        protected MetaBaseLocalizationModel() : base()
        {
        }

        public static string meta_key_name
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_key_name;
                return _meta_key_name;
            }
        }

        public static string meta_key_description
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_key_description;
                return _meta_key_description;
            }
        }

    }
}

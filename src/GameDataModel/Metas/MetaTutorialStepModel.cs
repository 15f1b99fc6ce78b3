/*
 * Column schema for the tutorial_step collection with version, save, group id and set id columns;
 * static properties yield long or short keys per the shared MetaBaseDefinition flag, and two
 * index-aligned arrays give Fields the five columns, id first.
 */
namespace GameDataModel.Metas
{
    public class MetaTutorialStepModel : MetaBaseDefinition
    {
        protected const string _meta_version = "version";
        protected const string _meta_save = "save";
        protected const string _meta_group_id = "group_id";
        protected const string _meta_set_id = "set_id";

        protected const string _meta_short_version = "v";
        protected const string _meta_short_save = "s";
        protected const string _meta_short_group_id = "g";
        /// <summary>
        /// Set id takes three letters, "sid", while "s" is save; within this collection every short
        /// key is distinct.
        /// </summary>
        protected const string _meta_short_set_id = "sid";

		private const string collectionName = "tutorial_step";

        public static string meta_version
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_version;
                return _meta_version;
            }
        }

        public static string meta_save
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_save;
                return _meta_save;
            }
        }

        public static string meta_group_id
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_group_id;
                return _meta_group_id;
            }
        }

        public static string meta_set_id
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_set_id;
                return _meta_set_id;
            }
        }

        /// <summary>
        /// Both arrays put id first and then follow the constant order, so index 4 is set_id in one
        /// and "sid" in the other.
        /// </summary>
        private readonly string[] fullField = new string[]{"id","version","save","group_id","set_id"};
        private readonly string[] shortField = new string[]{"id","v","s","g","sid"};
        public MetaTutorialStepModel() : base()
        {
        }

		public override string CollectionName
        {
            // The name is the same under either key mode; only column keys change.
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

    }
}

/*
 * Column schema for the tutorial_step_data collection: text key, display order, version, owning
 * step id, highlight and image URL. As in every MetaBaseDefinition subclass, the static properties
 * return long or short keys by one shared flag, and the instance arrays offer Fields the same
 * seven columns with id first.
 */
namespace GameDataModel.Metas
{
    public class MetaTutorialStepDataModel : MetaBaseDefinition
    {
        /// <summary>
        /// The class derives from MetaBaseDefinition, not MetaBaseLocalizationModel, so key_text is
        /// its own column here and there are no key_name or key_description properties.
        /// </summary>
        protected const string _meta_key_text = "key_text";
        protected const string _meta_data_order = "data_order";
        protected const string _meta_version = "version";
        protected const string _meta_step_id = "step_id";
        protected const string _meta_highlight = "highlight";
        protected const string _meta_img_url = "img_url";

        protected const string _meta_short_key_text = "kt";
        protected const string _meta_short_data_order = "do";
        protected const string _meta_short_version = "v";
        /// <summary>
        /// The step_id column shortens to "si" here but to "s" in the tutorial action schema, so
        /// the same long name maps to different short keys in different collections.
        /// </summary>
        protected const string _meta_short_step_id = "si";
        protected const string _meta_short_highlight = "hl";
        protected const string _meta_short_img_url = "iu";

		private const string collectionName = "tutorial_step_data";

        public static string meta_key_text
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_key_text;
                return _meta_key_text;
            }
        }

        public static string meta_data_order
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_data_order;
                return _meta_data_order;
            }
        }

        public static string meta_version
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_version;
                return _meta_version;
            }
        }

        public static string meta_step_id
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_step_id;
                return _meta_step_id;
            }
        }

        public static string meta_highlight
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_highlight;
                return _meta_highlight;
            }
        }

        public static string meta_img_url
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_img_url;
                return _meta_img_url;
            }
        }

        /// <summary>
        /// Pairs by index, e.g. index 2 is data_order and "do", index 6 is img_url and "iu"; keep
        /// both arrays the same length.
        /// </summary>
        private readonly string[] fullField = new string[]{"id","key_text","data_order","version","step_id","highlight","img_url"};
        private readonly string[] shortField = new string[]{"id","kt","do","v","si","hl","iu"};
        public MetaTutorialStepDataModel() : base()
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

    }
}

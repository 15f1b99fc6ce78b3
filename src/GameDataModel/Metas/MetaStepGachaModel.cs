/*
 * Column schema for the step_gacha collection, naming its reset, base gacha, buy count, step
 * group, step order and version columns. Each static property returns the long name or its short
 * form according to the short-key flag shared by all schema classes, and the instance arrays list
 * the same columns, led by id, for MetaBaseDefinition.Fields to choose between.
 */
namespace GameDataModel.Metas
{
    public class MetaStepGachaModel : MetaBaseDefinition
    {
        protected const string _meta_reset = "reset";
        protected const string _meta_base_gacha_id = "base_gacha_id";
        protected const string _meta_buy_times_before_next_step = "buy_times_before_next_step";
        protected const string _meta_step_group_id = "step_group_id";
        protected const string _meta_step_order = "step_order";
        protected const string _meta_version = "version";

        /// <summary>
        /// Short forms are not derived from the long names ("bm" for buy_times_before_next_step),
        /// so any lookup must go through these constants or properties rather than being built from
        /// the long name.
        /// </summary>
        protected const string _meta_short_reset = "r";
        protected const string _meta_short_base_gacha_id = "gi";
        protected const string _meta_short_buy_times_before_next_step = "bm";
        protected const string _meta_short_step_group_id = "sg";
        protected const string _meta_short_step_order = "so";
        protected const string _meta_short_version = "v";

		private const string collectionName = "step_gacha";

        public static string meta_reset
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_reset;
                return _meta_reset;
            }
        }

        public static string meta_base_gacha_id
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_base_gacha_id;
                return _meta_base_gacha_id;
            }
        }

        public static string meta_buy_times_before_next_step
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_buy_times_before_next_step;
                return _meta_buy_times_before_next_step;
            }
        }

        public static string meta_step_group_id
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_step_group_id;
                return _meta_step_group_id;
            }
        }

        public static string meta_step_order
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_step_order;
                return _meta_step_order;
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

        /// <summary>
        /// Index i of each array names the same column, e.g. index 3 is buy_times_before_next_step
        /// or "bm"; both arrays must change together.
        /// </summary>
        private readonly string[] fullField = new string[]{"id","reset","base_gacha_id","buy_times_before_next_step","step_group_id","step_order","version"};
        private readonly string[] shortField = new string[]{"id","r","gi","bm","sg","so","v"};
        public MetaStepGachaModel() : base()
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
            // Returns the array itself, so a caller editing the result changes this instance's
            // short list.
            get { return shortField; }
        }

    }
}

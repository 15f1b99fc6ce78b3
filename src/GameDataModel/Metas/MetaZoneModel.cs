/*
 * Column schema for the zone collection with first event point id, enabled switch, version and
 * region id; each property returns the long or short key by the shared mode flag, and the
 * index-aligned arrays give Fields the same five columns, id first.
 */
namespace GameDataModel.Metas
{
    public class MetaZoneModel : MetaBaseDefinition
    {
        protected const string _meta_first_event_point_id = "first_event_point_id";
        protected const string _meta_is_enabled = "is_enabled";
        protected const string _meta_version = "version";
        protected const string _meta_region_id = "region_id";

        /// <summary>
        /// First event point id compresses to the single letter "f"; short forms cannot be worked
        /// out from long ones, so go through these properties.
        /// </summary>
        protected const string _meta_short_first_event_point_id = "f";
        /// <summary>
        /// is_enabled shortens to "e" here and in the store schema, so the two collections agree on
        /// that key.
        /// </summary>
        protected const string _meta_short_is_enabled = "e";
        protected const string _meta_short_version = "v";
        protected const string _meta_short_region_id = "r";

		private const string collectionName = "zone";

        public static string meta_first_event_point_id
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_first_event_point_id;
                return _meta_first_event_point_id;
            }
        }

        public static string meta_is_enabled
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_is_enabled;
                return _meta_is_enabled;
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

        public static string meta_region_id
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_region_id;
                return _meta_region_id;
            }
        }

        /// <summary>
        /// Index 4 pairs region_id with "r"; the arrays must stay the same length and order.
        /// </summary>
        private readonly string[] fullField = new string[]{"id","first_event_point_id","is_enabled","version","region_id"};
        private readonly string[] shortField = new string[]{"id","f","e","v","r"};
        public MetaZoneModel() : base()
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

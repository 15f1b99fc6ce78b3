/*
 * Column schema for the user_level collection: max stamina, version, experience, reward bundle id
 * and max reserve. Static properties give the long or short key according to the flag shared by
 * all MetaBaseDefinition subclasses, and the two arrays give Fields the same six columns with id
 * first.
 */
namespace GameDataModel.Metas
{
    public class MetaUserLevelModel : MetaBaseDefinition
    {
        protected const string _meta_max_stamina = "max_stamina";
        protected const string _meta_version = "version";
        protected const string _meta_exp = "exp";
        protected const string _meta_reward_bundle_id = "reward_bundle_id";
        protected const string _meta_max_reserve = "max_reserve";

        /// <summary>
        /// Max stamina is "s" and max reserve is "r"; the same letters name other columns
        /// elsewhere, such as save in the tutorial step schema and region id in the zone schema.
        /// </summary>
        protected const string _meta_short_max_stamina = "s";
        protected const string _meta_short_version = "v";
        /// <summary>
        /// The exp column uses "exp" as both its long and short key, so its key is the same in
        /// either mode.
        /// </summary>
        protected const string _meta_short_exp = "exp";
        protected const string _meta_short_reward_bundle_id = "rb";
        protected const string _meta_short_max_reserve = "r";

		private const string collectionName = "user_level";

        public static string meta_max_stamina
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_max_stamina;
                return _meta_max_stamina;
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

        public static string meta_exp
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_exp;
                // Returns the literal, which equals _meta_exp.
                return "exp";
            }
        }

        public static string meta_reward_bundle_id
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_reward_bundle_id;
                return _meta_reward_bundle_id;
            }
        }

        public static string meta_max_reserve
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_max_reserve;
                return _meta_max_reserve;
            }
        }

        /// <summary>
        /// Index 3 is "exp" in both arrays; every other index pairs a long name with its short
        /// constant.
        /// </summary>
        private readonly string[] fullField = new string[]{"id","max_stamina","version","exp","reward_bundle_id","max_reserve"};
        private readonly string[] shortField = new string[]{"id","s","v","exp","rb","r"};
        public MetaUserLevelModel() : base()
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

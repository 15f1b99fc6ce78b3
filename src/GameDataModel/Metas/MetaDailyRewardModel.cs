namespace GameDataModel.Metas
{
    /// <summary>
    /// Column keys for the "daily_reward" table: an id, a reward bundle and a version.
    /// </summary>
    public class MetaDailyRewardModel : MetaBaseDefinition
    {
		protected const string _meta_reward_bundle_id = "reward_bundle_id";
		protected const string _meta_version = "version";

		public static string meta_reward_bundle_id { get { return useShortKeys ? "r" : _meta_reward_bundle_id; } }
		public static string meta_version { get { return useShortKeys ? "v" : _meta_version; } }

		protected const string _meta_short_reward_bundle_id = "r";
		protected const string _meta_short_version = "v";

		private const string collectionName = "daily_reward";
		/// <summary>
		/// "reward_bundle_id" and "r" both sit at index 1, so the two arrays must change together.
		/// </summary>
		private readonly string[] fullField = new string[] {"id","reward_bundle_id","version"};
		private readonly string[] shortField = new string[] {"id" ,"r" ,"v"};

		public MetaDailyRewardModel()
		{}

		public override string CollectionName
		{
			get{
				return collectionName;
			}
		}

        public override string[] FullFields
		{
			get{
				return fullField;
			}
		}

        public override string[] ShortFields
		{
			get{
				return shortField;
			}
		}
    }
}

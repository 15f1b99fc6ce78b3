/*
 * Lists the keys of the event_point collection, whose records carry an is_enabled field, a zone
 * id, an image id, a type and a version. It derives from MetaBaseLocalizationModel. Static meta_
 * getters pick the one-letter key when the inherited useShortKeys flag is on, and the overrides
 * return the collection name and the matched key arrays.
 */
namespace GameDataModel.Metas
{
    public class MetaEventPointModel : MetaBaseLocalizationModel
    {
		protected const string _meta_is_enabled = "is_enabled";
		protected const string _meta_zone_id = "zone_id";
		protected const string _meta_img_id = "img_id";
		protected const string _meta_version = "version";
		protected const string _meta_type = "type";

		public static string meta_is_enabled { get { return useShortKeys ? "e" : _meta_is_enabled; } }
		public static string meta_zone_id { get { return useShortKeys ? "z" : _meta_zone_id; } }
		public static string meta_img_id { get { return useShortKeys ? "i" : _meta_img_id; } }
		public static string meta_version { get { return useShortKeys ? "v" : _meta_version; } }
		public static string meta_type { get { return useShortKeys ? "t" : _meta_type; } }

		protected const string _meta_short_is_enabled = "e";
		protected const string _meta_short_zone_id = "z";
		protected const string _meta_short_img_id = "i";
		protected const string _meta_short_version = "v";
		protected const string _meta_short_type = "t";

		private const string collectionName = "event_point";
		/// <summary>
		/// key_name and key_description ("kn", "kd") sit at indexes 1 and 2 with no accessor in
		/// this class, so is_enabled starts at index 3, paired with "e".
		/// </summary>
		private readonly string[] fullField = new string[] {"id","key_name","key_description","is_enabled","zone_id","img_id","version","type"};
		private readonly string[] shortField = new string[] {"id" ,"kn" ,"kd" ,"e" ,"z" ,"i" ,"v" ,"t"};

		public MetaEventPointModel()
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

/*
 * Names the keys of "friends_dungeon_battle" records in a long form and a one-letter form. The
 * overrides give the base type the collection name and both field lists. Each static property
 * returns one field's key in whichever form the static useShortKeys flag selects when it is read.
 */
namespace GameDataModel.Metas
{
    public class MetaFriendsDungeonBattleModel : MetaBaseDefinition
    {
        protected const string _meta_dungeon_id = "dungeon_id";
        protected const string _meta_sequence = "sequence";
        protected const string _meta_version = "version";
        protected const string _meta_enemy_party_id = "enemy_party_id";
        protected const string _meta_tier = "tier";

        protected const string _meta_short_dungeon_id = "d";
        protected const string _meta_short_sequence = "s";
        protected const string _meta_short_version = "v";
        protected const string _meta_short_enemy_party_id = "e";
        protected const string _meta_short_tier = "t";

        private const string collectionName = "friends_dungeon_battle";

        private readonly string[] fullField = new string[] {
            "id",
            "dungeon_id",
            "sequence",
            "version",
            "enemy_party_id",
            "tier"
        };

        /// <summary>
        /// Every short code except "id" is the first letter of its long key, and position i here
        /// matches position i in fullField. For example, index 4 is "enemy_party_id" there and "e"
        /// here.
        /// </summary>
        private readonly string[] shortField = new string[] {
            "id",
            "d",
            "s",
            "v",
            "e",
            "t"
        };

        public MetaFriendsDungeonBattleModel()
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

        /// <summary>
        /// With useShortKeys set this yields "d", otherwise "dungeon_id". The other four properties
        /// switch the same way between their pair of constants.
        /// </summary>
        public static string meta_dungeon_id
        {
            get { return useShortKeys ? _meta_short_dungeon_id : _meta_dungeon_id; }
        }

        public static string meta_sequence
        {
            get { return useShortKeys ? _meta_short_sequence : _meta_sequence; }
        }

        public static string meta_version
        {
            get { return useShortKeys ? _meta_short_version : _meta_version; }
        }

        public static string meta_enemy_party_id
        {
            get { return useShortKeys ? _meta_short_enemy_party_id : _meta_enemy_party_id; }
        }

        public static string meta_tier
        {
            get { return useShortKeys ? _meta_short_tier : _meta_tier; }
        }
    }
}

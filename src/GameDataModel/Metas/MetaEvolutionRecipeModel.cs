/*
 * Supplies the field keys for records of the "evolution_recipe" collection in two spellings, a
 * long key and a short code, for 21 fields besides "id". The CollectionName, FullFields and
 * ShortFields overrides give the base type the collection name and the two field lists. The static
 * meta_* properties let callers ask for one field's key, and each picks its spelling from the
 * static useShortKeys flag at the moment of the call. Records are built or read with these keys
 * rather than hardcoded strings. The only instance state is the two arrays, and no record data is
 * held here.
 */
namespace GameDataModel.Metas
{
    public class MetaEvolutionRecipeModel : MetaBaseDefinition
    {
        /// <summary>
        /// Long keys, declared in the same order that fullField lists them (warrior_b, warrior_c,
        /// warrior_a), which is not sorted by variant. The order matters only for keeping the
        /// arrays easy to check against these constants.
        /// </summary>
        protected const string _meta_version = "version";
        protected const string _meta_warrior_b = "warrior_b";
        protected const string _meta_warrior_c = "warrior_c";
        protected const string _meta_warrior_a = "warrior_a";
        protected const string _meta_target_char_id = "target_char_id";
        protected const string _meta_gold_cost = "gold_cost";
        protected const string _meta_wizard_a = "wizard_a";
        protected const string _meta_wizard_b = "wizard_b";
        protected const string _meta_wizard_c = "wizard_c";
        protected const string _meta_ranger_b = "ranger_b";
        protected const string _meta_ranger_c = "ranger_c";
        protected const string _meta_ranger_a = "ranger_a";
        protected const string _meta_rogue_a = "rogue_a";
        protected const string _meta_rogue_b = "rogue_b";
        protected const string _meta_rogue_c = "rogue_c";
        protected const string _meta_totem_a = "totem_a";
        protected const string _meta_totem_c = "totem_c";
        protected const string _meta_totem_b = "totem_b";
        protected const string _meta_guardian_b = "guardian_b";
        protected const string _meta_guardian_c = "guardian_c";
        protected const string _meta_guardian_a = "guardian_a";

        /// <summary>
        /// Short codes, one for each long key above. For the six groups, two letters of the group
        /// name are followed by the variant letter, so warrior_b becomes "wab", wizard_b "wib" and
        /// guardian_a "gua". "gc" here means gold_cost, while the in-game gem store uses "gc" for
        /// gem_cost, so a code is only unique within one collection.
        /// </summary>
        protected const string _meta_short_version = "v";
        protected const string _meta_short_warrior_b = "wab";
        protected const string _meta_short_warrior_c = "wac";
        protected const string _meta_short_warrior_a = "waa";
        protected const string _meta_short_target_char_id = "tid";
        protected const string _meta_short_gold_cost = "gc";
        protected const string _meta_short_wizard_a = "wia";
        protected const string _meta_short_wizard_b = "wib";
        protected const string _meta_short_wizard_c = "wic";
        protected const string _meta_short_ranger_b = "rab";
        protected const string _meta_short_ranger_c = "rac";
        protected const string _meta_short_ranger_a = "raa";
        protected const string _meta_short_rogue_a = "roa";
        protected const string _meta_short_rogue_b = "rob";
        protected const string _meta_short_rogue_c = "roc";
        protected const string _meta_short_totem_a = "toa";
        protected const string _meta_short_totem_c = "toc";
        protected const string _meta_short_totem_b = "tob";
        protected const string _meta_short_guardian_b = "gub";
        protected const string _meta_short_guardian_c = "guc";
        protected const string _meta_short_guardian_a = "gua";

        /// <summary>
        /// The collection name reported by CollectionName. It is a constant, so every instance
        /// reports the same name.
        /// </summary>
        private const string collectionName = "evolution_recipe";

        /// <summary>
        /// Index 0 is "id", which has no constant or property because it is spelled the same in
        /// both lists. The other 21 entries follow the constant order above.
        /// </summary>
        private readonly string[] fullField = new string[] {
            "id",
            "version",
            "warrior_b",
            "warrior_c",
            "warrior_a",
            "target_char_id",
            "gold_cost",
            "wizard_a",
            "wizard_b",
            "wizard_c",
            "ranger_b",
            "ranger_c",
            "ranger_a",
            "rogue_a",
            "rogue_b",
            "rogue_c",
            "totem_a",
            "totem_c",
            "totem_b",
            "guardian_b",
            "guardian_c",
            "guardian_a"
        };

        /// <summary>
        /// Parallel to fullField: both hold 22 entries, and position i in each names the same
        /// field. For example, index 5 is "target_char_id" in one and "tid" in the other. A field
        /// added to one array belongs at the same position in the other.
        /// </summary>
        private readonly string[] shortField = new string[] {
            "id",
            "v",
            "wab",
            "wac",
            "waa",
            "tid",
            "gc",
            "wia",
            "wib",
            "wic",
            "rab",
            "rac",
            "raa",
            "roa",
            "rob",
            "roc",
            "toa",
            "toc",
            "tob",
            "gub",
            "guc",
            "gua"
        };

        /// <summary>
        /// Nothing needs setting up, because both arrays are filled by their field initializers
        /// when the instance is created.
        /// </summary>
        public MetaEvolutionRecipeModel()
        {
        }

        public override string CollectionName
        {
            get { return collectionName; }
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so writing into the returned array changes
        /// what this instance reports afterwards.
        /// </summary>
        public override string[] FullFields
        {
            get { return fullField; }
        }

        public override string[] ShortFields
        {
            get { return shortField; }
        }

        /// <summary>
        /// Static, so it needs no instance. With useShortKeys set it yields "v", otherwise
        /// "version". A key fetched before the flag changes keeps its old spelling, so fetch keys
        /// when they are used rather than caching them.
        /// </summary>
        public static string meta_version
        {
            get { return useShortKeys ? _meta_short_version : _meta_version; }
        }

        public static string meta_warrior_b
        {
            get { return useShortKeys ? _meta_short_warrior_b : _meta_warrior_b; }
        }

        public static string meta_warrior_c
        {
            get { return useShortKeys ? _meta_short_warrior_c : _meta_warrior_c; }
        }

        public static string meta_warrior_a
        {
            get { return useShortKeys ? _meta_short_warrior_a : _meta_warrior_a; }
        }

        public static string meta_target_char_id
        {
            get { return useShortKeys ? _meta_short_target_char_id : _meta_target_char_id; }
        }

        /// <summary>
        /// Yields "gc" in short mode. That is the same string the gem store uses for a different
        /// field, so a key fetched here is only valid for this collection's records.
        /// </summary>
        public static string meta_gold_cost
        {
            get { return useShortKeys ? _meta_short_gold_cost : _meta_gold_cost; }
        }

        public static string meta_wizard_a
        {
            get { return useShortKeys ? _meta_short_wizard_a : _meta_wizard_a; }
        }

        public static string meta_wizard_b
        {
            get { return useShortKeys ? _meta_short_wizard_b : _meta_wizard_b; }
        }

        public static string meta_wizard_c
        {
            get { return useShortKeys ? _meta_short_wizard_c : _meta_wizard_c; }
        }

        public static string meta_ranger_b
        {
            get { return useShortKeys ? _meta_short_ranger_b : _meta_ranger_b; }
        }

        public static string meta_ranger_c
        {
            get { return useShortKeys ? _meta_short_ranger_c : _meta_ranger_c; }
        }

        public static string meta_ranger_a
        {
            get { return useShortKeys ? _meta_short_ranger_a : _meta_ranger_a; }
        }

        public static string meta_rogue_a
        {
            get { return useShortKeys ? _meta_short_rogue_a : _meta_rogue_a; }
        }

        public static string meta_rogue_b
        {
            get { return useShortKeys ? _meta_short_rogue_b : _meta_rogue_b; }
        }

        public static string meta_rogue_c
        {
            get { return useShortKeys ? _meta_short_rogue_c : _meta_rogue_c; }
        }

        public static string meta_totem_a
        {
            get { return useShortKeys ? _meta_short_totem_a : _meta_totem_a; }
        }

        public static string meta_totem_c
        {
            get { return useShortKeys ? _meta_short_totem_c : _meta_totem_c; }
        }

        public static string meta_totem_b
        {
            get { return useShortKeys ? _meta_short_totem_b : _meta_totem_b; }
        }

        public static string meta_guardian_b
        {
            get { return useShortKeys ? _meta_short_guardian_b : _meta_guardian_b; }
        }

        public static string meta_guardian_c
        {
            get { return useShortKeys ? _meta_short_guardian_c : _meta_guardian_c; }
        }

        /// <summary>
        /// The last of 21 selector properties, one for each constant pair above. A new field needs
        /// a long constant, a short constant, entries at matching positions in both arrays and a
        /// property like this one.
        /// </summary>
        public static string meta_guardian_a
        {
            get { return useShortKeys ? _meta_short_guardian_a : _meta_guardian_a; }
        }
    }
}

/*
 * Column schema for the store collection: enabled switch, version, object id, amount, cost, type
 * and payment. Static properties hand out the long or short key by the mode flag held in
 * MetaBaseDefinition, and the two arrays list the same eight columns with id first for Fields.
 * Reading a property on both sides of a UseShortKeys call can give two different strings.
 */
namespace GameDataModel.Metas
{
    public class MetaStoreModel : MetaBaseDefinition
    {
        protected const string _meta_is_enabled = "is_enabled";
        protected const string _meta_version = "version";
        protected const string _meta_object_id = "object_id";
        protected const string _meta_amount = "amount";
        protected const string _meta_cost = "cost";
        protected const string _meta_type = "type";
        protected const string _meta_payment = "payment";

        protected const string _meta_short_is_enabled = "e";
        protected const string _meta_short_version = "v";
        /// <summary>
        /// Short keys are one letter except "oid"; all eight, id included, are distinct, so a
        /// short-keyed record maps back to its columns without ambiguity.
        /// </summary>
        protected const string _meta_short_object_id = "oid";
        protected const string _meta_short_amount = "a";
        protected const string _meta_short_cost = "c";
        /// <summary>
        /// Short "t" means type here but total in the tutorial action schema and title in the
        /// tutorial text schema, so short keys only have meaning alongside the collection name.
        /// </summary>
        protected const string _meta_short_type = "t";
        protected const string _meta_short_payment = "p";

		private const string collectionName = "store";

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

        public static string meta_object_id
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_object_id;
                return _meta_object_id;
            }
        }

        public static string meta_amount
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_amount;
                return _meta_amount;
            }
        }

        public static string meta_cost
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_cost;
                return _meta_cost;
            }
        }

        public static string meta_type
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_type;
                return _meta_type;
            }
        }

        public static string meta_payment
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_payment;
                return _meta_payment;
            }
        }

        /// <summary>
        /// Entries pair by index: object_id and "oid" sit at index 3, payment and "p" at 7.
        /// </summary>
        private readonly string[] fullField = new string[]{"id","is_enabled","version","object_id","amount","cost","type","payment"};
        private readonly string[] shortField = new string[]{"id","e","v","oid","a","c","t","p"};
        public MetaStoreModel() : base()
        {
        }

		public override string CollectionName
        {
            // Returns "store" whatever the key mode.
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

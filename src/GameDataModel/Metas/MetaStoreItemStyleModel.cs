/*
 * Column schema for the store_item_style collection, which holds text and background colours for a
 * store item's title, badge and deal plus visibility switches for the quantity, badge and deal.
 * Each static property picks the long or short key from the short-key flag shared across every
 * MetaBaseDefinition subclass, so all callers see one mode at a time, and the arrays feed Fields
 * with the same eleven columns, id first.
 */
namespace GameDataModel.Metas
{
    public class MetaStoreItemStyleModel : MetaBaseDefinition
    {
        protected const string _meta_badge_text_color = "badge_text_color";
        protected const string _meta_title_text_color = "title_text_color";
        protected const string _meta_quantity_visible = "quantity_visible";
        protected const string _meta_badge_visible = "badge_visible";
        protected const string _meta_badge_background_color = "badge_background_color";
        protected const string _meta_deal_background_color = "deal_background_color";
        protected const string _meta_title_background_color = "title_background_color";
        protected const string _meta_version = "version";
        protected const string _meta_deal_visible = "deal_visible";
        protected const string _meta_deal_text_color = "deal_text_color";

        /// <summary>
        /// Two-letter codes take the part's initial then the attribute's: "bc" badge text colour,
        /// "bb" badge background, "bv" badge visible; "tc" and "tb" for title, "dc", "db" and "dv"
        /// for deal, "qv" quantity visible.
        /// </summary>
        protected const string _meta_short_badge_text_color = "bc";
        protected const string _meta_short_title_text_color = "tc";
        protected const string _meta_short_quantity_visible = "qv";
        protected const string _meta_short_badge_visible = "bv";
        protected const string _meta_short_badge_background_color = "bb";
        protected const string _meta_short_deal_background_color = "db";
        protected const string _meta_short_title_background_color = "tb";
        protected const string _meta_short_version = "v";
        protected const string _meta_short_deal_visible = "dv";
        protected const string _meta_short_deal_text_color = "dc";

		private const string collectionName = "store_item_style";

        /// <summary>
        /// Returns "bc" in short mode and "badge_text_color" otherwise; the flag is read on every
        /// call, so a key cached before a mode switch will no longer match records read afterwards.
        /// </summary>
        public static string meta_badge_text_color
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_badge_text_color;
                return _meta_badge_text_color;
            }
        }

        public static string meta_title_text_color
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_title_text_color;
                return _meta_title_text_color;
            }
        }

        public static string meta_quantity_visible
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_quantity_visible;
                return _meta_quantity_visible;
            }
        }

        public static string meta_badge_visible
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_badge_visible;
                return _meta_badge_visible;
            }
        }

        public static string meta_badge_background_color
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_badge_background_color;
                return _meta_badge_background_color;
            }
        }

        public static string meta_deal_background_color
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_deal_background_color;
                return _meta_deal_background_color;
            }
        }

        public static string meta_title_background_color
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_title_background_color;
                return _meta_title_background_color;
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

        public static string meta_deal_visible
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_deal_visible;
                return _meta_deal_visible;
            }
        }

        public static string meta_deal_text_color
        {
            get
            {
                if(MetaBaseDefinition.useShortKeys) return _meta_short_deal_text_color;
                return _meta_deal_text_color;
            }
        }

        /// <summary>
        /// After id, both arrays follow the order of the constants above, and full and short
        /// entries must line up, e.g. index 8 is "version" in one and "v" in the other.
        /// </summary>
        private readonly string[] fullField = new string[]{"id","badge_text_color","title_text_color","quantity_visible","badge_visible","badge_background_color","deal_background_color","title_background_color","version","deal_visible","deal_text_color"};
        private readonly string[] shortField = new string[]{"id","bc","tc","qv","bv","bb","db","tb","v","dv","dc"};
        public MetaStoreItemStyleModel() : base()
        {
        }

		/// <summary>
		/// The collection name is fixed and does not change with the short-key mode.
		/// </summary>
		public override string CollectionName
        {
            get { return collectionName; }
        }

        public override string[] FullFields
        {
            get { return fullField; }
        }

        /// <summary>
        /// The short list holds eleven entries like the full one; a length mismatch would leave
        /// Fields returning a different column count depending on mode.
        /// </summary>
        public override string[] ShortFields
        {
            get { return shortField; }
        }

    }
}

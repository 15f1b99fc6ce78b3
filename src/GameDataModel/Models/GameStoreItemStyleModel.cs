/*
 * Holds display settings for one store item: text and background colors for the badge, title and
 * deal areas, visibility flags for the quantity, badge and deal, and a version. All values are
 * copied once in the constructor from InterfaceJson. A missing string becomes empty, a missing
 * flag false and a missing version 0. Colors are kept as the raw strings from the data, so any
 * parsing into a usable color happens wherever these properties are read.
 */
using GameDataModel.JSON;
using GameDataModel.Metas;
namespace GameDataModel.Models
{
	public class GameStoreItemStyleModel : GameBaseModel
	{
		public GameStoreItemStyleModel(InterfaceJson data) : base(data)
		{
			// No color parsing or validation happens here; an absent key leaves an empty string
			// that a reader has to handle.
			_badgeTextColor = data.Contains(MetaStoreItemStyleModel.meta_badge_text_color) ? data.GetObject(MetaStoreItemStyleModel.meta_badge_text_color).GetString : string.Empty;
			_titleTextColor = data.Contains(MetaStoreItemStyleModel.meta_title_text_color) ? data.GetObject(MetaStoreItemStyleModel.meta_title_text_color).GetString : string.Empty;
			// An absent visibility key reads as false, so that part counts as not visible unless
			// the data says otherwise.
			_quantityVisible = data.Contains(MetaStoreItemStyleModel.meta_quantity_visible) ? data.GetObject(MetaStoreItemStyleModel.meta_quantity_visible).GetBoolean : false;
			_badgeVisible = data.Contains(MetaStoreItemStyleModel.meta_badge_visible) ? data.GetObject(MetaStoreItemStyleModel.meta_badge_visible).GetBoolean : false;
			_badgeBackgroundColor = data.Contains(MetaStoreItemStyleModel.meta_badge_background_color) ? data.GetObject(MetaStoreItemStyleModel.meta_badge_background_color).GetString : string.Empty;
			_dealBackgroundColor = data.Contains(MetaStoreItemStyleModel.meta_deal_background_color) ? data.GetObject(MetaStoreItemStyleModel.meta_deal_background_color).GetString : string.Empty;
			_titleBackgroundColor = data.Contains(MetaStoreItemStyleModel.meta_title_background_color) ? data.GetObject(MetaStoreItemStyleModel.meta_title_background_color).GetString : string.Empty;
			// Each assignment reads its own key, so the order of these lines does not matter.
			_version = data.Contains(MetaStoreItemStyleModel.meta_version) ? data.GetObject(MetaStoreItemStyleModel.meta_version).GetInt : 0;
			_dealVisible = data.Contains(MetaStoreItemStyleModel.meta_deal_visible) ? data.GetObject(MetaStoreItemStyleModel.meta_deal_visible).GetBoolean : false;
			_dealTextColor = data.Contains(MetaStoreItemStyleModel.meta_deal_text_color) ? data.GetObject(MetaStoreItemStyleModel.meta_deal_text_color).GetString : string.Empty;
		}

		private string _badgeTextColor;
		public string BadgeTextColor { get { return _badgeTextColor; } }

		private string _titleTextColor;
		public string TitleTextColor { get { return _titleTextColor; } }

		private bool _quantityVisible;
		public bool QuantityVisible { get { return _quantityVisible; } }

		private bool _badgeVisible;
		public bool BadgeVisible { get { return _badgeVisible; } }

		private string _badgeBackgroundColor;
		public string BadgeBackgroundColor { get { return _badgeBackgroundColor; } }

		private string _dealBackgroundColor;
		public string DealBackgroundColor { get { return _dealBackgroundColor; } }

		private string _titleBackgroundColor;
		public string TitleBackgroundColor { get { return _titleBackgroundColor; } }

		private int _version;
		public int Version { get { return _version; } }

		private bool _dealVisible;
		public bool DealVisible { get { return _dealVisible; } }

		private string _dealTextColor;
		public string DealTextColor { get { return _dealTextColor; } }
	}
}

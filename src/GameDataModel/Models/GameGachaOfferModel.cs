/*
 * Describes one gacha offer read from a JSON record: title and description localization keys, a
 * background image name, a display sort order, a type, a size, an offer id and a start/end time
 * pair. The constructor hands the record to GameBaseModel and then reads each field, using 0, 0L
 * or string.Empty when a key is absent. There is no derived logic, and every property returns its
 * stored value unchanged, so interpreting and comparing the times is up to callers.
 */
namespace GameDataModel.Models
{
    #region User Include(1 of 2)-Begin

    #endregion User Include(1 of 2)-End
    public class GameGachaOfferModel : GameBaseModel
    {
        #region private variables
        
        private string _keyDescription;
        /// <summary>
        /// This is stored as a long and read with GetLong, so values wider than 32 bits fit. The
        /// unit and epoch are not fixed by this class.
        /// </summary>
        private long _startDateTime;
        private int _version;
        private int _offerId;
        private string _keyTitle;
        private int _sortOrder;
        private string _backgroundImg;
        /// <summary>
        /// A missing end time becomes 0L, the same default as a missing start time. A record with
        /// neither key therefore gives equal start and end values, and any window check built on
        /// them sees an empty range.
        /// </summary>
        private long _endDateTime;
        private int _type;
        private int _size;

        #endregion private variables

        #region constructor

        public GameGachaOfferModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            // The key fields are stored verbatim; unlike the gacha model, no property here
            // resolves them through localization.
            _keyDescription = data.Contains(GameDataModel.Metas.MetaGachaOfferModel.meta_key_description)
                ? data.GetObject(GameDataModel.Metas.MetaGachaOfferModel.meta_key_description).GetString
                : string.Empty;
            _startDateTime = data.Contains(GameDataModel.Metas.MetaGachaOfferModel.meta_start_date_time)
                ? data.GetObject(GameDataModel.Metas.MetaGachaOfferModel.meta_start_date_time).GetLong
                : 0L;
            _version = data.Contains(GameDataModel.Metas.MetaGachaOfferModel.meta_version)
                ? data.GetObject(GameDataModel.Metas.MetaGachaOfferModel.meta_version).GetInt
                : 0;
            _offerId = data.Contains(GameDataModel.Metas.MetaGachaOfferModel.meta_offer_id)
                ? data.GetObject(GameDataModel.Metas.MetaGachaOfferModel.meta_offer_id).GetInt
                : 0;
            _keyTitle = data.Contains(GameDataModel.Metas.MetaGachaOfferModel.meta_key_title)
                ? data.GetObject(GameDataModel.Metas.MetaGachaOfferModel.meta_key_title).GetString
                : string.Empty;
            // Every offer with a missing sort order gets 0, so several such offers tie when sorted
            // by this value.
            _sortOrder = data.Contains(GameDataModel.Metas.MetaGachaOfferModel.meta_sort_order)
                ? data.GetObject(GameDataModel.Metas.MetaGachaOfferModel.meta_sort_order).GetInt
                : 0;
            _backgroundImg = data.Contains(GameDataModel.Metas.MetaGachaOfferModel.meta_background_img)
                ? data.GetObject(GameDataModel.Metas.MetaGachaOfferModel.meta_background_img).GetString
                : string.Empty;
            _endDateTime = data.Contains(GameDataModel.Metas.MetaGachaOfferModel.meta_end_date_time)
                ? data.GetObject(GameDataModel.Metas.MetaGachaOfferModel.meta_end_date_time).GetLong
                : 0L;
            _type = data.Contains(GameDataModel.Metas.MetaGachaOfferModel.meta_type)
                ? data.GetObject(GameDataModel.Metas.MetaGachaOfferModel.meta_type).GetInt
                : 0;
            _size = data.Contains(GameDataModel.Metas.MetaGachaOfferModel.meta_size)
                ? data.GetObject(GameDataModel.Metas.MetaGachaOfferModel.meta_size).GetInt
                : 0;
        }
        #endregion constructor

        #region public properties

        public string KeyDescription { get { return _keyDescription; } }
        public long StartDateTime { get { return _startDateTime; } }
        public int Version { get { return _version; } }
        public int OfferId { get { return _offerId; } }
        public string KeyTitle { get { return _keyTitle; } }
        public int SortOrder { get { return _sortOrder; } }
        public string BackgroundImg { get { return _backgroundImg; } }
        public long EndDateTime { get { return _endDateTime; } }
        public int Type { get { return _type; } }
        public int Size { get { return _size; } }

        #endregion public properties

        #region methods to override in subclass

        #endregion methods to override in subclass

        #region public methods

        #endregion public methods

        #region private methods

        #endregion private methods

        #region logic properties
        #endregion logic properties
    }
}

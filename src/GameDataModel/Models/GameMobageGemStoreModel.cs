/*
 * Models one item of a second gem store read from a JSON record: an image, display order, version,
 * style id and localization keys for name, badge and deal text. The constructor passes the record
 * to GameBaseModel and reads each field, defaulting to string.Empty or 0. Name, Badge and Deal
 * each resolve their key through the LocalizationManager singleton on every read. Style fetches
 * the store-item-style model by its string id once and keeps it in _style. Unlike the in-game gem
 * store model, there are no price, object or store-type fields.
 */
namespace GameDataModel.Models
{
    #region User Include(1 of 2)-Begin

    using BridaFen.Common.Singleton;

    #endregion User Include(1 of 2)-End
    public class GameMobageGemStoreModel : GameBaseModel
    {
        #region private variables
        
        private string _img;
        private string _keyName;
        private string _keyDeal;
        private int _displayOrder;
        private string _keyBadge;
        private int _version;
        private string _styleId;
        /// <summary>
        /// This is the cache for Style and stays null until Style is first read.
        /// </summary>
        private GameStoreItemStyleModel _style;

        #endregion private variables

        #region constructor

        public GameMobageGemStoreModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            _img = data.Contains(GameDataModel.Metas.MetaMobageGemStoreModel.meta_img)
                ? data.GetObject(GameDataModel.Metas.MetaMobageGemStoreModel.meta_img).GetString
                : string.Empty;
            _keyName = data.Contains(GameDataModel.Metas.MetaMobageGemStoreModel.meta_key_name)
                ? data.GetObject(GameDataModel.Metas.MetaMobageGemStoreModel.meta_key_name).GetString
                : string.Empty;
            _keyDeal = data.Contains(GameDataModel.Metas.MetaMobageGemStoreModel.meta_key_deal)
                ? data.GetObject(GameDataModel.Metas.MetaMobageGemStoreModel.meta_key_deal).GetString
                : string.Empty;
            _displayOrder = data.Contains(GameDataModel.Metas.MetaMobageGemStoreModel.meta_display_order)
                ? data.GetObject(GameDataModel.Metas.MetaMobageGemStoreModel.meta_display_order).GetInt
                : 0;
            // The badge key is empty when absent, and Badge then asks the localization manager for
            // string.Empty.
            _keyBadge = data.Contains(GameDataModel.Metas.MetaMobageGemStoreModel.meta_key_badge)
                ? data.GetObject(GameDataModel.Metas.MetaMobageGemStoreModel.meta_key_badge).GetString
                : string.Empty;
            _version = data.Contains(GameDataModel.Metas.MetaMobageGemStoreModel.meta_version)
                ? data.GetObject(GameDataModel.Metas.MetaMobageGemStoreModel.meta_version).GetInt
                : 0;
            _styleId = data.Contains(GameDataModel.Metas.MetaMobageGemStoreModel.meta_style_id)
                ? data.GetObject(GameDataModel.Metas.MetaMobageGemStoreModel.meta_style_id).GetString
                : string.Empty;
        }
        #endregion constructor

        #region public properties

        public string Img { get { return _img; } }
        public string KeyName { get { return _keyName; } }
        public string KeyDeal { get { return _keyDeal; } }
        public int DisplayOrder { get { return _displayOrder; } }
        public string KeyBadge { get { return _keyBadge; } }
        public int Version { get { return _version; } }
        public string StyleId { get { return _styleId; } }

        #endregion public properties

        #region methods to override in subclass

        #endregion methods to override in subclass

        #region public methods

        #endregion public methods

        #region private methods

        #endregion private methods

        #region logic properties

        public string Name
        {
            get
            {
                return Singleton<LocalizationManager>.instance.Get(_keyName);
            }
        }

        public string Badge
        {
            get
            {
                // Each read repeats the lookup with the stored badge key; Deal below works the
                // same way with its own key.
                return Singleton<LocalizationManager>.instance.Get(_keyBadge);
            }
        }

        public string Deal
        {
            get
            {
                return Singleton<LocalizationManager>.instance.Get(_keyDeal);
            }
        }

        public GameStoreItemStyleModel Style
        {
            get
            {
                // Only a null cache triggers GetModel, so a null result is retried on every read.
                // A found model is kept for the life of this instance.
                if (_style == null)
                {
                    _style = GameDataModelController.StoreItemStyle.GetModel(_styleId);
                }
                return _style;
            }
        }

        #endregion logic properties
    }
}

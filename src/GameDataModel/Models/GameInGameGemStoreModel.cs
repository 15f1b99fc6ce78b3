/*
 * Models one item in the in-game gem store, built from a JSON record. The record supplies what the
 * item grants (object type, id and amount), its gem price, display order and image, localization
 * keys for its name, badge and deal text, and a style id. The constructor passes the record to
 * GameBaseModel and reads every field, defaulting to 0 or string.Empty. Logic properties add a
 * localized name and enum views of the store and object types. Style fetches a model from the
 * controller's store-item-style table the first time it is read and then keeps it in _style.
 */
namespace GameDataModel.Models
{
    #region User Include(1 of 2)-Begin

    using BridaFen.Common.Singleton;

    #endregion User Include(1 of 2)-End
    public class GameInGameGemStoreModel : GameBaseModel
    {
        #region private variables
        
        private int _storeType;
        private string _img;
        private int _gemCost;
        private string _keyName;
        private string _keyDeal;
        private int _objectType;
        private int _displayOrder;
        private int _objectId;
        private string _keyBadge;
        private int _objectAmount;
        private int _version;
        private string _styleId;
        /// <summary>
        /// This is the cache behind Style. The constructor does not set it, so it stays null until
        /// Style is first read.
        /// </summary>
        private GameStoreItemStyleModel _style;

        #endregion private variables

        #region constructor

        public GameInGameGemStoreModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            // This raw value backs StoreCategory, and no range check is made on it here.
            _storeType = data.Contains(GameDataModel.Metas.MetaInGameGemStoreModel.meta_store_type)
                ? data.GetObject(GameDataModel.Metas.MetaInGameGemStoreModel.meta_store_type).GetInt
                : 0;
            _img = data.Contains(GameDataModel.Metas.MetaInGameGemStoreModel.meta_img)
                ? data.GetObject(GameDataModel.Metas.MetaInGameGemStoreModel.meta_img).GetString
                : string.Empty;
            _gemCost = data.Contains(GameDataModel.Metas.MetaInGameGemStoreModel.meta_gem_cost)
                ? data.GetObject(GameDataModel.Metas.MetaInGameGemStoreModel.meta_gem_cost).GetInt
                : 0;
            _keyName = data.Contains(GameDataModel.Metas.MetaInGameGemStoreModel.meta_key_name)
                ? data.GetObject(GameDataModel.Metas.MetaInGameGemStoreModel.meta_key_name).GetString
                : string.Empty;
            _keyDeal = data.Contains(GameDataModel.Metas.MetaInGameGemStoreModel.meta_key_deal)
                ? data.GetObject(GameDataModel.Metas.MetaInGameGemStoreModel.meta_key_deal).GetString
                : string.Empty;
            _objectType = data.Contains(GameDataModel.Metas.MetaInGameGemStoreModel.meta_object_type)
                ? data.GetObject(GameDataModel.Metas.MetaInGameGemStoreModel.meta_object_type).GetInt
                : 0;
            _displayOrder = data.Contains(GameDataModel.Metas.MetaInGameGemStoreModel.meta_display_order)
                ? data.GetObject(GameDataModel.Metas.MetaInGameGemStoreModel.meta_display_order).GetInt
                : 0;
            // Object id, type and amount are stored exactly as read; nothing here checks that the
            // id refers to an existing object.
            _objectId = data.Contains(GameDataModel.Metas.MetaInGameGemStoreModel.meta_object_id)
                ? data.GetObject(GameDataModel.Metas.MetaInGameGemStoreModel.meta_object_id).GetInt
                : 0;
            _keyBadge = data.Contains(GameDataModel.Metas.MetaInGameGemStoreModel.meta_key_badge)
                ? data.GetObject(GameDataModel.Metas.MetaInGameGemStoreModel.meta_key_badge).GetString
                : string.Empty;
            _objectAmount = data.Contains(GameDataModel.Metas.MetaInGameGemStoreModel.meta_object_amount)
                ? data.GetObject(GameDataModel.Metas.MetaInGameGemStoreModel.meta_object_amount).GetInt
                : 0;
            _version = data.Contains(GameDataModel.Metas.MetaInGameGemStoreModel.meta_version)
                ? data.GetObject(GameDataModel.Metas.MetaInGameGemStoreModel.meta_version).GetInt
                : 0;
            // Unlike the other ids, this one is a string, so Style looks it up with a string key.
            // A missing key yields string.Empty.
            _styleId = data.Contains(GameDataModel.Metas.MetaInGameGemStoreModel.meta_style_id)
                ? data.GetObject(GameDataModel.Metas.MetaInGameGemStoreModel.meta_style_id).GetString
                : string.Empty;
        }
        #endregion constructor

        #region public properties

        public int StoreType { get { return _storeType; } }
        public string Img { get { return _img; } }
        public int GemCost { get { return _gemCost; } }
        public string KeyName { get { return _keyName; } }
        public string KeyDeal { get { return _keyDeal; } }
        public int ObjectType { get { return _objectType; } }
        public int DisplayOrder { get { return _displayOrder; } }
        public int ObjectId { get { return _objectId; } }
        public string KeyBadge { get { return _keyBadge; } }
        public int ObjectAmount { get { return _objectAmount; } }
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
                // The name is resolved on each read with no caching. A missing name key passes
                // string.Empty to Get.
                return Singleton<LocalizationManager>.instance.Get(_keyName);
            }
        }

        public string Badge
        {
            get
            {
                return null;
            }
        }

        public string Deal
        {
            get
            {
                return null;
            }
        }

        public GameDataModel.EnumTypes.PurchaseType StoreCategory
        {
            get
            {
                // This cast is not validated, so any stored int is accepted, including the default
                // 0 for a missing key.
                return (GameDataModel.EnumTypes.PurchaseType)_storeType;
            }
        }

        public GameDataModel.EnumTypes.InGameGemStoreObjectType ItemSubCategory
        {
            get
            {
                // This is the same unchecked cast as StoreCategory, applied to a different enum.
                return (GameDataModel.EnumTypes.InGameGemStoreObjectType)_objectType;
            }
        }

        public GameStoreItemStyleModel Style
        {
            get
            {
                // Only a null _style triggers the lookup. If GetModel returns null, the lookup
                // repeats on every read. Once a model is stored, later changes to the style table
                // are not seen by this instance.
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

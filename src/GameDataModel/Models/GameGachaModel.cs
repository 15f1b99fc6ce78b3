/*
 * Represents one gacha entry loaded from a JSON record, with costs in several currencies, the pool
 * it draws from and a localization key for its description. The constructor passes the record to
 * GameBaseModel, then reads ten integers and one string, substituting 0 or an empty string for
 * each missing key. All fields are set once there and only exposed through getters. Info resolves
 * the stored key through the LocalizationManager singleton each time it is read.
 */
namespace GameDataModel.Models
{
    #region User Include(1 of 2)-Begin

    using BridaFen.Common.Singleton;

    #endregion User Include(1 of 2)-End
    public class GameGachaModel : GameBaseModel
    {
        #region private variables
        
        private int _version;
        private int _gemCost;
        /// <summary>
        /// This holds a localization key, not display text; the readable text comes from Info.
        /// </summary>
        private string _keyInfo;
        private int _buyWithItemCost;
        private int _gachaPoolId;
        private int _currencyType;
        private int _cost;
        private int _characterAmount;
        private int _type;
        private int _buyWithItemId;
        private int _goldCost;

        #endregion private variables

        #region constructor

        public GameGachaModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            _version = data.Contains(GameDataModel.Metas.MetaGachaModel.meta_version)
                ? data.GetObject(GameDataModel.Metas.MetaGachaModel.meta_version).GetInt
                : 0;
            _gemCost = data.Contains(GameDataModel.Metas.MetaGachaModel.meta_gem_cost)
                ? data.GetObject(GameDataModel.Metas.MetaGachaModel.meta_gem_cost).GetInt
                : 0;
            // Strings default to string.Empty instead of null, so a record without this key still
            // gives the localization lookup a non-null key from this branch.
            _keyInfo = data.Contains(GameDataModel.Metas.MetaGachaModel.meta_key_info)
                ? data.GetObject(GameDataModel.Metas.MetaGachaModel.meta_key_info).GetString
                : string.Empty;
            _buyWithItemCost = data.Contains(GameDataModel.Metas.MetaGachaModel.meta_buy_with_item_cost)
                ? data.GetObject(GameDataModel.Metas.MetaGachaModel.meta_buy_with_item_cost).GetInt
                : 0;
            _gachaPoolId = data.Contains(GameDataModel.Metas.MetaGachaModel.meta_gacha_pool_id)
                ? data.GetObject(GameDataModel.Metas.MetaGachaModel.meta_gacha_pool_id).GetInt
                : 0;
            // Currency type, like _type, is kept as a raw int. No enum conversion is done for
            // either, so interpreting them is left to callers.
            _currencyType = data.Contains(GameDataModel.Metas.MetaGachaModel.meta_currency_type)
                ? data.GetObject(GameDataModel.Metas.MetaGachaModel.meta_currency_type).GetInt
                : 0;
            _cost = data.Contains(GameDataModel.Metas.MetaGachaModel.meta_cost)
                ? data.GetObject(GameDataModel.Metas.MetaGachaModel.meta_cost).GetInt
                : 0;
            _characterAmount = data.Contains(GameDataModel.Metas.MetaGachaModel.meta_character_amount)
                ? data.GetObject(GameDataModel.Metas.MetaGachaModel.meta_character_amount).GetInt
                : 0;
            _type = data.Contains(GameDataModel.Metas.MetaGachaModel.meta_type)
                ? data.GetObject(GameDataModel.Metas.MetaGachaModel.meta_type).GetInt
                : 0;
            _buyWithItemId = data.Contains(GameDataModel.Metas.MetaGachaModel.meta_buy_with_item_id)
                ? data.GetObject(GameDataModel.Metas.MetaGachaModel.meta_buy_with_item_id).GetInt
                : 0;
            _goldCost = data.Contains(GameDataModel.Metas.MetaGachaModel.meta_gold_cost)
                ? data.GetObject(GameDataModel.Metas.MetaGachaModel.meta_gold_cost).GetInt
                : 0;
        }
        #endregion constructor

        #region public properties

        public int Version { get { return _version; } }
        public int GemCost { get { return _gemCost; } }
        public string KeyInfo { get { return _keyInfo; } }
        public int BuyWithItemCost { get { return _buyWithItemCost; } }
        /// <summary>
        /// Only the pool id number is stored; no property here resolves it to pool models.
        /// </summary>
        public int GachaPoolId { get { return _gachaPoolId; } }
        public int CurrencyType { get { return _currencyType; } }
        public int Cost { get { return _cost; } }
        public int CharacterAmount { get { return _characterAmount; } }
        public int Type { get { return _type; } }
        public int BuyWithItemId { get { return _buyWithItemId; } }
        public int GoldCost { get { return _goldCost; } }

        #endregion public properties

        #region methods to override in subclass

        #endregion methods to override in subclass

        #region public methods

        #endregion public methods

        #region private methods

        #endregion private methods

        #region logic properties

        public string Info
        {
            get
            {
                // Nothing is cached, so every read calls Get again and repeated access inside a
                // loop repeats the lookup. With a missing key, Get receives string.Empty.
                return Singleton<LocalizationManager>.instance.Get(_keyInfo);
            }
        }

        #endregion logic properties
    }
}

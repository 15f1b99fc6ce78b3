/*
 * Holds one item offer read from a JSON record: two paired cost and amount values labelled left
 * and right, a currency type and a reward bundle id. GameBaseModel takes the record first, then
 * the constructor reads the seven integers, each defaulting to 0 if its key is absent. There are
 * no logic properties, so the currency type stays a raw int and the bundle id is not resolved to a
 * model.
 */
namespace GameDataModel.Models
{
    #region User Include(1 of 2)-Begin

    #endregion User Include(1 of 2)-End
    public class GameItemOfferModel : GameBaseModel
    {
        #region private variables
        
        /// <summary>
        /// Left and right values are read independently, and nothing ties a cost to its amount. A
        /// record may supply one without the other, and the missing one reads as 0.
        /// </summary>
        private int _leftCost;
        private int _leftAmount;
        private int _rightAmount;
        private int _rightCost;
        private int _currencyType;
        private int _version;
        private int _rewardBundleId;

        #endregion private variables

        #region constructor

        public GameItemOfferModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            _leftCost = data.Contains(GameDataModel.Metas.MetaItemOfferModel.meta_left_cost)
                ? data.GetObject(GameDataModel.Metas.MetaItemOfferModel.meta_left_cost).GetInt
                : 0;
            _leftAmount = data.Contains(GameDataModel.Metas.MetaItemOfferModel.meta_left_amount)
                ? data.GetObject(GameDataModel.Metas.MetaItemOfferModel.meta_left_amount).GetInt
                : 0;
            _rightAmount = data.Contains(GameDataModel.Metas.MetaItemOfferModel.meta_right_amount)
                ? data.GetObject(GameDataModel.Metas.MetaItemOfferModel.meta_right_amount).GetInt
                : 0;
            _rightCost = data.Contains(GameDataModel.Metas.MetaItemOfferModel.meta_right_cost)
                ? data.GetObject(GameDataModel.Metas.MetaItemOfferModel.meta_right_cost).GetInt
                : 0;
            // This stays a raw int; no enum cast is applied here, unlike the store models.
            _currencyType = data.Contains(GameDataModel.Metas.MetaItemOfferModel.meta_currency_type)
                ? data.GetObject(GameDataModel.Metas.MetaItemOfferModel.meta_currency_type).GetInt
                : 0;
            _version = data.Contains(GameDataModel.Metas.MetaItemOfferModel.meta_version)
                ? data.GetObject(GameDataModel.Metas.MetaItemOfferModel.meta_version).GetInt
                : 0;
            // Only the id is stored. A missing key leaves 0, and this class makes no lookup with
            // it.
            _rewardBundleId = data.Contains(GameDataModel.Metas.MetaItemOfferModel.meta_reward_bundle_id)
                ? data.GetObject(GameDataModel.Metas.MetaItemOfferModel.meta_reward_bundle_id).GetInt
                : 0;
        }
        #endregion constructor

        #region public properties

        public int LeftCost { get { return _leftCost; } }
        public int LeftAmount { get { return _leftAmount; } }
        public int RightAmount { get { return _rightAmount; } }
        public int RightCost { get { return _rightCost; } }
        public int CurrencyType { get { return _currencyType; } }
        public int Version { get { return _version; } }
        public int RewardBundleId { get { return _rewardBundleId; } }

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

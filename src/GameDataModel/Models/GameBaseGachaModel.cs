/*
 * Holds one base gacha record parsed from JSON: two purchase options, left and right, each with a
 * cost, an amount and an item-payment cost, plus the currency type, the item id used for item
 * purchases, the gacha pool, a reward bundle and a version. The constructor reads every field once
 * through the MetaBaseGachaModel key properties, and the getters only return those stored values,
 * so the object does not change after construction.
 */
using System;
using System.Linq;
using LinqTools;
using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
    public class GameBaseGachaModel : GameBaseModel
    {
        private int _buyWithItemRightCost;
        private int _leftCost;
        private int _leftAmount;
        private int _gachaPoolId;
        private int _rightAmount;
        private int _rightCost;
        private int _currencyType;
    	private int _version;
        private int _buyWithItemLeftCost;
        private int _rewardBundleId;
        private int _buyWithItemId;
        /// <summary>
        /// Keys are looked up with the short-key mode in force at this moment; a record stored in
        /// the other key form leaves all these fields at zero.
        /// </summary>
        public GameBaseGachaModel(InterfaceJson data)
            : base(data)
        {
            // Every one of the eleven fields is an int and falls back to 0 when its key is absent,
            // so 0 cannot be told apart from a missing value.
            _buyWithItemRightCost = data.Contains(MetaBaseGachaModel.meta_buy_with_item_right_cost)? data.GetObject(MetaBaseGachaModel.meta_buy_with_item_right_cost).GetInt : 0;
            _leftCost = data.Contains(MetaBaseGachaModel.meta_left_cost)? data.GetObject(MetaBaseGachaModel.meta_left_cost).GetInt : 0;
            _leftAmount = data.Contains(MetaBaseGachaModel.meta_left_amount)? data.GetObject(MetaBaseGachaModel.meta_left_amount).GetInt : 0;
            _gachaPoolId = data.Contains(MetaBaseGachaModel.meta_gacha_pool_id)? data.GetObject(MetaBaseGachaModel.meta_gacha_pool_id).GetInt : 0;
            _rightAmount = data.Contains(MetaBaseGachaModel.meta_right_amount)? data.GetObject(MetaBaseGachaModel.meta_right_amount).GetInt : 0;
            _rightCost = data.Contains(MetaBaseGachaModel.meta_right_cost)? data.GetObject(MetaBaseGachaModel.meta_right_cost).GetInt : 0;
            _currencyType = data.Contains(MetaBaseGachaModel.meta_currency_type)? data.GetObject(MetaBaseGachaModel.meta_currency_type).GetInt : 0;
            _version = data.Contains(MetaBaseGachaModel.meta_version)? data.GetObject(MetaBaseGachaModel.meta_version).GetInt : 0;
            _buyWithItemLeftCost = data.Contains(MetaBaseGachaModel.meta_buy_with_item_left_cost)? data.GetObject(MetaBaseGachaModel.meta_buy_with_item_left_cost).GetInt : 0;
            _rewardBundleId = data.Contains(MetaBaseGachaModel.meta_reward_bundle_id)? data.GetObject(MetaBaseGachaModel.meta_reward_bundle_id).GetInt : 0;
            // BuyWithItemId is shared by both sides; only the item costs differ per side.
            _buyWithItemId = data.Contains(MetaBaseGachaModel.meta_buy_with_item_id)? data.GetObject(MetaBaseGachaModel.meta_buy_with_item_id).GetInt : 0;
        }
        public int BuyWithItemRightCost
        {
            get { return _buyWithItemRightCost; }
        }
        public int LeftCost
        {
            get { return _leftCost; }
        }
        public int LeftAmount
        {
            get { return _leftAmount; }
        }
        public int GachaPoolId
        {
            get { return _gachaPoolId; }
        }
        public int RightAmount
        {
            get { return _rightAmount; }
        }
        public int RightCost
        {
            get { return _rightCost; }
        }
        /// <summary>
        /// One currency type applies to both LeftCost and RightCost.
        /// </summary>
        public int CurrencyType
        {
            get { return _currencyType; }
        }
    	public int Version
    	{
    		get { return _version; }
    	}
        public int BuyWithItemLeftCost
        {
            get { return _buyWithItemLeftCost; }
        }
        public int RewardBundleId
        {
            get { return _rewardBundleId; }
        }
        public int BuyWithItemId
        {
            get { return _buyWithItemId; }
        }
    }
}

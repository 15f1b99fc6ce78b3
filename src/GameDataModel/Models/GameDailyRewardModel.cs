namespace GameDataModel.Models
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Game daily reward model.
    /// </summary>
    public class GameDailyRewardModel : GameBaseModel
    {
        #region Variables

        private int _rewardBundleId;
        private int _version;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a new instance of <see cref="GameDailyRewardModel"/>.
        /// </summary>
        /// <param name="data">Data.</param>
        public GameDailyRewardModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            // A missing bundle id defaults to 0, and that 0 is still used for the bundle lookup.
            _rewardBundleId  = data.Contains(GameDataModel.Metas.MetaDailyRewardModel.meta_reward_bundle_id) ? data.GetObject(GameDataModel.Metas.MetaDailyRewardModel.meta_reward_bundle_id).GetInt : 0;
            _version         = data.Contains(GameDataModel.Metas.MetaDailyRewardModel.meta_version) ? data.GetObject(GameDataModel.Metas.MetaDailyRewardModel.meta_version).GetInt : 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Getter for Reward Bundle Id: meta_reward_bundle_id.
        /// Default value: 0
        /// </summary>
        /// <value>The reward bundle identifier.</value>
        public int RewardBundleId 	{ 	get { return _rewardBundleId; } }

        /// <summary>
        /// Getter for version: meta_version.
        /// Default value: 0
        /// </summary>
        /// <value>The version.</value>
        public int Version { get { return _version; } }

        /// <summary>
        /// Getter for the reward bundles list for this daily reward.
        /// </summary>
        /// <value>The reward bundle list.</value>
        public List<GameRewardBundleModel> RewardBundleList { get { return GameDataModelController.RewardBundle.GetAllModelsByBundleId(_rewardBundleId); } }
        #endregion
    }
}

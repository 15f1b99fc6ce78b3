/*
 * Holds one battle arena defense record from JSON: a reward bundle id, version, defense interval
 * and win probability, each read once through the MetaBattleArenaDefenseModel keys in the current
 * short-key mode and exposed read-only.
 */
using System;
using LinqTools;
using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
    public class GameBattleArenaDefenseModel : GameBaseModel
    {
        private int _rewardBundleId;
    	private int _version;
    	private int _defenseInterval;
    	private int _winProbability;
        public GameBattleArenaDefenseModel(InterfaceJson data)
            : base(data)
        {
            // Any missing key leaves its field at 0, so a record without the win probability key
            // reports 0.
            _rewardBundleId = data.Contains(MetaBattleArenaDefenseModel.meta_reward_bundle_id)? data.GetObject(MetaBattleArenaDefenseModel.meta_reward_bundle_id).GetInt : 0;
            _version = data.Contains(MetaBattleArenaDefenseModel.meta_version)? data.GetObject(MetaBattleArenaDefenseModel.meta_version).GetInt : 0;
            _defenseInterval = data.Contains(MetaBattleArenaDefenseModel.meta_defense_interval)? data.GetObject(MetaBattleArenaDefenseModel.meta_defense_interval).GetInt : 0;
            _winProbability = data.Contains(MetaBattleArenaDefenseModel.meta_win_probability)? data.GetObject(MetaBattleArenaDefenseModel.meta_win_probability).GetInt : 0;
        }
        public int RewardBundleId
        {
            get { return _rewardBundleId; }
        }
    	public int Version
    	{
    		get { return _version; }
    	}
    	/// <summary>
    	/// Returned as the int that was read; no unit conversion happens here.
    	/// </summary>
    	public int DefenseInterval
    	{
    		get { return _defenseInterval; }
    	}
    	public int WinProbability
    	{
    		get { return _winProbability; }
    	}
    }
}

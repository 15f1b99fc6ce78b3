/*
 * Shows or hides reward badge objects by reward type, using a lookup from each reward value to an
 * Inspector-assigned container. The lookup is built in Awake, before DisableAll runs, so every
 * badge starts hidden and callers then turn individual badges on or off.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleArenaBadgesController: MonoBehaviour {
    
    [SerializeField] private GameObject _ownReward;
    [SerializeField] private GameObject _defenseReward;

    /// <summary>
    /// Holds only the OWN and DEFENSE entries, filled in initDictionary.
    /// </summary>
    private Dictionary<BattleArenaRewards, GameObject> _rewardBadgeContainers;

    #region Init

    void Awake ()
    {
        initDictionary();
        // Runs after the lookup exists, because DisableAll iterates its values.
        DisableAll();
    }

    private void initDictionary()
    {
        _rewardBadgeContainers = new Dictionary<BattleArenaRewards, GameObject>();
        _rewardBadgeContainers.Add(BattleArenaRewards.OWN, _ownReward);
		_rewardBadgeContainers.Add(BattleArenaRewards.DEFENSE, _defenseReward);
    }

    #endregion Init

    #region Badge Management

    public void DisableAll()
    {
		foreach (GameObject badgeContainer in _rewardBadgeContainers.Values)
        {
            badgeContainer.SetActive(false);
        }
    }

    public void DisplayBadge(BattleArenaRewards badge)
    {
        // Unlike HideBadge, there is no key check here, so a reward type missing from the lookup
        // throws KeyNotFoundException.
        _rewardBadgeContainers[badge].SetActive(true);
    }

    public void HideBadge(BattleArenaRewards badge)
    {
        // An unmapped reward type is ignored instead of throwing.
        if (_rewardBadgeContainers.ContainsKey(badge))
        {
            _rewardBadgeContainers[badge].SetActive(false);
        }
    }

    #endregion Badge Management
}

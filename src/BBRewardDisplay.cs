/*
 * Shows a reward's icon by choosing a sprite name from its bundle reward type and setting it on
 * this object's tk2dSprite. Awake caches that sprite, and RequireComponent makes sure one exists.
 * Both SetIcon overloads use the same lookup table.
 */
using System.Collections.Generic;
using UnityEngine;
using GameDataModel.EnumTypes;
using GameDataModel.Models;

[RequireComponent(typeof(tk2dSprite))]
public class BBRewardDisplay : MonoBehaviour
{

    private tk2dSprite sprite;

    /// <summary>
    /// Keys are the enum values cast to int, so every lookup must cast as well; a reward type not
    /// listed here throws KeyNotFoundException.
    /// </summary>
    static Dictionary<int, string> userRewardIcons = new Dictionary<int, string>()
    {
        {(int)BundleRewardType.ITEM, "Asset_Map_TapReward_Item"},
        {(int)BundleRewardType.CHARACTER, "Asset_Map_TapReward_Character"},
        {(int)BundleRewardType.GOLD, "Asset_Map_TapReward_Coin"},
        {(int)BundleRewardType.GEMS, "Asset_Map_TapReward_Gem"},
        {(int)BundleRewardType.POOL, "Asset_Map_TapReward_Pool"},
        {(int)BundleRewardType.XP, "Asset_Map_TapReward_XP"},
    };

    void Awake()
    {
        sprite = GetComponent<tk2dSprite>();
    }

    public void SetIcon(UserReward reward) {
        sprite.SetSprite(userRewardIcons[(int)reward.type]);
    }

    public void SetIcon(BundleRewardType type) {
        sprite.SetSprite(userRewardIcons[(int)type]);
    }

}

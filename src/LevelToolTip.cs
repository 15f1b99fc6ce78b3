/*
 * Shows the player's level, current XP and the XP needed for the next level in a tooltip. Start
 * uses the assigned tooltip or, if there is none, instantiates one from the prefab as a child on
 * this object's layer. It then initializes the tooltip with a fixed local anchor and lifespan. An
 * instantiated tooltip is stored in _tooltip only when initialization calls back, so ShowToolTip
 * does nothing before that.
 */
using UnityEngine;
using BridaFen.Common.Singleton;
using GameDataModel;

public class LevelToolTip : MonoBehaviour
{
    [SerializeField] private BBTooltipController _tooltip;
    [SerializeField] private GameObject _tooltipPrefab;
    [SerializeField] private float _tooltipLifespan = 2.0f;

    private UserProfile _userProfile;

    private void Start()
    {
        _userProfile = UserProfileManager.instance.UserProfile;

        BBTooltipController tooltip = _tooltip;
        if (tooltip == null && _tooltipPrefab != null)
        {
            tooltip = ((GameObject)Instantiate(_tooltipPrefab)).GetComponent<BBTooltipController>();
            tooltip.transform.parent = transform;
            tooltip.gameObject.SetLayerRecursively(gameObject.layer);
        }

        if (tooltip != null)
        {
            // This is a position relative to the parent because isLocalPosition is set below.
            var parentAnchor = new Vector3(120, -60, -5);
            var model = BBTooltipController.CreateDataModel(null, parentAnchor , _tooltipLifespan);
            model.isLocalPosition = true;
            tooltip.Initialize(model ,
            _ =>
            {
                _tooltip = tooltip;
            });
        }
    }

    private void ShowToolTip()
    {
        // State is tested as bit flags. The tooltip is shown only when none of Showing, Shown or
        // Hiding is set, so calls made while it is visible or closing are ignored.
        if (_tooltip != null && (_tooltip.state & (ViewState.Showing | ViewState.Shown | ViewState.Hiding)) == 0)
        {
            string levelMessage = LocalizationManager.instance.Get("ui_level_txt") + " : ";
            string xpMessage = "\n" + LocalizationManager.instance.Get("ui_xp") + " : ";
            string nextLevelMessage = "\n" + LocalizationManager.instance.Get("ui_next_lvl") + " : ";

            // At or above the max level, all three lines end with the localized max marker instead
            // of numbers. Below it, the last line shows GetXPByLevel(level + 1); for example,
            // level 4 shows the XP for level 5.
            if (_userProfile.stats.level >= GameDataModelController.UserLevel.UserMaxLevel)
            {
                levelMessage += GameDataModelController.UserLevel.UserMaxLevel.ToString() + " " + LocalizationManager.instance.Get("ui_max");
                xpMessage += LocalizationManager.instance.Get("ui_max");
                nextLevelMessage += LocalizationManager.instance.Get("ui_max");
            }
            else
            {
                levelMessage += _userProfile.stats.level.ToString();
                xpMessage += _userProfile.stats.xp.ToString();
                nextLevelMessage += GameDataModelController.UserLevel.GetXPByLevel(_userProfile.stats.level + 1).ToString();
            }

            string toShowMessage = levelMessage + xpMessage + nextLevelMessage;
            _tooltip.model.message = toShowMessage;
            _tooltip.Show(null);
        }
    }
}

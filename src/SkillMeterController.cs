/*
 * Skill meter bar whose stand follows a unit class. Setting barType calls updateStand.
 */
using UnityEngine;

public class SkillMeterController : SimpleUIBar
{
    [SerializeField]
    protected UnitConstants.UnitClass _barType;
    [SerializeField]
    private SkillCasterColorDefinitions colorDefs;

    public UnitConstants.UnitClass barType
    {
        get
        {
            return _barType;
        }
        set
        {
            _barType = value;
            updateStand();
        }
    }

    /// <summary>
    /// The context menu lets the stand be refreshed from the inspector. A class with value 0 hides
    /// mainController; any other class shows it, tinted with the color colorDefs holds for that
    /// class.
    /// </summary>
    [ContextMenu("Update Stand")]
    protected void updateStand()
    {
        if (_barType != 0)
        {
            mainController.gameObject.SetActive(true);
            mainController.CurrentColor = colorDefs[_barType];
        }
        else
        {
            mainController.gameObject.SetActive(false);
        }
    }
}

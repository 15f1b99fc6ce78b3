using UnityEngine;

/// <summary>
/// Bar drawn by one sprite controller, sized to the bar's percentage on both sides; the colour is
/// the sprite's.
/// </summary>
public class SimpleUIBar : BaseUIBar {
    [SerializeField]
    protected Basetk2dSpriteController mainController;

    public override Color CurrentColor{
        get {
            return mainController.CurrentColor;
        }

        set {
            mainController.CurrentColor = value;
        }
    }

    protected override void updateView(){
        mainController.SetValuesPercent(GetPercentage(), GetPercentage());
    }
}

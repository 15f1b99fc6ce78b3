/*
 * Recolors a SimpleTextUIBar's text whenever the bar redraws, choosing from threshold/color pairs
 * by the bar's fill fraction. Discrete mode takes the color of the first pair whose threshold is
 * at or below the fraction, and keeps the current color if no pair matches. Gradient mode blends
 * that matching color with the color of the pair just before it in the list. Both modes stop at
 * the first match, so they rely on colorGradient being ordered from highest threshold down.
 */
using UnityEngine;

public class ColorChangerTextUIBar : MonoBehaviour {
    [SerializeField]
    protected SimpleTextUIBar          uibar;
    [SerializeField]
    protected bool                     useGradient = false;

    [SerializeField]
    protected FloatColorPair[]          colorGradient;

    protected float currentPercent;

    protected Color currentColor;
    protected Color firstColor;
    protected Color secondColor;

    void Awake(){
        uibar.updateCallback.Subscribe(checkColor);
    }

    protected void checkColor(){
        if(useGradient){
            applyContinuousColor();
        }else{
            applyDiscreteColor();
        }
    }

    protected void applyDiscreteColor(){
        currentPercent = uibar.GetPercentage();

        currentColor = uibar.DisplayTextMesh.color;

        // The break at the first match is why pairs must be listed from highest threshold down.
        for(int i = 0; i < colorGradient.Length; i++){
            if(colorGradient[i].first <= currentPercent){
                currentColor = colorGradient[i].second;
                break;
            }
        }

        uibar.DisplayTextMesh.color = currentColor;
    }

    protected void applyContinuousColor(){
        currentPercent = uibar.GetPercentage();

        secondColor = uibar.DisplayTextMesh.color;
        firstColor = uibar.DisplayTextMesh.color;

        float secondColorTreshold = 0;
        float firstColorTreshold = 0;

        for(int i = 0; i < colorGradient.Length; i++){
            if(colorGradient[i].first <= currentPercent){
                secondColor = colorGradient[i].second;
                secondColorTreshold = colorGradient[i].first;
                break;
            }else{
                firstColor = colorGradient[i].second;
                firstColorTreshold = colorGradient[i].first;
            }
        }

        // For pairs (0.5, green) then (0.2, red) and a fraction of 0.35, red becomes secondColor
        // at 0.2 and green becomes firstColor at 0.5, so (0.35-0.2)/(0.5-0.2) = 0.5 and the result
        // is halfway between them.
        float normalizedPercentual = (currentPercent - secondColorTreshold)/(firstColorTreshold - secondColorTreshold);
        uibar.DisplayTextMesh.color = Color.Lerp(secondColor, firstColor, normalizedPercentual);
    }    
}

/*
 * Queueable animation that fades a fog sprite and its level text together to zero alpha, then
 * plays the zone-unlock sound effect and reports completion. The sprite and the text come from a
 * FogController, taken either from the parameter dictionary or from the target object's
 * components. One of those two setup calls must happen before StartAnimation.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class FogFadeOutAnimation : QueueableAnimation {
    public static string FOG_CONTROLLER = "fogController";

    private tk2dSprite _fogSprite;
    private tk2dTextMesh _levelText;
    
    public float Alpha {
        get {
            return _fogSprite.color.a;
        }
        set {
            // Only alpha changes; each color keeps its own RGB, and a single tweened property
            // keeps sprite and text in step.
            _fogSprite.color = new Color(_fogSprite.color.r, _fogSprite.color.g, _fogSprite.color.b, value);
            _levelText.color = new Color(_levelText.color.r, _levelText.color.g, _levelText.color.b, value);
        }
    }

    public override void SetParameters(Dictionary<string, object> parameters) {
        FogController controller = (FogController)parameters[FOG_CONTROLLER];
        _fogSprite = controller.FogSprite;
        _levelText = controller.FogLevel;
        
        _animationDuration = (float)parameters[ANIMATION_DURATION];
    }

	public override void SetAnimTarget(GameObject target){
		FogController controller = target.GetComponent<FogController>();
        _fogSprite = controller.FogSprite;
        _levelText = controller.FogLevel;

        _target = target;
	}
	
    public override void StartAnimation() {
        TweenParms _mytweenParams = new TweenParms();
        // The sound starts before OnAnimationEnd, so it plays before the completion callback runs.
        _mytweenParams.Prop("Alpha", 0).OnComplete(delegate {
            playSound(); 
            OnAnimationEnd();
        });
        HOTween.To(this, _animationDuration, _mytweenParams);
    }

    private void playSound() {
		AudioController.PlaySFX(SFXClipType.ZoneUnlock);
	}
}

/*
 * Flashes a BaseUIBar to a blink color and back by tweening its CurrentColor with HOTween. Awake
 * records the bar's resting color and subscribes to the bar's update, max or min callbacks as
 * configured. Each callback schedules a blink a tenth of a second later, optionally only when the
 * bar is decreasing. A tween starts only if none is running, and when it completes or StopBlinking
 * is called the stored resting color is written back.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;

public class BlinkUIBar : MonoBehaviour {
    
	[SerializeField]
	private bool 				decreaseOnly = true;
	[SerializeField]
	private bool 				onUpdate = true;
	[SerializeField]
	private bool 				onMax = false;
	[SerializeField]
	private bool 				onMin = false;
	[SerializeField]
    private BaseUIBar           uibar;
	[SerializeField]
    private TweenParamsContainer tweenParam;
	[SerializeField]
	private Color				blinkColor = Color.red;
	
	private Tweener 			tween = null;
	private Color 				firstColor;
	
    void Awake(){
        if(uibar == null){
            uibar = gameObject.GetComponent<BaseUIBar>();
        }
		
		// The resting color is captured once; if the bar's color later changes,
		// CaptureCurrentColor or the CurrentColor setter must update it, or the end of a blink
		// restores the old color.
		firstColor = uibar.CurrentColor;
		
		if(onUpdate){
			// Going through the getter creates the callback manager if needed, so BaseUIBar will
			// actually fire it.
			uibar.updateCallback.Subscribe(blink);
		}
		
		if(onMax){
			uibar.maxCallback.Subscribe(blink);
		}
		
		if(onMin){
			uibar.minCallback.Subscribe(blink);
		}
	}

    public Color CurrentColor{
        get {
            return firstColor;
        }

        set {
            firstColor = value;
        }
    }

    public Color CaptureCurrentColor(){
        firstColor = uibar.CurrentColor;
        return firstColor;
    }
    
	public Color ColorToBlink{
		get{return blinkColor;}
		set{blinkColor = value;}
	}
	
	[ContextMenu("Trigger Blink")]	
	public void TriggerBlink(){
		doBlink();
	}
	
	[ContextMenu("Stop Blink")]
	public void StopBlinking(){
		if(tween != null){
			tween.Kill();
			tween = null;
		}
		onBlinkFinished();
	}
	
	protected void blink(){
		//Only for bar that decrease
		if(decreaseOnly && !uibar.isDecreasing){
			return;
		}
		//Using invoke because value change after listener
		Invoke("doBlink",0.1f);
	}
    
	private void doBlink(){
		if(tween == null || tween.isEmpty){
			TweenParms _tween = new TweenParms();
			TweenParamsContainer.ApplyTo(_tween, tweenParam);
                
			// HOTween finds the bar's CurrentColor property by this name and tweens it toward
			// blinkColor over tweenParam.duration; the remaining settings come from tweenParam.
			_tween.Prop("CurrentColor", blinkColor);
			_tween.OnComplete(onBlinkFinished);
                
			tween = Holoville.HOTween.HOTween.To(uibar, tweenParam.duration , _tween);
		}
	}
	
	private void onBlinkFinished(){
		uibar.CurrentColor = firstColor;
	}
}

/*
 * Makes an object bob by tweening its localPosition to a random height above its current one in an
 * endless yoyo loop. The first play creates the tween. Later plays reverse the existing tween,
 * then point it at a new random height and restart it, so one Tweener is reused. Stopping rewinds
 * it to the start position, and Awake fixes the delay, length and easing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class JumpAnimation : BaseHotweenAnimation {

    [SerializeField]
    protected Vector2 rangeY = new Vector2(0,10);

    protected float positionX;
    protected float positionY;
    protected float positionZ;
    protected Vector3 newPosition = new Vector3();

    void Awake(){
        animationDelay = 0;
        animationTime = 0.25f;
        tweenEaseType = Holoville.HOTween.EaseType.EaseInOutCirc;
    }

    protected override IEnumerator doPlayAnimation(){

        if(tw != null){
            // The existing tween is reversed and one frame passes before localPosition is sampled
            // for the new base height.
            tw.PlayBackwards();
            yield return CommonWaitForSeconds.waitZero;
        }

        positionX = localPosition.x;
        // For rangeY (0,10) and a current y of 3, the target y lies between 3 and 13, while x and
        // z are kept.
        positionY = localPosition.y + Random.Range(rangeY.x,rangeY.y);
        positionZ = localPosition.z;

        yield return CommonWaitForSeconds.waitZero;        

        newPosition.Set(positionX,positionY,positionZ);
        tParams.Prop("localPosition", newPosition);
        if(tw == null){
            tw = Holoville.HOTween.HOTween.To(this, animationTime, tParams);
            // A loops value of -1 repeats without end, and Yoyo alternates up and down;
            // autoKillOnComplete false keeps the tween alive so later plays can reuse it.
            tw.loops = -1;
            tw.loopType = Holoville.HOTween.LoopType.Yoyo;
            tw.autoKillOnComplete = false;
            tw.ApplyCallback(Holoville.HOTween.CallbackType.OnComplete, () => onCompleteCallback());
            yield return CommonWaitForSeconds.waitZero;
        }else{
            tw.ResetAndChangeParms(Holoville.HOTween.TweenType.To, animationTime, tParams);
            tw.loops = -1;
            tw.loopType = Holoville.HOTween.LoopType.Yoyo;
            tw.autoKillOnComplete = false;
            tw.ApplyCallback(Holoville.HOTween.CallbackType.OnComplete, () => onCompleteCallback());
            yield return CommonWaitForSeconds.waitZero;
            tw.Play();
        }
        yield break;
    }

    protected override IEnumerator doStopAnimation(){
        tw.Rewind();
        yield break;
    }

    protected void onCompleteCallback(){
        isPlaying = false;
    }
}

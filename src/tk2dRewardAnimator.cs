/*
 * Runs the same three-color path as the alpha animator on two tk2d sprites, each with its own
 * start, middle and end colors. All four tweens go into one HOTween sequence, so they play one
 * after another: for each leg, the first sprite and then the second. TweenFrom snaps both sprites
 * to their end colors and walks the path backwards.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class tk2dRewardAnimator : MonoBehaviour {
    [SerializeField]
    private Color startColor;
    [SerializeField]
    private Color middleColor;
    [SerializeField]
    private Color endColor;
    [SerializeField]
    private Color sprite2StartColor;
    [SerializeField]
    private Color sprite2MiddleColor;
    [SerializeField]
    private Color sprite2EndColor;
    [SerializeField]
    private TweenParamsContainer startParam;
    [SerializeField]
    private TweenParamsContainer middleParam;
    [SerializeField]
    private tk2dBaseSprite sprite;
    [SerializeField]
    private tk2dBaseSprite sprite2;

    [ContextMenu("Tween To - Play Only")]
    public void TweenTo() {
        // Both sprites are set to their start colors before the sequence is built.
        sprite.color = startColor;
        sprite2.color = sprite2StartColor;
        Sequence seq = new Sequence();
        TweenParms parm = new TweenParms();
        TweenParamsContainer.ApplyTo(parm, startParam);
        seq.Append(HOTween.To(sprite, startParam.duration, parm.Prop("color", middleColor)
            ));
        // The second sprite's leg uses the same duration as the first sprite's, but starts only
        // after that one finishes.
        seq.Append(HOTween.To(sprite2, startParam.duration, parm.Prop("color", sprite2MiddleColor)));
        TweenParms parm2 = new TweenParms();
        TweenParamsContainer.ApplyTo(parm2, middleParam);
        seq.Append(HOTween.To(sprite, middleParam.duration, parm2.Prop("color", endColor)));
        seq.Append(HOTween.To(sprite2, middleParam.duration, parm2.Prop("color", sprite2EndColor)));
        seq.Play();
    }

    [ContextMenu("Tween From - Play Only")]
    public void TweenFrom() {
        sprite.color = endColor;
        sprite2.color = sprite2EndColor;
        Sequence seq = new Sequence();
        TweenParms parm = new TweenParms();
        // The backward path times its first leg by middleParam and its second by startParam,
        // mirroring TweenTo.
        TweenParamsContainer.ApplyTo(parm, middleParam);
        seq.Append(HOTween.To(sprite, middleParam.duration, parm.Prop("color", middleColor)
            ));
        seq.Append(HOTween.To(sprite2, middleParam.duration, parm.Prop("color", sprite2MiddleColor)));
        TweenParms parm2 = new TweenParms();
        TweenParamsContainer.ApplyTo(parm2, startParam);
        seq.Append(HOTween.To(sprite, startParam.duration, parm2.Prop("color", startColor)));
        seq.Append(HOTween.To(sprite2, startParam.duration, parm2.Prop("color", sprite2StartColor)));
        seq.Play();
    }

    /// <summary>
    /// Only the first sprite's colors have setters. The second sprite's colors come from the
    /// inspector alone.
    /// </summary>
    public void SetStartColor(Color color) {
        startColor = color;
    }

    public void SetMiddleColor(Color color) {
        middleColor = color;
    }

    public void SetEndColor(Color color) {
        endColor = color;
    }
}

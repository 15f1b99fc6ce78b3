/*
 * Fades a tk2d sprite's color through three inspector colors using HOTween sequences. TweenTo goes
 * start, middle, end; TweenFrom runs the same path backwards. The sprite is found in Awake, so the
 * tween methods must not run before it.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class tk2dAlphaAnimator : MonoBehaviour {
    [SerializeField]
    private Color startColor;
    [SerializeField]
    private Color middleColor;
    [SerializeField]
    private Color endColor;
    [SerializeField]
    private TweenParamsContainer startParam;
    [SerializeField]
    private TweenParamsContainer middleParam;
    private tk2dBaseSprite sprite;

    private void Awake() {
        sprite = gameObject.FindComponent<tk2dBaseSprite>();
    }

    [ContextMenu("Tween To - Play Only")]
    public void TweenTo() {
        // Snapping to the start color first makes the sequence begin from a known color, whatever
        // was shown before.
        sprite.color = startColor;
        // Tweens appended to a Sequence run one after another, so the second leg begins when the
        // first ends.
        Sequence seq = new Sequence();
        TweenParms parm = new TweenParms();
        TweenParamsContainer.ApplyTo(parm, startParam);
        seq.Append(HOTween.To(sprite, startParam.duration, parm.Prop("color", middleColor)
            ));
        TweenParms parm2 = new TweenParms();
        TweenParamsContainer.ApplyTo(parm2, middleParam);
        seq.Append(HOTween.To(sprite, middleParam.duration, parm2.Prop("color", endColor)));
        seq.Play();
    }

    [ContextMenu("Tween From - Play Only")]
    public void TweenFrom() {
        sprite.color = endColor;
        Sequence seq = new Sequence();
        TweenParms parm = new TweenParms();
        // The reverse path uses middleParam for its first leg and startParam for its second, so
        // each leg keeps the same timing as in TweenTo.
        TweenParamsContainer.ApplyTo(parm, middleParam);
        seq.Append(HOTween.To(sprite, middleParam.duration, parm.Prop("color", middleColor)
            ));
        TweenParms parm2 = new TweenParms();
        TweenParamsContainer.ApplyTo(parm2, startParam);
        seq.Append(HOTween.To(sprite, startParam.duration, parm2.Prop("color", startColor)));
        seq.Play();
    }

    /// <summary>
    /// The setters change only the fields. A sequence already playing keeps the colors it was built
    /// with.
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

/*
 * Shows a damage number and moves it to a landing point, either by playing an Animator state or,
 * when no Animator is set, by a HOTween on localPosition. Callers set the value and target with
 * SetDamage and SetPositions, or pass the value to ShowDamage(float). They may also register a
 * landing callback. ApplyScale rescales the stored target, so it must come after SetPositions,
 * which would overwrite it. Speed changes multiply saved base speeds of the animator and tween by
 * the time scale.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class TextDamageFX : BaseDamageFX
{
    #region Serialized fields
    [SerializeField]
    protected tk2dTextMesh textLabel;

    [SerializeField]
    protected string animationName;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private TweenParamsContainer movementParams;
    #endregion

    private Tweener tween;
    private float damage;
    private Vector3 localFinalPosition;
    private Action<TextDamageFX> onLandingCallback;

    #region Current speed handling
    private float originalAnimatorSpeed = 1.0f;
    private float originalTweenSpeed = 1.0f;
    #endregion

    #region Public methods

    public void SetDamage(float damage)
    {
        this.damage = damage;
    }

    public void ShowDamage(float damage, Action callback = null)
    {
        this.SetDamage(damage);
        this.ShowDamage(callback);
    }

    public void SetLandingCallback(Action<TextDamageFX> callback)
    {
        this.onLandingCallback = callback;
    }

    public override void ShowDamage(Action callback = null)
    {
        this.textLabel.gameObject.SetActive(true);
        // Floors rather than rounds: 12.9 shows "12" and -0.5 shows "-1".
        var damage = Mathf.FloorToInt(this.damage);
        this.textLabel.text = string.Empty + damage;
        this.textLabel.Commit();
        this._callback = callback;
        this.doAnimate();
    }

    public void SetPositions(Vector3 final)
    {
        this.localFinalPosition = final;
    }
    public override void ApplyScale(Vector3 scale)
    {
        // A later SetPositions replaces the scaled target.
        this.localFinalPosition = this.localFinalPosition.Times(scale);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Determines whetver an animation controls the movement
    /// or if there is no animator and the class can use tweening
    /// to implement it.
    /// </summary>
    private void doAnimate()
    {
        // With an Animator the clip drives the motion and no tween is made, so tween stays null
        // and speed handling touches only the animator.
        if (this.animator != null)
        {
            this.animator.Play(this.animationName);
            return;
        }

        this.doMove();
    }

    private void doMove()
    {
        var tweenParams = new TweenParms();
        TweenParamsContainer.ApplyTo(tweenParams, this.movementParams);
        tweenParams.Prop("localPosition", this.localFinalPosition);
        if (this.animator == null)
        {
            tweenParams.OnComplete(this.onAnimationFinish);
        }

        // Kept so that saveOriginalSpeeds and OnSpeedChange can read and rescale it.
        this.tween = HOTween.To(this.transform, this.movementParams.duration, tweenParams);
    }

    protected void playBurst()
    {
        // The burst object is shown for its play and hidden again by onBurstCompleted.
        this.player.gameObject.SetActive(true);
        this.player.SetOnCompleteAction(this.onBurstCompleted);
        this.player.PlayFirst(null);
    }

    protected void onLanding()
    {
        // Passes this instance so one handler can serve many labels.
        if (this.onLandingCallback != null)
        {
            this.onLandingCallback(this);
        }
    }

    private void callOnAnimationFinish()
    {
        this.onAnimationFinish();
    }

    private void onBurstCompleted()
    {
        this.player.gameObject.SetActive(false);
    }

    protected override void saveOriginalSpeeds()
    {
        if (this.animator != null)
        {
            this.originalAnimatorSpeed = this.animator.speed;
        }

        if (this.tween != null && !this.tween.isEmpty)
        {
            this.originalTweenSpeed = this.tween.timeScale;
        }
    }

    protected override void OnSpeedChange(float timeScale)
    {
        base.OnSpeedChange(timeScale);

        if (this.animator != null)
        {
            // Scales from the saved base, not the current speed, so changes don't compound: base 1
            // with scale 0.5 gives 0.5, then scale 2 gives 2 rather than 1.
            this.animator.speed = this.originalAnimatorSpeed * timeScale;
        }

        if (this.tween != null && !this.tween.isEmpty)
        {
            this.tween.timeScale = this.originalTweenSpeed * timeScale;
        }
    }

    #endregion
}

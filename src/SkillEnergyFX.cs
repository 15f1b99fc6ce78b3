/*
 * Flies an energy token from where it spawns to a target given by SetPosition, as a three-step
 * HOTween sequence started by ShowDamage. Move attaches a tinted particle trail and sets a fixed
 * local Z. It then grows the token, flies and shrinks it to the target, and fades sprite and text
 * out. The tweens reach the Position, LocalScale and SpriteColor properties by name, so those
 * property names must stay as written. The caller's callback runs when the fade ends.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class SkillEnergyFX : BaseDamageFX
{
    /// <summary>
    /// Written into the local Z at the start of every Move.
    /// </summary>
    [SerializeField] private float defaultZ = -300.0f;

    [SerializeField]
    private TweenParamsContainer growParams;

    [SerializeField]
    private TweenParamsContainer movementParams;

    [SerializeField]
    private TweenParamsContainer fadeParams;

    [SerializeField]
    private tk2dSprite sprite;

    [SerializeField]
    private tk2dTextMesh pieceText;

    [SerializeField]
    private GameObject trailPrefab;

    [SerializeField]
    private Color color;

    #region Private members
    /// <summary>
    /// World-space target read when Move builds its sequence, so SetPosition must come first;
    /// unset, it is the origin.
    /// </summary>
    private Vector3 finalPosition;
    #endregion

    public override void ShowDamage(Action callback)
    {
        Move(callback);
    }

    #region Public methods
    public void SetPosition(Vector3 final)
    {
        this.finalPosition = final;
    }

    public void SetText(string text)
    {
        pieceText.text = text;
        // Commit rebuilds the tk2d text mesh so the new text appears.
        pieceText.Commit();
    }

    public void Move(Action callback = null)
    {
        var trailObject = this.InstantiateZero(trailPrefab, this.gameObject);
        var particle = trailObject.GetComponent<ParticleSystem>();
        // The trail particles take the same tint as the inspector colour.
        particle.startColor = this.color;

        transform.localPosition = transform.localPosition.NewZ(defaultZ);

        var sequence = new Sequence();

        var growTweenParams = new TweenParms();
        TweenParamsContainer.ApplyTo(growTweenParams, this.growParams);
        {
            // Absolute target: whatever the current scale, the token ends this step at 1.5 by 1.5
            // with Z scale 1.
            growTweenParams.Prop("LocalScale", new Vector3(1.5f, 1.5f, 1.0f));
            growTweenParams.OnComplete(() =>
            {
                AudioController.PlaySFX(SFXClipType.OnColourGain);
            });
        }

        sequence.Append(HOTween.To(this, this.growParams.duration, growTweenParams));

        var moveTweenParams = new TweenParms();
        TweenParamsContainer.ApplyTo(moveTweenParams, this.movementParams);
        {
            // Keeps the current world Z so the flight stays at the depth set above while shrinking
            // to 0.6.
            moveTweenParams.Prop("Position", this.finalPosition.NewZ(transform.position.z));
            moveTweenParams.Prop("LocalScale", new Vector3(0.6f, 0.6f, 1.0f));
            moveTweenParams.OnComplete(() =>
            {
                AudioController.PlaySFX(SFXClipType.OnColourGain);
            });
        }

        sequence.Append(HOTween.To(this, this.movementParams.duration, moveTweenParams));

        var visibleTweenParams = new TweenParms();
        TweenParamsContainer.ApplyTo(visibleTweenParams, this.fadeParams);
        {
            // Only alpha changes; the SpriteColor setter copies it to the text, so both fade
            // together.
            visibleTweenParams.Prop("SpriteColor", SpriteColor.NewAlpha(0f));
            visibleTweenParams.OnComplete(() =>
            {
                // The caller's callback runs before onAnimationFinish.
                if (callback != null)
                {
                    callback();
                }
                this.onAnimationFinish();
            });
        }

        sequence.Append(HOTween.To(this, this.fadeParams.duration, visibleTweenParams));

        // Steps run back to back, so the total time is the sum of the three durations.
        sequence.Play();

    }

    #endregion

    #region Public Properties

    public Vector3 Position
    {
        get
        {
            return this.transform.position;
        }

        set
        {
            this.transform.position = value;
        }
    }

    public Vector3 LocalScale
    {
        get
        {
            return this.transform.localScale;
        }

        set
        {
            this.transform.localScale = value;
        }
    }

    public Color SpriteColor
    {
        get
        {
            return this.sprite.color;
        }

        set
        {
            this.sprite.color = value;
            // The text takes only the alpha and keeps its own colour.
            this.pieceText.color = this.pieceText.color.NewAlpha(value.a);
        }

    }
    #endregion
}

/*
 * Shows an integer on a tk2dTextMesh, optionally through a localization format, and counts it
 * toward a target at a constant rate over a given time. AnimateParams sets shared fields and
 * starts the NumberAnimation coroutine. That coroutine steps the float currentValue, writes its
 * floored value and fires the callbacks. A call made while an animation is running only retargets
 * the running loop and adds another scale pulse. Pulses scale the transform along a curve and are
 * spread evenly over the animation time.
 */
using BridaFen.Common.Singleton;
using System;
using System.Collections;
using UnityEngine;

///----------------------------------------------------------------------
/// Callback example
/// 
/// NumberTextAnimation numberAnimation;
/// 
/// void Awake(){
/// numberAnimation = billingDiamonds.GetComponent<NumberTextAnimation>();
///}
/// 
///numberAnimation.AnimateParams(received, 0, 1000, () =>
///{
/// Debug.LogError("Finished !");
///});
///
///----------------------------------------------------------------------

[RequireComponent(typeof(tk2dTextMesh))]
public class NumberTextAnimation : MonoBehaviour
{
    #region Private

    float nextTextUpdate;
    float rateUpdateValue;

    tk2dTextMesh value;

    int animateFrom, animateTo;

    bool isNegative;

    [SerializeField]
    public Color redZero = Color.red;

    bool numberAnimationRunning;
    bool animateUp;
    bool animateDown;
    /// <summary>
    /// Fractional progress of the count; the text always shows its floor.
    /// </summary>
    float currentValue;
    /// <summary>
    /// The integer last written to the text. The per-update callback fires only when the floored
    /// value differs from it.
    /// </summary>
    int lastValue;
    /// <summary>
    /// Seconds waited between steps; each step adds the rate times Time.deltaTime.
    /// </summary>
    float rateUpdateTime = 0.005f;
    Color defaultColor;

    [SerializeField]
    Color animationColor = Color.green;

    [SerializeField]
    bool animateColor;

    #endregion

    #region Changes

    [SerializeField]
    int _pulseCount;

    [SerializeField]
    AnimationCurve _pulseAnimation;

    [SerializeField]
    string _localization;

    Vector3 _initialScale;
    float _pulseDuration;

    public string localization
    {
        get { return _localization; }
        // Redraws the current value at once in the new format.
        set
        {
            _localization = value;
            SetValue(currentValue);
        }
    }
    #endregion

    #region Initialization

    void Awake()
    {
        value = GetComponent<tk2dTextMesh>();
        SetValue(currentValue);
        defaultColor = value.color;

        _initialScale = transform.localScale;
    }

    void OnEnable()
    {
        if (value != null)
        {
            SetValue(currentValue);
        }
    }

    public void SetCurrentValue(int value)
    {
        currentValue = value;
        if (this.value != null)
        {
            SetValue(currentValue);
        }
    }

    /// <summary>
    /// Jumps to the target and clears the running flag, so the next AnimateParams starts a fresh
    /// loop. OnEnable then redraws the value.
    /// </summary>
    void OnDisable()
    {
        if (numberAnimationRunning)
        {
            currentValue = animateTo;
            numberAnimationRunning = false;
            isNegative = false;
        }
    }

    #endregion

    #region UpdateValues

    /// <summary>
    /// Floors the value, so 12.9 shows as 12 and -0.5 as -1.
    /// </summary>
    void SetValue(float value)
    {
        SetValue(Mathf.FloorToInt(value));
    }

    #endregion

    void SetValue(int value)
    {
        if (string.IsNullOrEmpty(_localization))
        {
            this.value.text = value.ToString();     
        }
        else
        {
            this.value.text = LocalizationManager.instance.Get(_localization, value);
        }

        lastValue = value;
    }

    /// <summary>
    /// A negative from is shown as its absolute value, tinted redZero and started after a
    /// one-second delay. For example, from -50 to 0 counts 50 down to 0 in red. If from equals to,
    /// the loop never steps and the callback fires straight away.
    /// </summary>
    public void AnimateParams(int to, int? from = null, int milliseconds = 500, Action callback = null, Action perUpdateCallback = null)
    {
        animateTo = to;
        if (!from.HasValue)
        {
            animateFrom = Mathf.FloorToInt(currentValue);
        }
        else
        {
            if (from.Value < 0)
            {
                isNegative = true;
                animateFrom = Mathf.Abs(from.Value);
            }
            else
            {
                animateFrom = from.Value;
            }
        }
        currentValue = animateFrom;
        SetValue(animateFrom);

        // Units per second. Going from 0 to 1000 over 500 ms gives 1000 / 0.5 = 2000, so a 0.02 s
        // frame advances the count by 40.
        rateUpdateValue = Mathf.Abs(animateTo - animateFrom) / (milliseconds / 1000.0f);

        // With 500 ms and 2 pulses each pulse lasts 0.25 s; with no pulses the duration is 0.
        _pulseDuration = _pulseCount > 0 ? milliseconds / 1000f / _pulseCount : 0;

        // When from equals to, the direction flags keep their values from the previous call.
        if (animateFrom > animateTo)
        {
            animateUp = false;
            animateDown = true;
        }
        else if (animateFrom < animateTo)
        {
            animateUp = true;
            animateDown = false;
        }

        if (isNegative)
        {
            StartCoroutine(NumberAnimation(1.0f, callback, perUpdateCallback));
        }
        else
        {
            StartCoroutine(NumberAnimation(0.0f, callback, perUpdateCallback));
        }
    }

    #region Coroutines

    IEnumerator NumberAnimation(float delay, Action callback, Action updateCallback)
    {
        // Only one loop runs at a time. It reads animateTo and the rate afresh on each step, so a
        // new call retargets the count mid-way.
        if (!numberAnimationRunning)
        {
            numberAnimationRunning = true;

            if (delay > 0.0f)
            {
                yield return new WaitForSeconds(delay);
            }

            StartCoroutine(PulseCoroutine(_pulseCount, _pulseDuration));

            while (currentValue != animateTo)
            {
                if (isNegative)
                {
                    value.color = redZero;
                }
                else if(animateColor)
                {
                    value.color = animationColor;
                }

                if (animateUp)
                {
                    currentValue += rateUpdateValue * Time.deltaTime;
                }

                if (animateDown)
                {
                    currentValue -= rateUpdateValue * Time.deltaTime;
                }

                // Clamping makes the float exactly equal to animateTo, which is what lets the
                // while condition end.
                if (animateUp && currentValue > animateTo)
                {
                    currentValue = animateTo;
                }

                if (animateDown && currentValue < animateTo)
                {
                    currentValue = animateTo;
                }

                // Runs before SetValue updates lastValue, so it fires only when the displayed
                // integer is about to change.
                if (updateCallback != null && Mathf.FloorToInt(currentValue) != lastValue)
                {
                    updateCallback();
                }

                SetValue(currentValue);

                yield return new WaitForSeconds(rateUpdateTime);
            }
            numberAnimationRunning = false;
            isNegative = false;

            if (animateColor)
            {
                value.color = defaultColor;
            }

            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            StartCoroutine(PulseCoroutine(_pulseCount, _pulseDuration));
        }
    }

    /// <summary>
    /// Each pulse maps elapsed time to 0..1 along the curve and scales x and y from the scale saved
    /// in Awake. Z is left as it is, and the original scale is restored at the end.
    /// </summary>
    IEnumerator PulseCoroutine(int pulseCount, float pulseDuration)
    {
        if (pulseCount <= 0)
        {
            yield break;
        }

        for (int i = 0; i < pulseCount; ++i)
        {
            var pulseStart = Time.time;
            while (Time.time - pulseStart < pulseDuration)
            {
                var time = (Time.time - pulseStart) / pulseDuration;
                var factor = _pulseAnimation.Evaluate(time);

                var scale = _initialScale;
                scale.x *= factor;
                scale.y *= factor;

                transform.localScale = scale;

                yield return null;
            }
        }

        transform.localScale = _initialScale;
    }
    #endregion
}

/*
 * Scales its transform in x and y along a curve for the given number of pulses, each lasting
 * pulseDuration seconds, relative to the scale captured in Awake. It then restores that scale and
 * invokes the optional callback.
 */
using UnityEngine;
using System.Collections;
using System;

public class PulseAnimation : MonoBehaviour
{
    #region Fields
    [SerializeField]
    AnimationCurve _pulseAnimation;

    Vector3 _initialScale;
    float _pulseDuration;
    #endregion

    #region Mono
    void Awake()
    {
        _initialScale = transform.localScale;
    }
    #endregion

    #region Methods
    public void Pulse(int pulseCount, float pulseDuration, Action callback = null)
    {
        StartCoroutine(PulseCoroutine(pulseCount, pulseDuration, callback));
    }
    #endregion

    #region Coroutines
    IEnumerator PulseCoroutine(int pulseCount, float pulseDuration, Action callback = null)
    {
        // With zero or negative pulses the coroutine ends at once, so the callback is never
        // invoked.
        if (pulseCount <= 0)
        {
            yield break;
        }

        

        for (int i = 0; i < pulseCount; ++i)
        {
            var pulseStart = Time.time;
            while (Time.time - pulseStart < pulseDuration)
            {
                // Normalized time within the current pulse: 0.1 s into a 0.4 s pulse samples the
                // curve at 0.25.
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

        if (callback != null)
        {
            callback();
        }
    }
    #endregion
}

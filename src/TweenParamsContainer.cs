using System;
using Holoville.HOTween;

/// <summary>
/// Tween settings set in the inspector. The caller reads duration for HOTween.To and lets ApplyTo
/// put the rest on its TweenParms before adding its own properties and callbacks.
/// </summary>
[Serializable]
public class TweenParamsContainer
{
    public float duration = 1f;
    public EaseType easeType = EaseType.Linear;
    public float delay;

    public static void ApplyTo(TweenParms parms, TweenParamsContainer container)
    {
        parms.Ease(container.easeType);
        parms.Delay(container.delay);
    }
}

// Stand-in for HOTween (Holoville.HOTween): the enums the game's scripts name (ease curves, loop kinds,
// callback kinds, tween kinds).
namespace Holoville.HOTween
{
    /// <summary>Ease curves; the curve of each is in Core.Easing. A TweenParms without Ease uses EaseOutQuad.</summary>
    public enum EaseType
    {
        Linear,
        EaseOutQuad,
        EaseInOutCirc,
        EaseInBack,
        EaseOutBack
    }

    /// <summary>
    /// How a tween with more than one loop repeats: Restart jumps back to the start, Yoyo plays every other loop
    /// backwards, YoyoInverse does so with the ease curve inverted.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo,
        YoyoInverse
    }

    public enum CallbackType
    {
        OnComplete
    }

    public enum TweenType
    {
        To
    }
}

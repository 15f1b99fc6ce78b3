using UnityEngine;

public static class AnimationExtensions 
{
    /// <summary>
    /// Will Pause an animation (by setting offsets in the Speed) 
    /// </summary>
    /// <param name="animation"></param>
    /// <param name="pause"></param>
    public static void Pause(this Animation animation, bool pause)
    {
        foreach (AnimationState animationState in animation)
        {
            if (pause)
                animationState.speed = 0;
            else 
                animationState.speed = 1;
        }
    }

    /// <summary>
    /// Testing if any of the animations are still playing.
    /// For a synchronous circumstance you may want to use Animation.IsFinished
    /// </summary>
    /// <param name="animation"></param>
    /// <returns></returns>
    public static bool AreAnyPlaying(this Animation animation)
    {
        foreach (AnimationState animationState in animation)
        {
            if (animation.IsPlaying(animationState.name))
                return true;
        }
        return false;
    }
    
    /// <summary>
    /// Testing if any of the animations time has reached its length (finished)
    /// This will only work under a synchrous circumstance.
    /// </summary>
    /// <param name="animation"></param>
    /// <returns></returns>
    public static bool IsFinished(this Animation animation)
    {
        foreach (AnimationState animationState in animation)
        {
            if (animationState.time >= animationState.length)
                return true;
        }
        return false;
    }
}

/*
 * Serializable pair of an animation name and its loop flag.
 */
using System;

namespace BridaFen.Animations.Player
{
    [System.Serializable]
    public class AnimationSet
    {
        public string AnimationName;
        public bool Loop;
    }
}

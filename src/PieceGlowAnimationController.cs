/*
 * Holds inspector data for a piece glow: a tk2d animator, a Spine skeleton, an animation name and
 * a flag.
 */
using UnityEngine;
using Holoville.HOTween;
using LinqTools;


public class PieceGlowAnimationController : MonoBehaviour
{
    [SerializeField] protected tk2dSpriteAnimator animator = default(tk2dSpriteAnimator);

    [SerializeField] protected SkeletonAnimation spineAnimator;

    [SerializeField] public string animationName;

    [SerializeField] public bool waitForSpine = true;
}

/*
 * Glow effect: Awake clones the object's sprite into a half-transparent copy under the same
 * parent. Playing loops tweens that fade that copy's alpha to zero and grow its scale by per-axis
 * factors. When animatePosition is set, another tween pushes its local position outward by the
 * same factors. The tweens are built once and kept alive, so later plays rewind and resume them
 * rather than building new ones.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class GlowHA : BaseHotweenAnimation
{
	protected Tweener shadowScaleTw;
	protected Tweener shadowPositionTw;

	[SerializeField]
	protected bool animatePosition = true;
	[SerializeField]
	protected float scaleXFactor = (1.2f);
	[SerializeField]
	protected float scaleYFactor = (1.05f);
	[SerializeField]
	protected float scaleZFactor = (1.05f);

	[SerializeField]
	protected Color shadowColor;
	[SerializeField]
	protected GameObject shadowObject;
	[SerializeField]
	protected tk2dBaseSprite shadow;

	protected TweenParms scaleTParams = new TweenParms();
	protected TweenParms positionTParams = new TweenParms();

	/// <summary>
	/// Static so it is visible to the Awake of the component copied along with the sprite, while
	/// Instantiate is still running.
	/// </summary>
	private static bool isCloning;

	private void Awake()
	{
		if (isCloning)
		{
			// The copy made by Instantiate carries a GlowHA too; it removes itself so the clone
			// does not clone itself again.
			enabled = false;
			Destroy(this);
			return;
		}

		animationDelay = 0f;
		animationTime = 2f;
		tweenEaseType = EaseType.EaseOutBack;

		tk2dBaseSprite sprite = gameObject.GetComponent<tk2dBaseSprite>();
		if (sprite == null)
			sprite = gameObject.GetComponentInChildren<tk2dBaseSprite>();

		isCloning = true;
		// The finally resets the flag even if Instantiate throws, otherwise every later GlowHA
		// would destroy itself in Awake.
		try
		{
			shadowObject = Instantiate(sprite.gameObject) as GameObject;
		}
		finally
		{
			isCloning = false;
		}
		shadowObject.transform.parent = sprite.gameObject.transform.parent;
		shadow = shadowObject.GetComponent<tk2dBaseSprite>();

		shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, shadow.color.a * 0.5f);
		shadowObject.transform.localScale = Vector3.one;
		shadowObject.transform.localPosition = sprite.transform.localPosition;
		shadowColor = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0f);
	}

	public Vector3 ShadowScale
	{
		get { return shadowObject.transform.localScale; }
		set { shadowObject.transform.localScale = value; }
	}

	public Vector3 ShadowPosition
	{
		get { return shadowObject.transform.localPosition; }
		set { shadowObject.transform.localPosition = value; }
	}

	protected override IEnumerator doPlayAnimation()
	{
		if (tw != null)
			tw.Rewind();

		if (shadowScaleTw != null)
			shadowScaleTw.Rewind();

		if (shadowPositionTw != null)
			shadowPositionTw.Rewind();

		if (tw == null)
		{
			tParams.Prop("color", shadowColor);
			tw = HOTween.To(shadow, animationTime, tParams);
			tw.loops = -1;
			tw.loopType = LoopType.Restart;
			tw.autoKillOnComplete = false;

			// Targets are relative to the values at first play: a ShadowScale of (1, 1, 1) gives
			// (1.2, 1.05, 1.05) with the default factors.
			float scaleX = ShadowScale.x * scaleXFactor;
			float scaleY = ShadowScale.y * scaleYFactor;
			float scaleZ = ShadowScale.z * scaleZFactor;
			scaleTParams.Prop("ShadowScale", new Vector3(scaleX, scaleY, scaleZ));
			shadowScaleTw = HOTween.To(this, animationTime, scaleTParams);
			shadowScaleTw.loops = -1;
			shadowScaleTw.loopType = LoopType.Restart;
			shadowScaleTw.autoKillOnComplete = false;

			if (animatePosition)
			{
				// Scaling the position moves the copy away from the parent's origin; at (10, 20,
				// 0) it heads for (12, 21, 0), and a copy at the origin does not move.
				float positionX = ShadowPosition.x * scaleXFactor;
				float positionY = ShadowPosition.y * scaleYFactor;
				float positionZ = ShadowPosition.z * scaleZFactor;
				positionTParams.Prop("ShadowPosition", new Vector3(positionX, positionY, positionZ));
				shadowPositionTw = HOTween.To(this, animationTime, positionTParams);
				shadowPositionTw.loops = -1;
				shadowPositionTw.loopType = LoopType.Restart;
				shadowPositionTw.autoKillOnComplete = false;
			}

			yield return CommonWaitForSeconds.waitZero;
		}
		else
		{
			tw.Play();
			shadowScaleTw.Play();
			if (shadowPositionTw != null)
				shadowPositionTw.Play();
		}
	}

	protected override IEnumerator doStopAnimation()
	{
		tw.Rewind();
		shadowScaleTw.Rewind();
		if (shadowPositionTw != null)
			shadowPositionTw.Rewind();

		yield break;
	}
}

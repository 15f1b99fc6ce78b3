/*
 * Shadow pulse: Awake clones the object's sprite under the same parent. Playing loops tweens that
 * fade that copy toward shadowColor with zero alpha and scale it by scale. When animatePosition is
 * set, another tween moves it outward by the same factor. The tweens are built on the first play
 * and kept, so later plays rewind and resume them.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TK2DShadowHA : BaseHotweenAnimation
{
	protected Tweener shadowScaleTw;
	protected Tweener shadowPositionTw;

	[SerializeField]
	protected bool animatePosition = true;
	[SerializeField]
	protected float scale = 1.5f;

	[SerializeField]
	protected Color shadowColor = Color.red;
	[SerializeField]
	protected GameObject shadowObject;
	[SerializeField]
	protected tk2dBaseSprite shadow;

	protected TweenParms scaleTParams = new TweenParms();
	protected TweenParms positionTParams = new TweenParms();

	/// <summary>
	/// Static so the Awake of the TK2DShadowHA copied with the sprite sees it during Instantiate
	/// and skips its setup.
	/// </summary>
	private static bool isCloning;

	private void Awake()
	{
		if (isCloning)
			return;
		animationDelay = 0f;
		animationTime = 2f;
		tweenEaseType = EaseType.EaseOutBack;

		tk2dBaseSprite sprite = gameObject.GetComponent<tk2dBaseSprite>();
		if (sprite == null)
			sprite = gameObject.GetComponentInChildren<tk2dBaseSprite>();

		isCloning = true;
		shadowObject = Instantiate(sprite.gameObject) as GameObject;
		isCloning = false;
		// The clone's own TK2DShadowHA components, inactive ones included, are removed at once so
		// the copy carries no shadow logic of its own.
		foreach (TK2DShadowHA copy in shadowObject.GetComponentsInChildren<TK2DShadowHA>(true))
			DestroyImmediate(copy);
		shadowObject.transform.parent = sprite.gameObject.transform.parent;
		shadow = shadowObject.GetComponent<tk2dBaseSprite>();

		shadowObject.transform.localScale = Vector3.one;
		shadowObject.transform.localPosition = sprite.transform.localPosition;
		// The serialized RGB is kept, so with the default red the copy turns red as it fades.
		shadowColor.a = 0f;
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

			// A ShadowScale of (1, 1, 1) with scale 1.5 targets (1.5, 1.5, 1.5).
			float scaleX = ShadowScale.x * scale;
			float scaleY = ShadowScale.y * scale;
			float scaleZ = ShadowScale.z * scale;
			scaleTParams.Prop("ShadowScale", new Vector3(scaleX, scaleY, scaleZ));
			shadowScaleTw = HOTween.To(this, animationTime, scaleTParams);
			shadowScaleTw.loops = -1;
			shadowScaleTw.loopType = LoopType.Restart;
			shadowScaleTw.autoKillOnComplete = false;

			if (animatePosition)
			{
				// Position is multiplied too: (4, -2, 0) heads for (6, -3, 0), so a copy at the
				// origin stays put.
				float positionX = ShadowPosition.x * scale;
				float positionY = ShadowPosition.y * scale;
				float positionZ = ShadowPosition.z * scale;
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
		// Needs the tweens from an earlier play.
		tw.Rewind();
		shadowScaleTw.Rewind();
		if (shadowPositionTw != null)
			shadowPositionTw.Rewind();
		yield break;
	}
}

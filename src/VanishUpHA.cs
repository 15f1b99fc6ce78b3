/*
 * Floats a tk2d text up by deltaY while fading it out over one linear second, then clears
 * isPlaying and runs the onFinish callback.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class VanishUpHA : BaseHotweenAnimation
{
	[SerializeField]
	protected tk2dTextMesh text;
	[SerializeField]
	protected float deltaY = 100;

	protected Color vanishColor;
	protected Color textColor;

	private void Awake()
	{
		animationDelay = 0f;
		animationTime = 1f;
		tweenEaseType = EaseType.Linear;

		tk2dTextMesh l_text = gameObject.GetComponent<tk2dTextMesh>();
		if (l_text == null)
			l_text = gameObject.GetComponentInChildren<tk2dTextMesh>();

		// A text set in the inspector wins over the one found on this object or its children.
		if (text == null)
			text = l_text;
		// Keeps the text's starting colour, restored at each play, so that only alpha goes to zero.
		textColor = TextColor;
		vanishColor = new Color(TextColor.r, TextColor.g, TextColor.b, 0f);
	}

	public Color TextColor
	{
		get { return text.color; }
		// Commit makes the text mesh rebuild with the new colour.
		set { text.color = value; text.Commit();}
	}

	protected override IEnumerator doPlayAnimation()
	{
		// A new tween is built from the current position on each play; from y = 0 it rises to y =
		// 100.
		float positionX = localPosition.x;
		float positionY = localPosition.y + deltaY;
		float positionZ = localPosition.z;
		TextColor = textColor;
		yield return CommonWaitForSeconds.waitZero;

		tParams.Prop("localPosition", new Vector3(positionX, positionY, positionZ));
		tParams.Prop("TextColor", vanishColor);
		tw = HOTween.To(this, animationTime, tParams);
		tw.easeType = tweenEaseType;
		tw.loops = 1;
		// The tween is killed when done, so each play relies on the fresh one built above.
		tw.autoKillOnComplete = true;
		tw.ApplyCallback(CallbackType.OnComplete, onCompleteCallback);
	}

	protected override IEnumerator doStopAnimation()
	{
		yield break;
	}
	
	protected void onCompleteCallback()
	{
		isPlaying = false;
		onFinish.ExecuteCallback();
	}
}

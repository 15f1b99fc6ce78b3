/*
 * Base class for component animations driven by HOTween. Start plays automatically when autoPlay
 * is set. PlayAnimation runs the subclass's doPlayAnimation coroutine once, then ignores further
 * calls until isPlaying is cleared. Subclasses build the shared Tweener tw from tParams, which
 * PauseAnimation and StopAnimation then act on.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public abstract class BaseHotweenAnimation : MonoBehaviour
{
	[SerializeField]
	protected float animationDelay;
	[SerializeField]
	protected float animationTime;
	[SerializeField]
	protected EaseType tweenEaseType;
	[SerializeField]
	private CallbackManager onAnimationFinish;
	[SerializeField]
	private bool _autoPlay = true;

	protected Tweener tw;
	protected TweenParms tParams = new TweenParms();
	private bool _isPlaying;

	#region Properties

	public bool autoPlay
	{
		get { return _autoPlay; }
		private set { _autoPlay = value; }
	}

	public bool isPlaying
	{
		get { return _isPlaying; }
		protected set { _isPlaying = value; }
	}

	#endregion

	#region Life Cycle

	protected void Start()
	{
		if (autoPlay)
			PlayAnimation();
	}

	#endregion

	#region Animation

	public void PlayAnimation()
	{
		if (!_isPlaying)
		{
			// The flag is set even when the object is inactive and the coroutine is skipped, so
			// later calls do nothing until isPlaying is cleared.
			_isPlaying = true;

			if (gameObject.activeSelf)
				StartCoroutine(doPlayAnimation());
		}
	}

	public void StopAnimation()
	{
		_isPlaying = false;
		StartCoroutine(doStopAnimation());
	}

	/// <summary>
	/// Needs tw to exist, which only happens after a subclass's doPlayAnimation has built it.
	/// </summary>
	public void PauseAnimation(bool Paused)
	{
		if (Paused)
			tw.Pause();
		else
			tw.Play();
	}

	#endregion

	#region Helper

	public Vector3 localScale
	{
		get { return gameObject.transform.localScale; }
		set { gameObject.transform.localScale = value; }
	}

	public Vector3 localPosition
	{
		get { return gameObject.transform.localPosition; }
		set { gameObject.transform.localPosition = value; }
	}

	public CallbackManager onFinish
	{
		get
		{
			// Creates the CallbackManager on first use when none was assigned in the inspector.
			if (onAnimationFinish == null)
				onAnimationFinish = gameObject.EnsureComponent<CallbackManager>();
			
			return onAnimationFinish;
		}
	}

	protected abstract IEnumerator doPlayAnimation();
	protected abstract IEnumerator doStopAnimation();

	#endregion

}

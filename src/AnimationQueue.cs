using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static queue that starts each queued animation only after the previous one calls back through
/// Next, then clears itself and fires the final callback once.
/// </summary>
public class AnimationQueue : MonoBehaviour
{
	private	static List<QueueableAnimation>	_animationsList = new List<QueueableAnimation>();
	private	static int						_animationIndex = 0;
	private	static int						_animationsCount = 0;
	private	static System.Action			_cb = null;
	
	public static void AddAnimation(QueueableAnimation animation)
	{
		_animationsList.Add(animation);
	}
	
	public static void PlayAnimationQueue(System.Action cb)
	{
		_cb = cb;
		playAnimationQueue();
	}
	
	private static void playAnimationQueue()
	{
		_animationIndex = 0;
		// The count is captured when playback starts, so animations added mid-run are not played
		// in this pass; the list is cleared at the end, dropping them.
		_animationsCount = _animationsList.Count;
		
		Next();
	}
	
	public static void Next()
	{
		// An empty queue reaches this branch straight away and calls the callback synchronously.
		if (_animationIndex >= _animationsCount)
		{
			_animationsList.Clear();
			
			// Cleared before the call, so a callback that starts a new queue keeps its own callback.
			System.Action cb = _cb;
			_cb = null;
			if (cb != null)
				cb();
		}
		else
		{
			// The index is advanced before StartAnimation, so an animation that completes
			// synchronously re-enters Next with the following index.
			QueueableAnimation animation = _animationsList[_animationIndex];
			_animationIndex++;
			animation.SetCallback(Next);
			animation.StartAnimation();
		}
	}
}

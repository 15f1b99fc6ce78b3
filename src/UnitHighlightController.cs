/*
 * Drives four animator players through start, loop and end clips, and each clip name is a prefix
 * joined to that player's suffix, so "start" plus "_rim" gives start_rim. Show plays the four
 * start clips, and when the health frame's start clip finishes it switches all four to looping
 * clips. Hide clears the loop flag, stops the players and plays the end clips. A Hide that comes
 * before the start clips finish therefore keeps the loops from starting.
 */
using System;
using BridaFen.Animations.Player.Base;
using UnityEngine;

public class UnitHighlightController : MonoBehaviour
{
	[SerializeField]
	private BaseAnimatorPlayer _bgAnimPlayer;

	[SerializeField]
	private BaseAnimatorPlayer _rimAnimPlayer;

	[SerializeField]
	private BaseAnimatorPlayer _skillFrameAnimPlayer;

	[SerializeField]
	private BaseAnimatorPlayer _healthFrameAnimPlayer;

	private string _bgAnimSuffix = "_BG_glow";

	private string _rimAnimSuffix = "_rim";

	private string _skillFrameAnimSuffix = "_frame_glow_A";

	private string _healthFrameAnimSuffix = "_frame_glow_B";

	private string _showPrefix = "start";

	private string _loopPrefix = "loop";

	private string _endPrefix = "end";

	/// <summary>
	/// Show sets this and Hide clears it, and Show's completion delegate reads it to decide whether
	/// the loops may begin.
	/// </summary>
	private bool shouldPlayLoopAnimation;

	[ContextMenu("Show")]
	public void Show()
	{
		Show(null);
	}

	public void Show(Action callback)
	{
		shouldPlayLoopAnimation = true;
		_bgAnimPlayer.Play(_showPrefix + _bgAnimSuffix);
		_rimAnimPlayer.Play(_showPrefix + _rimAnimSuffix);
		_skillFrameAnimPlayer.Play(_showPrefix + _skillFrameAnimSuffix);
		// Only this player's completion is waited on, and it starts the loop clips on all four
		// players.
		_healthFrameAnimPlayer.Play(_showPrefix + _healthFrameAnimSuffix, false, delegate
		{
			if (shouldPlayLoopAnimation)
			{
				_bgAnimPlayer.Play(_loopPrefix + _bgAnimSuffix, true);
				_rimAnimPlayer.Play(_loopPrefix + _rimAnimSuffix, true);
				_skillFrameAnimPlayer.Play(_loopPrefix + _skillFrameAnimSuffix, true);
				_healthFrameAnimPlayer.Play(_loopPrefix + _healthFrameAnimSuffix, true);
				// The callback runs only after the loops have started, so it never runs if Hide
				// came first.
				if (callback != null)
				{
					callback();
				}
			}
		});
	}

	[ContextMenu("Hide")]
	public void Hide()
	{
		Hide(null);
	}

	public void Hide(Action callback)
	{
		shouldPlayLoopAnimation = false;
		// Each player is stopped before its end clip is played.
		_bgAnimPlayer.Stop();
		_rimAnimPlayer.Stop();
		_skillFrameAnimPlayer.Stop();
		_healthFrameAnimPlayer.Stop();
		_bgAnimPlayer.Play(_endPrefix + _bgAnimSuffix);
		_rimAnimPlayer.Play(_endPrefix + _rimAnimSuffix);
		_skillFrameAnimPlayer.Play(_endPrefix + _skillFrameAnimSuffix);
		// Hide's callback goes to the health frame player and fires when its end clip completes.
		_healthFrameAnimPlayer.Play(_endPrefix + _healthFrameAnimSuffix, false, callback);
	}
}

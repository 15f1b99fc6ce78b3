/*
 * Plays target animations on one animator player in three variants: resist, neutral and crit. Each
 * variant has a start clip, followed by an idle loop, then a "selected" clip played at a changed
 * time scale, and an end clip. Start methods set a shared loop flag and begin the idle loop when
 * the start clip finishes, picking the skill idle clip when isSkill is true. End methods clear
 * that flag, stop the player and play the end clip. The parameterless overloads are context-menu
 * entries that pass isSkill false or a null callback.
 */
using System;
using BridaFen.Animations.Player.Base;
using UnityEngine;

public class UnitTargetAnimationController : MonoBehaviour
{
	[SerializeField]
	private BaseAnimatorPlayer _animationPlayer;

	[SerializeField]
	private string _startResistAnimation;

	[SerializeField]
	private string _selectedResistAnimation;

	[SerializeField]
	private string _idleResistAnimation;

	[SerializeField]
	private string _skillIdleResistAnimation;

	[SerializeField]
	private string _endResistAnimation;

	[SerializeField]
	private string _startNeutralAnimation;

	[SerializeField]
	private string _selectedNeutralAnimation;

	[SerializeField]
	private string _idleNeutralAnimation;

	[SerializeField]
	private string _skillIdleNeutralAnimation;

	[SerializeField]
	private string _endNeutralAnimation;

	[SerializeField]
	private string _startCritAnimation;

	[SerializeField]
	private string _selectedCritAnimation;

	[SerializeField]
	private string _idleCritAnimation;

	[SerializeField]
	private string _skillIdleCritAnimation;

	[SerializeField]
	private string _endCritAnimation;

	/// <summary>
	/// Selected methods pass 2.2 to SetTimeScale before their clip and 1/2.2, about 0.4545, once it
	/// completes.
	/// </summary>
	private float _animationScale = 2.2f;

	/// <summary>
	/// One flag is shared by all three variants. So an End of any variant that comes before a
	/// pending start clip finishes keeps that start's idle loop from playing.
	/// </summary>
	private bool shouldPlayLoopAnimation;

	[ContextMenu("StartResist")]
	public void StartResist()
	{
		StartResist(false);
	}

	/// <summary>
	/// The callback fires only once the idle loop has begun, and it never fires if an End call
	/// cleared the flag first.
	/// </summary>
	public void StartResist(bool isSkill, Action callback = null)
	{
		shouldPlayLoopAnimation = true;
		_animationPlayer.Play(_startResistAnimation, false, delegate
		{
			if (shouldPlayLoopAnimation)
			{
				_animationPlayer.Play(isSkill ? _skillIdleResistAnimation : _idleResistAnimation, true);
				if (callback != null)
				{
					callback();
				}
			}
		});
	}

	[ContextMenu("SelectedResist")]
	public void SelectedResist()
	{
		SelectedResist(null);
	}

	public void SelectedResist(Action callback)
	{
		// Selected methods leave the loop flag alone and change only the time scale.
		_animationPlayer.SetTimeScale(_animationScale);
		_animationPlayer.Play(_selectedResistAnimation, false, delegate
		{
			_animationPlayer.SetTimeScale(1f / _animationScale);
			if (callback != null)
			{
				callback();
			}
		});
	}

	[ContextMenu("EndResist")]
	public void EndResist()
	{
		EndResist(null);
	}

	public void EndResist(Action callback)
	{
		shouldPlayLoopAnimation = false;
		_animationPlayer.Stop();
		// The callback is handed to the player and fires when the end clip completes.
		_animationPlayer.Play(_endResistAnimation, false, callback);
	}

	[ContextMenu("StartNeutral")]
	public void StartNeutral()
	{
		StartNeutral(false);
	}

	/// <summary>
	/// Works the same way as StartResist, using the neutral clips.
	/// </summary>
	public void StartNeutral(bool isSkill, Action callback = null)
	{
		shouldPlayLoopAnimation = true;
		_animationPlayer.Play(_startNeutralAnimation, false, delegate
		{
			if (shouldPlayLoopAnimation)
			{
				_animationPlayer.Play(isSkill ? _skillIdleNeutralAnimation : _idleNeutralAnimation, true);
				if (callback != null)
				{
					callback();
				}
			}
		});
	}

	[ContextMenu("SelectedNeutral")]
	public void SelectedNeutral()
	{
		SelectedNeutral(null);
	}

	/// <summary>
	/// Works the same way as SelectedResist: 2.2 goes in before the clip and 1/2.2 after it.
	/// </summary>
	public void SelectedNeutral(Action callback)
	{
		_animationPlayer.SetTimeScale(_animationScale);
		_animationPlayer.Play(_selectedNeutralAnimation, false, delegate
		{
			_animationPlayer.SetTimeScale(1f / _animationScale);
			if (callback != null)
			{
				callback();
			}
		});
	}

	[ContextMenu("EndNeutral")]
	public void EndNeutral()
	{
		EndNeutral(null);
	}

	public void EndNeutral(Action callback)
	{
		// Clearing the flag before Stop keeps a pending neutral start delegate from starting the
		// idle loop.
		shouldPlayLoopAnimation = false;
		_animationPlayer.Stop();
		_animationPlayer.Play(_endNeutralAnimation, false, callback);
	}

	[ContextMenu("StartCrit")]
	public void StartCrit()
	{
		StartCrit(false);
	}

	/// <summary>
	/// Works the same way as StartResist, using the crit clips, and isSkill picks the skill idle
	/// crit loop.
	/// </summary>
	public void StartCrit(bool isSkill, Action callback = null)
	{
		shouldPlayLoopAnimation = true;
		_animationPlayer.Play(_startCritAnimation, false, delegate
		{
			if (shouldPlayLoopAnimation)
			{
				_animationPlayer.Play(isSkill ? _skillIdleCritAnimation : _idleCritAnimation, true);
				if (callback != null)
				{
					callback();
				}
			}
		});
	}

	[ContextMenu("SelectedCrit")]
	public void SelectedCrit()
	{
		SelectedCrit(null);
	}

	public void SelectedCrit(Action callback)
	{
		// The crit selected clip plays under the 2.2 time scale, and the completion delegate then
		// passes 1/2.2.
		_animationPlayer.SetTimeScale(_animationScale);
		_animationPlayer.Play(_selectedCritAnimation, false, delegate
		{
			_animationPlayer.SetTimeScale(1f / _animationScale);
			if (callback != null)
			{
				callback();
			}
		});
	}

	[ContextMenu("EndCrit")]
	public void EndCrit()
	{
		EndCrit(null);
	}

	public void EndCrit(Action callback)
	{
		// Works the same way as EndResist: the flag is cleared, the player stops, and the crit end
		// clip plays, firing the callback when it finishes.
		shouldPlayLoopAnimation = false;
		_animationPlayer.Stop();
		_animationPlayer.Play(_endCritAnimation, false, callback);
	}
}

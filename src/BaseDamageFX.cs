/*
 * A visual effect that plays its trigger sound on Start, runs the player's first animation in
 * ShowDamage, and on finish optionally destroys itself before invoking the stored completion
 * callback once. Subclasses hook in through saveOriginalSpeeds, which Awake calls, and through
 * Stop.
 */
using UnityEngine;
using Holoville.HOTween;
using System;
using Holoville.HOTween.Core;
using BridaFen.Animations.Player.Base;

public class BaseDamageFX : MonoBehaviour
{
	[SerializeField]
	protected SFXClipType triggerSound;
	[SerializeField] 
	protected BridaFen.Animations.Player.Base.BaseAnimatorPlayer player;

	protected Action _callback;
	[SerializeField]
	protected bool destroyOnFinish = true;


	public SFXClipType SFX { get{ return triggerSound; } }

	protected void Awake()
	{
		saveOriginalSpeeds();
	}

	protected virtual void Start()
	{
		AudioController.PlaySFX(triggerSound);
	}

	public virtual void Stop(Action callback = null)
	{
		player.PlayLast(callback);
	}

	public void SetOnCompleteCallback(Action callback)
	{
		_callback = callback;
	}

	public virtual void ShowDamage(Action callback = null)
	{
		// With no player, the callback is only stored here and no animation runs.
		_callback = callback;
		
		if (player != null)
		{
			player.SetOnCompleteAction(onAnimationFinish);
			player.PlayFirst();
		}
	}

	/// <summary>
	/// Destroy is deferred by Unity to the end of the frame, so the callback below still runs. It
	/// is cleared afterwards, so it fires once per ShowDamage or SetOnCompleteCallback.
	/// </summary>
	protected void onAnimationFinish()
	{
		if (destroyOnFinish)
		{
			if (player != null)
			{
				// The object stays alive while the player still has a next animation to play.
				if (!player.CanPlayNext())
				{
					Destroy(gameObject);
				}
			}
			else
			{
				Destroy(gameObject);
			}
		}

		if (_callback != null)
		{
			_callback();
		}
		_callback = null;
	}

	public virtual void ApplyScale(Vector3 scale)
	{
		if (player != null)
		{
			player.gameObject.transform.localScale = player.gameObject.transform.localScale.Times(scale);
		}
	}

	protected virtual void saveOriginalSpeeds() { }

	protected virtual void OnSpeedChange(float timeScale)
	{
		if (player != null)
		{
			player.SetTimeScale(timeScale);
		}
		else
		{
			Log.WarningNoTrace(">>>BaseDamageFX.OnSpeedChange:: Player is null");
		}
	}
}

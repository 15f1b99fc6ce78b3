using System;
using BridaFen.Common.Singleton;
using GameDataModel.EnumTypes;
using static ServerUtilities;
using UnityEngine;

/// <summary>
/// Shield step; it is shown first and stays up until the battle's results are in, then moves on to
/// the level-up step when the player's level rose, otherwise to the victory step.
/// </summary>
public class VictoryDialogShieldState : VictoryDialogState
{
	[SerializeField]
	private VictoryDialogShieldController _shield;

	private int _level;

	private bool _waiting;

	public override VictoryDialogStateType type
	{
		get
		{
			return VictoryDialogStateType.Shield;
		}
	}

	protected override void InitializePrimitive(Action<Exception> callback)
	{
		base.InitializePrimitive(delegate(Exception e)
		{
			this._shield.Initialize(VictoryDialogShieldController.CreateDataModel(), delegate
			{
				if (callback != null)
				{
					callback(null);
				}
			});
		});
	}

	protected override void EnterPrimitive(VictoryDialogState from, Action<Exception> callback)
	{
		// The level before the results, to tell whether they raised it.
		this._level = (this.data.profile != null) ? this.data.profile.stats.level : 0;
		this._waiting = false;
		this._shield.UpdateModel(delegate
		{
			this._shield.Show(delegate
			{
				base.PlayEnterTransition(from, delegate
				{
					if (callback != null)
					{
						callback(null);
					}
				});
			}, true);
		});
	}

	/// <summary>
	/// The first tick asks for the results; later ticks wait for them.
	/// </summary>
	public override void Tick()
	{
		if (this._waiting)
		{
			return;
		}
		this._waiting = true;
		base.controller.WaitOnResults(this.OnResults);
	}

	private void OnResults(PuzzleEndResponse response, Action resend)
	{
		// An error offers to send the results again, which waits on them anew; quitting goes on
		// without them.
		if (response != null && response.error != null)
		{
			HeavySingleton<BBFrontend>.instance.PushFrontendDialog(BBPopupDialogController.CreateErrorCancelRetryDataModel(response.error, delegate
			{
				resend();
				this._waiting = false;
			}, delegate
			{
				this.GoOn(null);
			}, "ui_popup_try_again", "ui_quit"), null);
			return;
		}
		this.GoOn(response);
	}

	private void GoOn(PuzzleEndResponse response)
	{
		// The level-up rewards come only with the results; the others were known when the dialog
		// opened.
		if (response != null)
		{
			foreach (BaseReward reward in response.rewards)
			{
				if (reward.source == BundleRewardSource.LEVEL_UP)
				{
					this.data.remainingRewards.Add(reward);
				}
			}
		}
		if (this.data.profile != null && this.data.profile.stats.level > this._level)
		{
			this.data.newLevel = this.data.profile.stats.level;
			base.controller.GoToLevelUp(this.data, null);
		}
		else
		{
			base.controller.GoToVictory(this.data, null);
		}
	}
}

using System;
using UnityEngine;

/// <summary>
/// Victory step, the last one: every reward still remaining counts as awarded once it is shown.
/// </summary>
public class VictoryDialogVictoryState : VictoryDialogState
{
	[SerializeField]
	private VictoryDialogVictoryController _victory;

	public override VictoryDialogStateType type
	{
		get
		{
			return VictoryDialogStateType.Victory;
		}
	}

	protected override void InitializePrimitive(Action<Exception> callback)
	{
		base.InitializePrimitive(delegate(Exception e)
		{
			this._victory.Initialize(VictoryDialogVictoryController.CreateDataModel(), delegate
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
		// The level-up step has already awarded its rewards.
		foreach (BaseReward reward in this.data.remainingRewards)
		{
			if (!this.data.awardedRewards.Contains(reward))
			{
				this.data.awardedRewards.Add(reward);
			}
		}
		this._victory.UpdateModel(delegate
		{
			this._victory.Show(delegate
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
}

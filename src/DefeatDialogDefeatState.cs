/*
 * Defines the defeat state of the defeat dialog. Initialization wires the defeat panel to the
 * controller's GiveUp and Revive with zero waves and no rewards. Entering copies the wave numbers
 * and discarded rewards from the state data, refreshes and shows the panel, and then plays the
 * enter transition.
 */
using System;
using UnityEngine;

public class DefeatDialogDefeatState : DefeatDialogState
{
	[SerializeField]
	private DefeatDialogDefeatController _defeat;

	public override DefeatDialogStateType type
	{
		get
		{
			return DefeatDialogStateType.Defeat;
		}
	}

	protected override void InitializePrimitive(Action<Exception> callback)
	{
		base.InitializePrimitive(delegate(Exception e)
		{
			this._defeat.Initialize(DefeatDialogDefeatController.CreateDataModel(0, 0, null, base.controller.GiveUp, new Action<Action>(base.controller.Revive)), delegate
			{
				if (callback != null)
				{
					callback(null);
				}
			});
		});
	}

	protected override void EnterPrimitive(DefeatDialogState from, Action<Exception> callback)
	{
		this._defeat.model.currentWave = this.data.currentWave;
		this._defeat.model.waveCount = this.data.waveCount;
		this._defeat.model.discardedRewards = this.data.discardedRewards;
		this._defeat.UpdateModel(delegate
		{
			this._defeat.Show(delegate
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

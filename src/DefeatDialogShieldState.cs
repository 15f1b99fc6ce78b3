/*
 * Defines the shield state of the defeat dialog. Initialization sets up the shield panel, and
 * entering refreshes and shows it before the enter transition. Each Tick asks the controller to go
 * to the defeat state with this state's data.
 */
using System;
using UnityEngine;

public class DefeatDialogShieldState : DefeatDialogState
{
	[SerializeField]
	private DefeatDialogShieldController _shield;

	public override DefeatDialogStateType type
	{
		get
		{
			return DefeatDialogStateType.Shield;
		}
	}

	protected override void InitializePrimitive(Action<Exception> callback)
	{
		base.InitializePrimitive(delegate(Exception e)
		{
			this._shield.Initialize(DefeatDialogShieldController.CreateDataModel(), delegate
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

	public override void Tick()
	{
		base.controller.GoToDefeat(this.data, null);
	}
}

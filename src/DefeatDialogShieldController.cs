/*
 * Controls the shield panel, which has an empty model. UpdateModel only invokes its callback at
 * once, so states can await it the same way as other panels.
 */
using GameDataModel;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefeatDialogShieldController : AbstractViewController<DefeatDialogShieldController.DataModel>
{
	public class DataModel : ViewModel
	{
	}

	public static DefeatDialogShieldController.DataModel CreateDataModel()
	{
		return new DefeatDialogShieldController.DataModel();
	}

	public new DefeatDialogShieldController.DataModel model
	{
		get
		{
			return (DefeatDialogShieldController.DataModel)base.model;
		}
	}

	protected override IEnumerator InitializePrimitive()
	{
		yield return base.StartCoroutine(base.InitializePrimitive());
	}

	public void UpdateModel(Action callback = null)
	{
		if (callback != null)
		{
			callback();
		}
	}
}

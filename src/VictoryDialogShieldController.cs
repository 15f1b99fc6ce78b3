/*
 * Shield view whose data model holds nothing, so UpdateModel only calls its callback, when given,
 * at once.
 */
using System;

public class VictoryDialogShieldController : AbstractViewController<VictoryDialogShieldController.DataModel>
{
	public class DataModel : ViewModel
	{
	}

	public static VictoryDialogShieldController.DataModel CreateDataModel()
	{
		return new VictoryDialogShieldController.DataModel();
	}

	public void UpdateModel(Action callback = null)
	{
		if (callback != null)
		{
			callback();
		}
	}
}

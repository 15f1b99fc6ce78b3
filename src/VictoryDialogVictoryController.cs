using System;
using BridaFen.Common.Singleton;

/// <summary>
/// Victory step view; it holds no data, and UpdateModel exists only so the states share one enter
/// sequence. Its continue button closes the dialog.
/// </summary>
public class VictoryDialogVictoryController : AbstractViewController<VictoryDialogVictoryController.DataModel>
{
	public class DataModel : ViewModel
	{
	}

	public static VictoryDialogVictoryController.DataModel CreateDataModel()
	{
		return new VictoryDialogVictoryController.DataModel();
	}

	public void UpdateModel(Action callback = null)
	{
		if (callback != null)
		{
			callback();
		}
	}

	private void Continue()
	{
		HeavySingleton<BBFrontend>.instance.PopDialog(null);
	}
}

using System;

/// <summary>
/// Victory step view; it holds no data, and UpdateModel exists only so the states share one enter
/// sequence.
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
}

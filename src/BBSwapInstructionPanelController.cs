/// <summary>
/// A view controller with an empty data model and a typed model accessor; it adds no behavior of
/// its own.
/// </summary>
public class BBSwapInstructionPanelController : AbstractViewController<BBSwapInstructionPanelController.DataModel>
{
    public class DataModel : ViewModel
    {
    }

    public static DataModel CreateDataModel()
    {
        return new DataModel
            {
                
            };
    }

    public new DataModel model { get { return base.model; } }
}

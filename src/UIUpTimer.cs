/// <summary>
/// A timer whose updateUI passes CurrentSeconds straight to doUpdate.
/// </summary>
public class UIUpTimer : UITimer
{
	public UIUpTimer()
	{
	}
	
	protected override void updateUI()
	{
		doUpdate(CurrentSeconds);
	}
	
}

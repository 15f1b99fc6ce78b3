/// <summary>
/// Keeps toggle visuals in step with the group's selection. It clears selected on the previous
/// toggle, lets the base pick the new option, then marks that option selected.
/// </summary>
public class BBToggleButtonGroup : BBButtonGroup
{
	public override void SetSelection(BBButton selection)
	{
		var selectedButton = (_selectedOption != null ? _selectedOption.button : null) as BBToggleButton;
		if (selectedButton != null)
		{
			selectedButton.selected = false;
		}
		
		base.SetSelection(selection);
		
		selectedButton = (_selectedOption != null ? _selectedOption.button : null) as BBToggleButton;
		if (selectedButton != null)
		{
			selectedButton.selected = true;
		}
	}
}

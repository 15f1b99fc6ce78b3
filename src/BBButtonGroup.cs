/*
 * Makes a set of buttons act as a single choice: on enable each option's click action is replaced
 * by SetSelection and the default is selected, and each change raises OnSelectedOptionChange.
 */
using UnityEngine;

using System;

public class BBButtonGroup : MonoBehaviour
{
	[Serializable]
	public class Option
	{
		public string	name;
		public BBButton	button;
	}

	public event Action<string, BBButton> OnSelectedOptionChange;
	
	[SerializeField]
	private Option[]	_options;
	[SerializeField]
	private BBButton	_defaultOption;

	protected Option	_selectedOption;

	public string selectedOption { get { return _selectedOption != null ? _selectedOption.name : null; } }
	#region Unity Interface
	void OnEnable()
	{
		foreach(Option option in _options)
		{
			option.button.clickAction = SetSelection;
		}

		SetSelection(_defaultOption);
	}
	#endregion

	
	public virtual void SetSelection(BBButton selection)
	{
		foreach(Option option in _options)
		{
			// The first match wins; if nothing matches, the previous option stays selected and is
			// reported again.
			if(option.button == selection)
			{
				_selectedOption = option;
				break;
			}
		}
		
		if(OnSelectedOptionChange != null)
		{
			OnSelectedOptionChange(_selectedOption.name, _selectedOption.button);
		}
	}
}

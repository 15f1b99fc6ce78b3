/*
 * Button with a selected state. Setting selected triggers a refresh, which tints the sprite and
 * label with either the selected colors or the default ones.
 */
using UnityEngine;

using BridaFen.Common.Singleton;

public class BBToggleButton : BBButton
{
	[SerializeField] protected string _selectedSprite;
	protected int _selectedSpriteId;
	
	[SerializeField] private bool _selected;
	
	#region Color
	[SerializeField] private Color _selectedColor = Color.white;
	[SerializeField] private Color _selectedTextColor = Color.white;
	#endregion
	
	#region Properties
	public bool selected
	{
		get { return _selected; }
		set
		{
			_selected = value;
			Refresh();
		}
	}
	#endregion
	
	protected override void InitializePrimitive()
	{
		base.InitializePrimitive();
		
		if(_sprite!=null)
		{
			// Falls back to the default sprite id when no selected sprite name is configured.
			_selectedSpriteId = !string.IsNullOrEmpty(_selectedSprite) ? _sprite.GetSpriteIdByName(_selectedSprite) : _defaultSpriteId;
		}
	}
	
	protected override void RefreshPrimitive()
	{
		// Runs the base refresh first so these selection colors override whatever it applied.
		base.RefreshPrimitive();
		
		if(_sprite != null)
		{
			_sprite.color = _selected ? _selectedColor : _defaultColor;
		}
		
		if(_label != null)
		{
			_label.color = _selected ? _selectedTextColor : _defaultTextColor;
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows a non-negative integer with tk2d digit sprites. updateView clamps the value to what the
/// sprites can hold, then activates one sprite per digit and the needed commas and sets each digit
/// by sprite name. Finally it moves the container onto this object and shifts it by the digit span
/// according to the alignment.
/// </summary>
public class tk2sSpriteUINumber : BaseUINumber
{
	public enum Alignment
	{
		Center,
		Left,
		Right,
	}
	
	[SerializeField]
	protected Alignment _currentAlignment = Alignment.Center;
	
	[SerializeField]
	protected GameObject _container;
	
	[SerializeField]
	protected List<tk2dSprite> _digits; // this is the numbers
	
	[SerializeField]
	protected List<tk2dSprite> _commas;
	
	string _digitPrefix = "Large_";
	string _digitAnim = "BattleDigit_Focus";
	
	protected override void updateView ()
	{
		// With 3 digit sprites, 1500 is clamped to 999 and -4 to 0.
		if(currentValue < 0) {
			currentValue = 0;
		} else if(currentValue >= Mathf.Pow(10, _digits.Count)) {
			currentValue = (int)Mathf.Pow(10, _digits.Count) - 1;
		}
		
		char[] chars = currentValue.ToString().ToCharArray();
		// Integer division already floors the result: 7 characters give 2 commas and 3 characters
		// give none.
		int commaActivateCount = Mathf.FloorToInt((chars.Length - 1) / 3);
		
		for(int i = 0; i < _commas.Count; i++) {
			_commas[i].gameObject.SetActive(i < commaActivateCount);
		}
		
		for(int i = 0; i < _digits.Count; i++) {
			_digits[i].gameObject.SetActive(i < chars.Length);
		}
		
		// Sprite 0 takes the last character, so for 42 sprite 0 shows "Large_2" and sprite 1 shows
		// "Large_4".
		for(int i = 0; i < chars.Length; i++) {
			_digits[i].spriteId = _digits[i].GetSpriteIdByName(_digitPrefix + chars[chars.Length - 1 - i]);
			_digits[i].gameObject.animation.Play(_digitAnim);
		}
		
		_container.transform.position = gameObject.transform.position;

		float width = Vector3.Distance(_digits[0].transform.position, _digits[chars.Length - 1].transform.position);
		
		// Center shifts the container by +width/2 on x and Left by +width, while Right leaves it
		// in place; with a single digit, width is 0.
		if(_currentAlignment == Alignment.Center)
			_container.transform.position = _container.transform.position - new Vector3(-width / 2, 0, 0);
		else if(_currentAlignment == Alignment.Left)
			_container.transform.position = _container.transform.position - new Vector3(-width, 0, 0);
		else if(_currentAlignment == Alignment.Right)
			_container.transform.position = _container.transform.position - new Vector3(0.0f, 0, 0);
	}
}

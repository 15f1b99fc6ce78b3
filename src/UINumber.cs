/*
 * Shows a non-negative integer with one sprite per digit. Digit sprites that are not needed are
 * hidden, and the container is recentered on the digits that are shown. The component also runs in
 * the editor.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UINumber : MonoBehaviour
{
    private const string _digitPrefix = "BattleDigit_";
    private const string _digitAnim = "BattleDigit_Focus";
    
    [SerializeField]
	private GameObject _container;
	
	[SerializeField]
	private List<tk2dSprite> _digits;
	
	private int _lastNumber = -1;
	
    #region Awake
    private void Awake()
    {
        SetNumber(0);
    }
    #endregion

	public void SetNumber(int number)
	{
		// This compares against the clamped value stored below; the starting value of -1 makes the
		// first call from Awake always draw.
		if (_lastNumber == number)
		{
			return;
		}
		
		// Values are clamped to what the digit count can show; with 3 digits, 1234 becomes 999.
		if (number < 0)
		{
			number = 0;
		}
		else if (number >= Mathf.Pow(10, _digits.Count))
		{
			number = (int)Mathf.Pow(10, _digits.Count) - 1;
		}
		
		_lastNumber = number;
		
		char[] chars = number.ToString().ToCharArray();
        
        // turn off digits not being used
        for (int i = 0; i < _digits.Count; i++)
        {
            _digits[i].gameObject.SetActive((i < chars.Length));
        }
        
        // change sprite
        for (int i = 0; i < chars.Length; i++)
        {
            // Sprites are ordered least significant first; for 42, digit 0 shows 2 and digit 1
            // shows 4.
            _digits[i].spriteId = _digits[i].GetSpriteIdByName(_digitPrefix + chars[chars.Length - 1 - i]);
            _digits[i].gameObject.animation.Play(_digitAnim);
        }
        
        
        // adjust position of the master number
        _container.transform.position = gameObject.transform.position;
        float dist = Vector3.Distance(_digits[0].transform.position, _digits[chars.Length - 1].transform.position) ;
        _container.transform.position -= new Vector3(-dist / 2, 0, 0);
	}
}

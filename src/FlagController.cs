/*
 * Moves a flag between shown and hidden by playing or rewinding HOTween tweens addressed by the
 * ids "FlagUp" and "FlagDown", and updates its label.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class FlagController : MonoBehaviour {

	[SerializeField]	bool	_isVisible;
	[SerializeField]	Tweener	_tweener;
	[SerializeField]	tk2dTextMesh	_flagText;

	[SerializeField]
	private Vector3 visiblePosition;
	[SerializeField]
	private Vector3 invisiblePosition;
	
	public bool IsVisible{
		get{return _isVisible;}
	}

	/// <summary>
	/// ShowFlag only plays tweens, so _isVisible changes here alone.
	/// </summary>
	public void OnFlagAnimation()
	{
		_isVisible = ! _isVisible;
		
		if( _isVisible )
			HOTween.Rewind("FlagUp");
		else
			HOTween.Rewind("FlagDown");
	}

	public void ShowFlag(bool show)
	{
		if (show && !_isVisible)
			HOTween.Play("FlagDown");
		else if (!show && _isVisible)
			HOTween.Play("FlagUp");
	}

    /// <summary>
    /// When hidden, plays FlagDown, waits CommonWaitForSeconds.waitFive, then plays FlagUp;
    /// otherwise does nothing.
    /// </summary>
    public IEnumerator ShowFlag()
    {
        if (!_isVisible)
        {
            HOTween.Play("FlagDown");
            yield return CommonWaitForSeconds.waitFive;
            HOTween.Play("FlagUp");
        }
    }

	public void SetText(string text)
	{
		_flagText.text = text;
		_flagText.Commit();
	}
}

/*
 * Coordinates groups of BBButton components so that only one group among linked siblings handles
 * input at a time. Starting a group sets the crippled flag on its own buttons and on every sibling
 * group's buttons, and stopping it clears those flags again. AddSibling and RemoveSibling keep the
 * links symmetric. StartHandler refuses while any linked group is already handling, so each
 * StartHandler must be paired with a StopHandler on the same group.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBButtonGroupHandler : MonoBehaviour
{
	private bool _isHandling;

	[SerializeField] private bool _findAllButtonsInChildren = true;
	[SerializeField] private List<BBButton> _buttonsList = new List<BBButton>();
	
	/// <summary>
	/// Groups linked to this one; being a HashSet, a repeated link is stored only once.
	/// </summary>
	private HashSet<BBButtonGroupHandler> _siblings = new HashSet<BBButtonGroupHandler>();

    private void Awake()
    {
        if (_findAllButtonsInChildren)
        {
            _buttonsList = new List<BBButton>(GetComponentsInChildren<BBButton>(true));
        }
    }

    public void AddHandler(BBButton handler)
    {
        if (_buttonsList == null)
        {
            _buttonsList = new List<BBButton>();
        }
        _buttonsList.Add(handler);
    }

    /// <summary>
    /// Returns true only when both directions were new; e.g. if only this side already held the
    /// link, the other side is still filled in but false is returned.
    /// </summary>
    public bool AddSibling(BBButtonGroupHandler sibling)
    {
		// Use & instead of && on purpose to avoid short circuit evaluation
		return _siblings.Add(sibling) & sibling._siblings.Add(this);
	}

	public bool RemoveSibling(BBButtonGroupHandler sibling)
	{
		// Use & instead of && on purpose to avoid short circuit evaluation
		return sibling._siblings.Remove(this) & _siblings.Remove(sibling);
	}

    public bool StartHandler()
    {
		if (_isHandling)
		{
			return false;
		}

		foreach (BBButtonGroupHandler sibling in _siblings)
		{
			if (sibling != this && sibling._isHandling)
			{
				return false;
			}
		}

        _isHandling = true;
        CrippleButtons(true);

        foreach (BBButtonGroupHandler sibling in _siblings)
        {
			if (sibling != this)
			{
				sibling.CrippleButtons(true);
			}
        }

        return true;
    }

    public bool StopHandler()
    {
		if (!_isHandling)
		{
			return false;
		}

		foreach (BBButtonGroupHandler sibling in _siblings)
		{
			if (sibling != this && sibling._isHandling)
			{
				return false;
			}
		}

        foreach (BBButtonGroupHandler sibling in _siblings)
        {
			if (sibling != this)
			{
				sibling.CrippleButtons(false);
			}
        }

        CrippleButtons(false);
        _isHandling = false;

        return true;
    }

    private void CrippleButtons(bool crippled)
    {
        foreach (BBButton button in _buttonsList)
        {
            button.crippled = crippled;
        }
    }
}

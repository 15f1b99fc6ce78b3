/*
 * Base for tk2d UI buttons. Start caches the required tk2dUIItem, and subclasses override the
 * empty down, up, click and release hooks. activateButton toggles that item, so it needs Start to
 * have run first.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
public class BasicButton: MonoBehaviour
{
	protected tk2dUIItem _clickController;

	[SerializeField]
	protected GameObject _callbackTarget;

	public void SetCallbackTarget(GameObject target)
	{
		// In the shown subclass, this object receives SendMessage calls such as "onClick" and
		// "onSwitch"; leaving it null skips them.
		_callbackTarget = target;
	}

	/******************************
	 * Unity Functions
	 ******************************/

	protected virtual void Start()
	{
		_clickController = gameObject.GetComponent<tk2dUIItem>();
	}

	/******************************
	 * Custom Methods
	 ******************************/

	protected virtual void activateButton(bool active)
	{
		_clickController.enabled = active;
	}

	protected virtual void onDown () 
	{
	}
	
	protected virtual void onUp () 
	{
	}

	protected virtual void onClick () 
	{
	}
	
	protected virtual void onRelease () 
	{
	}
}

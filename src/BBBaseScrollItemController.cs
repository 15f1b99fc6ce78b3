/*
 * Scroll-list item view whose model holds a profile, a character and an optional click callback.
 * It also keeps a local highlight flag and passes itself to the callback on Click.
 */
using System;
using System.Collections;
using UnityEngine;

public class BBBaseScrollItemController : AbstractViewController<BBBaseScrollItemController.DataModel>
{
	[SerializeField] protected tk2dUILayout _layout;
	private bool _highlighted;

	#region Properties
	public new DataModel model
	{
		get { return base.model; }
	}
	public tk2dUILayout layout
	{
		get { return _layout; }
	}
	public bool highlighted
	{
		set { _highlighted = value; }
		get { return _highlighted;}
	}
	#endregion Properties

	#region Primitive
	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());
		// The flag is reset only after the base initialization coroutine finishes, so every
		// initialization ends unhighlighted.
		highlighted = false;
	}
	#endregion Primitive

	#region Interactions
	public void Click()
	{	
		// Skipped when no model or callback is set.
		if (model != null && model.clickedAction != null)
		{
			model.clickedAction(this);
		}
	}
	#endregion Interactions

	public new class DataModel : ViewModel
	{
		public UserProfile profile;
		public UserCharacter character;
		public Action<BBBaseScrollItemController> clickedAction;
	}
}

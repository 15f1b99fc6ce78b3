/*
 * Backs a list item view whose model carries a user profile, a character and an optional click
 * callback, all set through CreateDataModel. Click passes the item to that callback.
 */
using System;
using System.Collections;
using UnityEngine;

using BridaFen.Common.Singleton;

public class BBBaseItemController : AbstractViewController<BBBaseItemController.DataModel>
{
	[SerializeField] protected tk2dUILayout _layout;

	public static DataModel CreateDataModel(UserProfile profile, UserCharacter character, Action<BBBaseItemController> clickedAction = null)
	{
		return new DataModel() {
			profile = profile,
			character = character,
			clickedAction = clickedAction
		};
	}

	#region Properties
	/// <summary>
	/// Re-exposes the base model under this class's nested DataModel type.
	/// </summary>
	public new DataModel model
	{
		get { return base.model; }
	}
	public tk2dUILayout layout
	{
		get { return _layout; }
	}
	#endregion Properties

	#region Primitive
	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());
	}
	#endregion Primitive

	#region Interactions
	/// <summary>
	/// Does nothing when no model is bound or no callback was given. The callback receives this
	/// controller, so one handler can tell which of many items was clicked.
	/// </summary>
	public void Click()
	{	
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
		public Action<BBBaseItemController> clickedAction;
	}
}

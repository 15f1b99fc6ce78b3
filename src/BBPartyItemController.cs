using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Common.Singleton;


/**
 * Displays a party item which includes an overlay, a character portrait and
 * an action overlay.
 */
public class BBPartyItemController : AbstractViewController<BBPartyItemController.DataModel>
{
	// Object will automatically register within this group if set
	private BBButtonGroupHandler _buttonGroup = null;

	[SerializeField]
	private tk2dUILayout _layout = null;

	[SerializeField]
	private BBCharacterPortraitController _portrait = null;

	/**
	 * Creates a data model for the party item controller.
	 * 
	 * @param profile The profile to display as part of this party, if any
	 * @param character The character to display as part of this party, if any
	 * @param boosts The boosts applied to the character, if any
	 * @param clickedAction The action to perform if this object is clicked
	 */
	public static DataModel CreateDataModel(
		UserProfile profile,
		UserCharacter character = null,
		ICollection<GameDataModel.Models.GameBoostModel> boosts = null,
		Action<BBPartyItemController, Action> clickedAction = null)
	{
		return new DataModel() { profile = profile, character = character, clickedAction = clickedAction, boosts = boosts };
	}

	/**
	 * Allow for easy casting of the data model within this controller.
	 */
	public new DataModel model
	{
		get { return base.model; }
	}

	/**
	 * The button group this item registers with when initialized.
	 */
	public BBButtonGroupHandler ButtonGroup
	{
		set { _buttonGroup = value; }
	}

	/**
	 * The Party Item data model will have already been included when creating the view. It does
	 * not need to be inputted as part of the coroutine.
	 */
	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());

		if (_buttonGroup != null)
		{
			// The item registers its own BBButton with the group, so it needs a BBButton component
			// on the same object.
			_buttonGroup.AddHandler(GetComponent<BBButton>());
		}

		bool portraitDone = false;

		// Setup the character portrait view
		_portrait.Initialize(BBCharacterPortraitController.CreateDataModel(model.profile, model.character, null),
		                     () => { AddView(_portrait); portraitDone = true; });

		while (!portraitDone) yield return null;

		// Update this object's data model. This is a coroutine which must be fully ready before
		// declaring the initialization process (and the need for this controller) is done.
		bool updateDone = false;
		// Initialization completes only after the portrait has rendered with the character and
		// boosts.
		UpdateModel((c) => { updateDone = true; });
		while (!updateDone) yield return null;

		// Remove the highlighted option if it is present
		highlighted = false;
	}

	/**
	 * Updates this view based on the data model.
	 */
	public new void UpdateModel(Action<BBPartyItemController> callback = null)
	{
		_portrait.model.character = model.character;
		_portrait.model.boosts = model.boosts;
		// The callback fires only after the portrait has finished updating.
		_portrait.UpdateModel((c) => { if (callback != null) callback(this); });
	}

	/**
	 * Performs the clicked action, if one is present.
	 */
	public void Click()
	{
		ClickAsync(null);
	}

	/**
	 * Performs the click action based on callback, if present.
	 */
	public void ClickAsync(Action callback = null)
	{
		if (model != null && model.clickedAction != null)
		{
			// The clicked action receives the callback and is responsible for invoking it. With no
			// action, the callback runs immediately.
			model.clickedAction(this, callback);
		}
		else if (callback != null) callback();
	}

	/**
	 * The layout of this party item, useful for accessing component relative positioning.
	 */
	public tk2dUILayout layout
	{
		get { return _layout; }
	}

	public bool highlighted
	{
		get { return _portrait.highlighted; }
		set { _portrait.highlighted = value; }
	}

	/**
	 * Data model for a party item.
	 */
	public class DataModel : ViewModel
	{
		public UserProfile profile;
		public UserCharacter character;
		public Action<BBPartyItemController, Action> clickedAction;
		public ICollection<GameDataModel.Models.GameBoostModel> boosts;
	}
}

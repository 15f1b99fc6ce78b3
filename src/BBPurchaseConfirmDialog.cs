/*
 * Purchase confirmation dialog. CreateDataModel builds its model from a purchase model's cost plus
 * a message, currency, localization label keys and callbacks, and initialization copies these into
 * the text and buttons. Confirming hands a completion callback to the model's confirmAction, and
 * the dialog pops only once that callback runs; without a confirmAction it pops at once. Cancel
 * only runs the cancel callback and does not close the dialog itself.
 */
using System;
using System.Collections;
using UnityEngine;

using BridaFen.Common.Singleton;

public class BBPurchaseConfirmDialog : DialogController
{
	[SerializeField] private tk2dTextMesh _centeredText;
	[SerializeField] private BBCostButton _confirmButton;
	[SerializeField] private BBButton _cancelButton;
	
	/// <summary>
	/// purchaseModel is dereferenced for its Cost, so it cannot be null. The label defaults are
	/// localization keys, not display text.
	/// </summary>
	public static DataModel CreateDataModel(
		BBPurchaseModel purchaseModel,
		string message,
		GameDataModel.EnumTypes.CurrencyType currency,
		Action<Action> confirmAction = null,
		Action cancelAction = null,
		string confirmLabel = "ui_continue",
		string cancelLabel = "ui_button_cancel"
	)
	{
		return new DataModel() {
			message = message,
			confirmAction = confirmAction,
			confirmLabel = confirmLabel,
			cancelAction = cancelAction,
			cancelLabel = cancelLabel,
			cost = purchaseModel.Cost,
			currency = currency,
			purchaseModel = purchaseModel
		};
	}

	#region Properties
	public new DataModel model
	{
		// The "as" cast yields null if the stored model is some other DataModel type.
		get { return base.model as DataModel; }
	}
	#endregion Properties

	#region Primitive
	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());
		
		_centeredText.text = model.message;
		_centeredText.Commit();

		if (_confirmButton != null)
		{
			_confirmButton.text = Singleton<LocalizationManager>.instance.Get(model.confirmLabel);
			_confirmButton.cost = model.cost;
			_confirmButton.currency = model.currency;
		}
		
		if (_cancelButton != null)
		{
			_cancelButton.text = Singleton<LocalizationManager>.instance.Get(model.cancelLabel);
		}
	}
	
	#endregion

	#region Interaction
	public void Confirm()
	{
		ConfirmAsync();
	}
	
	public void ConfirmAsync(Action callback = null)
	{
		// Cancel stays disabled until confirmAction invokes the callback. If it never does, the
		// dialog stays open with cancel disabled.
		SetButtonEnabled(_cancelButton, false);
		
		// Runs the caller's callback first, then re-enables cancel, then pops the top dialog from
		// the frontend.
		Action SynchronousCallback = () =>
		{
			if(callback!=null)
			{
				callback();
			}

			SetButtonEnabled(_cancelButton, true);
			
			HeavySingleton<BBFrontend>.instance.PopDialog(null);
		};
		
		if (model.confirmAction != null)
		{
			model.confirmAction(SynchronousCallback);
		}
		else
		{			
			SynchronousCallback();
		}
	}
	
	public void Cancel()
	{
		if (model.cancelAction != null)
		{
			model.cancelAction();
		}
	}
	#endregion
	
	public new class DataModel : DialogController.DataModel
	{
		public string message;
		public int cost;
		public string confirmLabel;
		public string cancelLabel;
		public Action<Action> confirmAction;
		public Action cancelAction;
		public GameDataModel.EnumTypes.CurrencyType currency;
		public BBPurchaseModel purchaseModel;

		public override DialogType type
		{
			get { return DialogType.BBPurchaseConfirmDialog; }
		}
		public override DialogSplitterType splitter
		{
			get { return DialogSplitterType.SemiTransparent; }
		}
	}
}

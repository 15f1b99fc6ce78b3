/*
 * Shows one character from a user profile and offers train, evolve and dismiss actions. Setup
 * starts the info view, sets the buttons from the model, then waits until the view reports it is
 * ready. Train, dismiss and close first claim the shared BBButtonGroupHandler with StartHandler
 * and release it with StopHandler when their follow-up finishes. UpdateModel then re-evaluates all
 * three buttons. Evolve instead reads the evolution dialog's model when that dialog hides and
 * closes this dialog once the character has evolved.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;
using BridaFen.Common.Singleton;
using static ServerUtilities;

public class BBCharacterInfoDialog : DialogController
{
	#region ModelData
	/// <summary>
	/// dismissed and evolved are set by this dialog after a successful dismiss or evolution, and
	/// trainAction runs after each finished training.
	/// </summary>
	public class DataModel : DialogController.DataModel
	{
		public UserProfile profile;
		public UserCharacter character;
		public bool dismissed;
		public bool evolved;
		public Action trainAction;

		public override DialogType type { get { return DialogType.BBCharacterInfoDialog; } }
		public override DialogSplitterType splitter { get { return DialogSplitterType.Solid; } }
	}

	public static DataModel CreateDataModel(UserProfile profile, UserCharacter character, Action trainAction = null)
	{
		return new DataModel {
			profile = profile,
			character = character,
			trainAction = trainAction
		};
	}

	public DataModel model { get { return base.model as DataModel; } }
	#endregion

	#region Inspector Data
	[SerializeField]
	private BBCharacterInfoController _infos;
		
	[SerializeField]
	private BBButton _dismissButton;

	[SerializeField]
	private BBButton _trainButton;

	[SerializeField]
	private BBButton _evolveButton;

	[SerializeField]
	private tk2dTextMesh	_evolveCost;
	#endregion

	private BBButtonGroupHandler _buttonGroup;
	
	#region Initialization and Termination
	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());
		
		// The handler is taken from this GameObject, not added, and train, dismiss and close call
		// it without a null check.
		_buttonGroup = gameObject.GetComponent<BBButtonGroupHandler>();
		
		bool done = false;
		_infos.Initialize(BBCharacterInfoController.CreateDataModel(model.profile, model.character),
			() => {
				AddView(_infos);

				done = true;
			});

		// The buttons are set while the info view may still be loading; only AddView waits for the
		// callback.
		checkDismissButton();
		checkTrainButton();
		checkEvolveButton();

		while(!done)
		{
			yield return null;
		}

	}

	/// <summary>
	/// Kept so checkBackEvolution can read the result after the evolution dialog hides.
	/// </summary>
	private BBEvolutionDialogController.DataModel evolutionDialogModel;

	private void UpdateModel(Action callback = null)
	{
		checkTrainButton();
		checkEvolveButton();
		checkDismissButton();

		if(callback != null) callback();
	}
	#endregion

	#region Gui Handling
	private void checkDismissButton()
	{
		// to avoid NRE
		if (_dismissButton != null)
		{
			// A character can be dismissed only if it is not yet dismissed, is still in the
			// inventory and is not on the team.
			bool dismissable = !model.dismissed;

			dismissable = dismissable && model.profile.characterInventory.ContainsValue(model.character);
			dismissable = dismissable && !model.profile.characterTeam.ContainsValue(model.character);

			_dismissButton.gameObject.SetActive(dismissable);
			SetButtonEnabled(_dismissButton, dismissable);
		}
	}
	
	private void checkTrainButton()
	{
		if (_trainButton != null)
		{
			bool trainable = !model.dismissed;
			trainable = trainable && model.profile.characterInventory.ContainsValue(model.character);
			// Training is offered only below MaxLevel; at MaxLevel the evolve check can pass
			// instead, since it needs level at or above MaxLevel.
			trainable = trainable && model.character.level < model.character.characterDM.MaxLevel; 
			
			SetButtonEnabled(_trainButton, trainable);
			_trainButton.gameObject.SetActive(trainable);
		}
	}
	
	private void checkEvolveButton()
	{
		if(model == null)
		{
			Debug.LogError("MODEL IS NULL");
		}

		if(model.character == null)
		{
			Debug.LogError("MODEL LEVEL IS NULL");
		}

		if(model.character.characterDM == null)
		{
			Debug.LogError("MODEL MaxLevel IS NULL");
		}

		if(_evolveButton != null && model != null)
		{
			bool evolvable = model.character.level >= model.character.characterDM.MaxLevel;
			evolvable = evolvable && model.character.HasEvolutionRecipe;
			evolvable = evolvable && model.profile.characterInventory.ContainsValue(model.character);
			// Hidden while an evolution dialog exists, so a second one cannot be opened from here.
			evolvable = evolvable && ! HeavySingleton<DialogManager>.instance.ExistDialog(typeof(BBEvolutionDialogController));

			if(evolvable)
			{
				_evolveButton.gameObject.SetActive(true);
				SetButtonEnabled(_evolveButton, true);
			}
			else
			{
				_evolveButton.gameObject.SetActive(false);
			}
		}
	}
	#endregion

	#region Public Interface
	public void Train()
	{
		TrainAsync();
	}

	public void TrainAsync(Action callback = null)
	{
		// A false result means another action holds the group, and the request is dropped.
		if(_buttonGroup.StartHandler())
		{
			Action trainingCallback = () =>
			{
				// to avoid NRE
				if(_infos != null) _infos.UpdateModel();

				if(model != null && model.trainAction != null)
				{
					model.trainAction();
				}

				UpdateModel();

				_buttonGroup.StopHandler();
			};

			// Training aims one level above the current one, for example from level 4 to 5.
			BBTrainingDialog.DataModel dataModel = BBTrainingDialog.CreateDataModel(
				model.character, model.character.level + 1,
				trainingCallback,
				null);

			// Both the training completion and this hide action call UpdateModel and StopHandler,
			// so the group is released on whichever path runs.
			Action<DialogController> hideAction = (DialogController c) => 
			{
				if(callback != null) callback();

				UpdateModel();
				_buttonGroup.StopHandler();
			};

			HeavySingleton<BBFrontend>.instance.PushFrontendDialog(dataModel, hideAction);
		}
	}

	public void Evolve()
	{
		EvolveAsync();
	}

	public void EvolveAsync(Action callback = null)
	{
		OnEvolve(callback);
	}

	private void OnEvolve(Action callback)
	{               
		evolutionDialogModel = BBEvolutionDialogController.CreateDataModel(model.profile, model.character);
		
		// Evolve does not claim the button group; this check runs when the evolution dialog hides.
		evolutionDialogModel.hideAction = checkBackEvolution;

		Action<DialogController> action = delegate(DialogController d) {
			if( callback != null ) {
				callback();
			}
		};

		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(evolutionDialogModel, action);
	}
	
	private void checkBackEvolution()
	{
		if( evolutionDialogModel.evolved) {
			model.character = evolutionDialogModel.character;
			model.evolved = true;
			HeavySingleton<BBFrontend>.instance.PopDialog( this, null);
		}
	}
	
	public void Dismiss()
	{
		DismissAsync();
	}

	public void DismissAsync(Action callback = null)
	{
		if(_buttonGroup.StartHandler())
		{
			// Team members are refused here too, even though checkDismissButton already hides the
			// button for them.
			if(model.profile.characterTeam.ContainsValue(model.character))
			{
				Debug.LogError("That shouldn't happen!");
				return;
			}
			
			// The dismiss gold comes from the level table for the character's growth curve and
			// current level, and the confirmation text shows it.
			GameCharacterLevelModel level = GameDataModelController.CharacterLevel.GetModelByCurveLevel(model.character.characterDM.KeyGrowthCurve, model.character.level);

			string str = Singleton<LocalizationManager>.instance.Get("ui_dismiss_message", level.DismissGold);
			
			Action cancelAction = () => {
				if(callback != null) callback(); 
				UpdateModel();
				
				_buttonGroup.StopHandler();
			};
			
			Action okAction = () => {
				Singleton<SessionManager>.instance.dismiss(model.character.id, resp => {
					if(resp.Error != null)
					{
						Log.Warning("BBCharacterInfoDialog: DismissAsync Error : {0}", (IError)resp.Error);
						// The purchase error handler gets a retry that calls DismissAsync again
						// and cancelAction as the way out.
						BBPurchaseController.HandlePurchaseError((GameError)resp.Error, () => DismissAsync(callback), cancelAction);
					}
					else
					{
						// Marking the character dismissed hides the train and dismiss buttons;
						// analytics, the HUD refresh and the callback wait for this dialog's pop.
						model.dismissed = true;
						UpdateModel();
						
						HeavySingleton<BBFrontend>.instance.PopDialog(c => {
							BBAnalyticsDismissLog(level.DismissGold);
							HeavySingleton<BBFrontend>.instance.hud.UpdateView();

							if(callback != null) callback();
						});
					}
				});
			};
			
			BBPopupDialogController.DataModel popup = BBPopupDialogController.CreateCancelOkDataModel( Singleton<LocalizationManager>.instance.Get("ui_button_dismiss"), str, okAction, cancelAction, "ui_button_ok", "ui_cancel");
			
			HeavySingleton<BBFrontend>.instance.PushFrontendDialog( popup, null);
		}
	}

	public void Close()
	{
		if(_buttonGroup.StartHandler())
		{
			HeavySingleton<BBFrontend>.instance.PopDialog();
		}
	}
	#endregion
	
	#region Analytics
	/// <summary>
	/// Logs a DISMISS event with the character's data id and the gold amount.
	/// </summary>
	private void BBAnalyticsDismissLog(int gold)
	{
		StringJSONHelper param = new StringJSONHelper();
		param["char_id"] = model.character.characterDM.Id;
		param["gold"] = gold;
		Singleton<UserProfileManager>.instance.UserProfile.BBAnalyticsLog("DISMISS", param);
	}
	#endregion

}

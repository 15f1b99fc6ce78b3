/*
 * Runs an evolution dialog for one user character. It shows the character's current stats beside a
 * preview of its evolution target, along with the recipe requirements and gold cost, and lets the
 * player train or evolve. Initialization builds three child views in parallel and waits on flags
 * set by their callbacks. It then runs UpdateModelCoroutine, which derives the recipe and a
 * preview character and refreshes the requirements and infos. Evolving first forces training up to
 * max level through popups, then asks for a gold purchase, calls the server, plays an animation
 * and replaces this dialog with a character info dialog. Fields tracking levels trained and the
 * attempt outcome feed the analytics record sent by Back and after a completed evolution.
 */
using System;
using System.Collections;
using Analytics;
using BridaFen.Common.Singleton;
using GameDataModel;
using EnumTypes = GameDataModel.EnumTypes;
using GameDataModel.Models;
using LinqTools;
using LitJson;
using Tutorial;
using UnityEngine;


public class BBEvolutionDialogController : DialogController
{
	public class DataModel : DialogController.DataModel
	{
		public UserProfile profile;

		public UserCharacter character;

		/// <summary>
		/// Set to true by the training success callback; evolved is set to true after a completed
		/// evolution, and nothing here resets either.
		/// </summary>
		public bool trained;

		public bool evolved;

		public override DialogType type
		{
			get
			{
				return DialogType.BBEvolutionDialog;
			}
		}

		public override DialogSplitterType splitter
		{
			get
			{
				return DialogSplitterType.Solid;
			}
		}
	}

	[SerializeField]
	private BBCharacterInfoController _currentInfos;

	[SerializeField]
	private BBCharacterInfoController _evolvedInfos;

	[SerializeField]
	private BBEvolutionInfoController _evolutionRequirements;

	[SerializeField]
	private tk2dTextMesh _evolutionCost;

	[SerializeField]
	private BBTriggerSpineAnimation _trainingAnimation;

	[SerializeField]
	private BBButton _trainButton;

	[SerializeField]
	private BBButton _evolveButton;

	private string _originalId;

	private UserCharacter _character;

	private UserCharacter _evolvedCharacter;

	private GameEvolutionRecipeModel _evolutionRecipe;

	/// <summary>
	/// Holds the character level at initialization. The analytics log subtracts it from the current
	/// level, so a level 10 character trained to 15 logs max_train_level 5.
	/// </summary>
	private int _levelsTrained;

	/// <summary>
	/// Evolvability captured once at initialization, before any training in this dialog, and
	/// reported as has_materials.
	/// </summary>
	private bool _has_materials;

	/// <summary>
	/// Attempted is set as soon as the purchase prompt is reached; completed is set only on a
	/// successful server evolve.
	/// </summary>
	private bool _evolutionAttempted;

	private bool _evolutionCompleted;

	public static BBEvolutionDialogController.DataModel CreateDataModel(UserProfile profile, UserCharacter character)
	{
		return new BBEvolutionDialogController.DataModel
		{
			profile = profile,
			character = character
		};
	}

	public new BBEvolutionDialogController.DataModel model
	{
		get
		{
			return base.model as BBEvolutionDialogController.DataModel;
		}
	}

	private void OnEvolveInfo()
	{
		// The preview character is built locally from the recipe target's data model and a level,
		// not taken from the profile inventory.
		BBCharacterInfoDialog.DataModel model = BBCharacterInfoDialog.CreateDataModel(this.model.profile, this._evolvedCharacter, null);
		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(model, null);
	}

	private void OnInfo()
	{
		BBCharacterInfoDialog.DataModel characterInfoModel = BBCharacterInfoDialog.CreateDataModel(this.model.profile, this.model.character, null);
		// When the info dialog hides, a dismissal closes this dialog too through Back, which also
		// logs analytics; otherwise the whole model is refreshed.
		characterInfoModel.hideAction = delegate
		{
			if (characterInfoModel.dismissed)
			{
				this.Back();
			}
			else
			{
				this.UpdateModel(null);
			}
		};
		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(characterInfoModel, null);
	}

	protected override IEnumerator InitializePrimitive()
	{
		yield return base.StartCoroutine(base.InitializePrimitive());
		// The three child initializations run concurrently. Each callback adds its view and sets
		// its own flag, and the loop below yields frames until all three are set.
		bool requirementsDone = false;
		this._evolutionRequirements.Initialize(BBEvolutionInfoController.CreateDataModel(null, null), delegate
		{
			this.AddView(this._evolutionRequirements);
			requirementsDone = true;
		});
		// These snapshots are taken before any training so analytics can compare against them
		// later.
		this._levelsTrained = this.model.character.level;
		this._has_materials = this.model.character.IsEvolvable(this.model.profile, false);
		this._evolutionAttempted = false;
		this._evolutionCompleted = false;
		bool currentDone = false;
		// Both info controllers start with no character; UpdateInfosCoroutine assigns the
		// characters afterwards.
		this._currentInfos.Initialize(BBCharacterInfoController.CreateDataModel(this.model.profile, null, null, new Action(this.OnInfo), null), delegate
		{
			this.AddView(this._currentInfos);
			currentDone = true;
		});
		bool evolvedDone = false;
		this._evolvedInfos.Initialize(BBCharacterInfoController.CreateDataModel(this.model.profile, null, null, new Action(this.OnEvolveInfo), null), delegate
		{
			this.AddView(this._evolvedInfos);
			evolvedDone = true;
		});
		while (!requirementsDone || !currentDone || !evolvedDone)
		{
			yield return null;
		}
		// The tutorial event is raised only after the first full refresh has finished.
		yield return base.StartCoroutine(this.UpdateModelCoroutine(null));
		TutorialMainController.RaiseUserAction(UserActionEventType.UAET_EnterEvolveCharacter);
	}

	public void UpdateModel(Action<BBEvolutionDialogController> callback = null)
	{
		base.StartCoroutine(this.UpdateModelCoroutine(callback));
	}

	private IEnumerator UpdateModelCoroutine(Action<BBEvolutionDialogController> callback = null)
	{
		// With no character or no recipe the recipe is null. That leaves the preview null and
		// makes the shown gold cost 0.
		this._evolutionRecipe = ((this.model.character == null) ? null : this.model.character.characterDM.EvolutionRecipe);
		this._evolvedCharacter = null;
		if (this._evolutionRecipe != null)
		{
			// The preview is the recipe's target at the source character's MaxLevel, so a source
			// with MaxLevel 30 previews its target at level 30.
			this._evolvedCharacter = new UserCharacter
			{
				characterDM = GameDataModelController.Character.GetModel(this._evolutionRecipe.TargetCharId),
				level = this.model.character.characterDM.MaxLevel
			};
			this._evolvedCharacter.UpdateStats();
		}
		bool requirementsDone = false;
		this.UpdateRequirements(delegate
		{
			requirementsDone = true;
		});
		bool infosDone = false;
		this.UpdateInfos(delegate
		{
			infosDone = true;
		});
		// The evolve button is set immediately, without waiting for the child refreshes below.
		bool evolvable = this.model.character.IsEvolvable(this.model.profile, false);
		this.SetButtonEnabled(this._evolveButton, evolvable);
		while (!requirementsDone || !infosDone)
		{
			yield return null;
		}
		if (callback != null)
		{
			callback(this);
		}
		yield break;
	}

	private void UpdateRequirements(Action callback = null)
	{
		base.StartCoroutine(this.UpdateRequirementsCoroutine(callback));
	}

	private IEnumerator UpdateRequirementsCoroutine(Action callback = null)
	{
		bool requirementsDone = false;
		if (this._evolutionRequirements != null)
		{
			// The requirements controller gets the current profile and character before its own
			// refresh. If the controller is missing, the wait is skipped.
			this._evolutionRequirements.model.profile = this.model.profile;
			this._evolutionRequirements.model.character = this.model.character;
			this._evolutionRequirements.UpdateModel(delegate(BBEvolutionInfoController c)
			{
				requirementsDone = true;
			});
		}
		else
		{
			requirementsDone = true;
		}
		if (this._evolutionCost != null)
		{
			this._evolutionCost.text = ((this._evolutionRecipe == null) ? 0 : this._evolutionRecipe.GoldCost).ToString();
		}
		while (!requirementsDone)
		{
			yield return null;
		}
		if (callback != null)
		{
			callback();
		}
		yield break;
	}

	private void UpdateInfos(Action callback = null)
	{
		base.StartCoroutine(this.UpdateInfosCoroutine(callback));
	}

	private IEnumerator UpdateInfosCoroutine(Action callback = null)
	{
		// The evolved panel gets the current character as versusCharacter; the preview can be null
		// when there is no recipe.
		this._currentInfos.model.character = this.model.character;
		this._evolvedInfos.model.character = this._evolvedCharacter;
		this._evolvedInfos.model.versusCharacter = this.model.character;
		bool currentDone = false;
		this._currentInfos.UpdateModel(delegate(BBCharacterInfoController c)
		{
			currentDone = true;
		});
		bool evolvedDone = false;
		this._evolvedInfos.UpdateModel(delegate(BBCharacterInfoController c)
		{
			evolvedDone = true;
		});
		// The train button is enabled only below MaxLevel: level 29 of 30 enables it, while level
		// 30 disables it.
		this.SetButtonEnabled(this._trainButton, this.model.character.level < this.model.character.characterDM.MaxLevel);
		while (!currentDone || !evolvedDone)
		{
			yield return null;
		}
		if (callback != null)
		{
			callback();
		}
		yield break;
	}

	private void BBAnalyticsEvolveLog()
	{
		StringJSONHelper log = new StringJSONHelper();
		log["char_id"] = this._currentInfos.model.character.characterDM.Id;
		log["evo_id"] = (this._evolvedInfos.model.character == null) ? string.Empty : this._evolvedInfos.model.character.characterDM.Id;
		// Values are read from the child panels' models, so they reflect the characters most
		// recently assigned by UpdateInfosCoroutine.
		log["max_train_level"] = this.model.character.level - this._levelsTrained;
		log["has_materials"] = this._has_materials;
		log["evo_attempted"] = this._evolutionAttempted;
		log["evo_completed"] = this._evolutionCompleted;
		Singleton<UserProfileManager>.instance.UserProfile.BBAnalyticsLog("EVOLVE", log);
	}

	public void Back()
	{
		// The analytics record is sent before the pop on every call.
		this.BBAnalyticsEvolveLog();
		HeavySingleton<BBFrontend>.instance.PopDialog(null);
	}

	public void Evolve()
	{
		this.EvolveAsync(null);
	}

	public void EvolveAsync(Action callback = null)
	{
		base.StartCoroutine(this.EvolveAsyncCoroutine(callback));
	}

	private IEnumerator EvolveAsyncCoroutine(Action callback = null)
	{
		TutorialMainController.RaiseUserAction(UserActionEventType.UAET_EnterEvolve);
		// Each pass shows a popup. Cancel pops it, runs the callback and ends the coroutine. Train
		// pops it and opens the training dialog for one level. Because training cancel also sets
		// trained, the level is rechecked, so level 28 of 30 needs at least two passes.
		while (this.model.character.level < this.model.character.characterDM.MaxLevel)
		{
			bool trained = false;
			bool canceled = false;
			HeavySingleton<BBFrontend>.instance.PushFrontendDialog(BBPopupDialogController.CreateDataModel(Singleton<LocalizationManager>.instance.Get("ui_evolution_max_level_title"), Singleton<LocalizationManager>.instance.Get("ui_evolution_max_level_message"), delegate()
			{
				HeavySingleton<BBFrontend>.instance.PopDialog(delegate(DialogController c)
				{
					canceled = true;
				});
			}, Singleton<LocalizationManager>.instance.Get("ui_button_cancel"), delegate()
			{
				HeavySingleton<BBFrontend>.instance.PopDialog(delegate(DialogController c)
				{
					this.TrainAsync(delegate
					{
						trained = true;
					});
				});
			}, Singleton<LocalizationManager>.instance.Get("ui_button_train")), null);
			while (!trained && !canceled)
			{
				yield return null;
			}
			if (canceled)
			{
				if (callback != null)
				{
					callback();
				}
				yield break;
			}
			yield return null;
		}
		// The response stays null until the server callback inside confirmAction assigns it, and
		// the wait below depends on that.
		RestResponse response = null;
		UserCharacter character = this.model.character;
		UserCharacter evolvedCharacter = null;
		this._evolutionAttempted = true;
		// Runs when the purchase is declined: it invokes the callback, pops the confirm dialog and
		// closes the PURCHASE analytics log with completed false.
		Action cancelAction = delegate
		{
			if (callback != null)
			{
				callback();
			}
			HeavySingleton<BBFrontend>.instance.PopDialog(null);
			AnalyticsController.AddLog("PURCHASE", "completed", new object[]
			{
				false
			});
			AnalyticsController.StopLog("PURCHASE", Singleton<UserProfileManager>.instance.UserProfile.GeneratePlayerStateJSON());
		};
		Action<JsonData> confirmAction = delegate(JsonData json)
		{
			// The response is stored before the error check, so an error still ends the wait below
			// and reaches the error popup branch. On success the evolved character is looked up in
			// the profile inventory by the returned id.
			Singleton<SessionManager>.instance.evolve(this.model.character.id, delegate(RestResponse r, string newCharacterId)
			{
				response = r;
				if (response.Error != null)
				{
					Log.Error("BBEvolutionDialogController: EvolveAsync Error", new object[0]);
					return;
				}
				evolvedCharacter = ((response != null && response.Error == null) ? this.model.profile.characterInventory[newCharacterId] : null);
				AnalyticsController.AddLog("PURCHASE", "completed", new object[]
				{
					true
				});
				AnalyticsController.StopLog("PURCHASE", Singleton<UserProfileManager>.instance.UserProfile.GeneratePlayerStateJSON());
				HeavySingleton<BBFrontend>.instance.hud.UpdateView();
			});
		};
		// The evolution is priced at the recipe's gold cost, so _evolutionRecipe must be set by an
		// earlier model update.
		HeavySingleton<BBFrontend>.instance.ShowPurchaseConfirmDialog(new BBPurchaseModel(this._evolutionRecipe.GoldCost, confirmAction, cancelAction, EnumTypes.CurrencyType.GOLD, BBPurchaseModel.PurchaseType.EVOLUTION), Singleton<LocalizationManager>.instance.Get("ui_confirm_evolve"), delegate
		{
		}, true, "ui_continue", "ui_button_cancel");
		while (response == null)
		{
			yield return null;
		}
		if (response.Error == null && evolvedCharacter != null)
		{
			// The evolved character replaces the model's character. If it can evolve again the
			// whole dialog refreshes; otherwise the evolve button is disabled.
			this.model.character = evolvedCharacter;
			GameEvolutionRecipeModel evolutionRecipe = (this.model.character == null) ? null : this.model.character.characterDM.EvolutionRecipe;
			if (evolutionRecipe != null)
			{
				this.UpdateModel(null);
			}
			else
			{
				this.SetButtonEnabled(this._evolveButton, false);
			}
			bool animationDone = false;
			this._evolutionCompleted = true;
			// The animation dialog receives the old character, the evolved one and the requirement
			// models currently held by the requirements controller.
			BBEvolutionAnimationDialogController.DataModel evolutionAnimationModel = BBEvolutionAnimationDialogController.CreateDataModel(this.model.profile, character, evolvedCharacter, Enumerable.ToList<BBEvolutionRequirementController.DataModel>(Enumerable.Select<BBEvolutionRequirementController, BBEvolutionRequirementController.DataModel>(this._evolutionRequirements.requirements, (BBEvolutionRequirementController r) => r.model)));
			evolutionAnimationModel.hideAction = delegate
			{
				animationDone = true;
			};
			HeavySingleton<BBFrontend>.instance.PushFrontendDialog(evolutionAnimationModel, null);
			// This waits until the animation dialog's hideAction fires.
			while (!animationDone)
			{
				yield return CommonWaitForSeconds.waitZero;
			}
			HeavySingleton<BBFrontend>.instance.hud.UpdateView();
			this.UpdateInfos(null);
			if (callback != null)
			{
				callback();
			}
			this.BBAnalyticsEvolveLog();
			this.model.evolved = true;
			// This dialog is popped and replaced by an info dialog for the new character;
			// dismissing that info dialog calls Back, which logs and pops again.
			HeavySingleton<BBFrontend>.instance.PopDialog(delegate(DialogController d)
			{
				BBCharacterInfoDialog.DataModel characterModel = BBCharacterInfoDialog.CreateDataModel(this.model.profile, this.model.character, null);
				Action showAction = delegate
				{
					TutorialMainController.RaiseUserAction(UserActionEventType.UAET_CharacterEvolved);
				};
				Action action = delegate
				{
					if (characterModel.dismissed)
					{
						this.Back();
					}
				};
				characterModel.hideAction = action;
				characterModel.showAction = showAction;
				HeavySingleton<BBFrontend>.instance.PushFrontendDialog(characterModel, null);
			});
		}
		else
		{
			this._evolutionCompleted = false;
			// On failure, the callback runs through the push completion delegate of the error
			// popup.
			HeavySingleton<BBFrontend>.instance.PushFrontendDialog(BBPopupDialogController.CreateErrorDataModel(response.Error, null, "ui_popup_try_again"), delegate(DialogController c)
			{
				if (callback != null)
				{
					callback();
				}
			});
		}
		yield break;
	}

	public void Train()
	{
		this.TrainAsync(null);
	}

	public void TrainAsync(Action callback = null)
	{
		// The training dialog targets exactly one level above the current one. Success marks the
		// model as trained, refreshes the HUD, plays the animation and sound, and then refreshes
		// the infos before the callback. Cancel only runs the callback.
		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(BBTrainingDialog.CreateDataModel(this.model.character, this.model.character.level + 1, false, delegate
		{
			this.model.trained = true;
			HeavySingleton<BBFrontend>.instance.hud.UpdateView();
			this._trainingAnimation.Play();
			AudioController.PlaySFX(SFXClipType.Train);
			this.UpdateInfos(callback);
		}, delegate
		{
			if (callback != null)
			{
				callback();
			}
		}), null);
	}
}

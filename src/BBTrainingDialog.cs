/*
 * Shows a training dialog that previews a character's stats at a target level, prices the upgrade
 * in gold and sends the training request. InitializePrimitive calls updateStats, which fills the
 * from/to labels and computes two costs: one to reach the model's target level and one to reach
 * the character's MaxLevel. Train and MaxTrain open a purchase confirmation whose confirm delegate
 * calls SessionManager.train. On success, onSuccessfullTrain logs analytics and moves the target
 * to the next level before updateStats runs again. The analytics counters are shared fields that
 * updateStats resets, so each success path sets them before calling onSuccessfullTrain.
 */
using LitJson;
using System;
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.Models;

public class BBTrainingDialog : DialogController
{

	/// <summary>
	/// Parameters for one dialog instance, built through CreateDataModel, which clamps level to the
	/// character's MaxLevel.
	/// </summary>
	public class DataModel : DialogController.DataModel
	{
		public UserCharacter character;
		public int level;
		public Action confirmAction;
		public Action cancelAction;
		/// <summary>
		/// When true, updateStats disables both train buttons after every other branch, whatever
		/// the level state.
		/// </summary>
		public bool forceDisableTrainButton = false;

		public override DialogType type 
		{
			get {
				return DialogType.BBTrainingDialog;
			}
		}

		public override DialogSplitterType splitter
		{
			get {
				return DialogSplitterType.SemiTransparent;
			}
		}
	}
	
	[UnityEngine.SerializeField]
	private tk2dTextMesh _prompt;
	[UnityEngine.SerializeField]
	private tk2dTextMesh _fromLvl;
	[UnityEngine.SerializeField]
	private tk2dTextMesh _toLvl;
	[UnityEngine.SerializeField]
	private tk2dTextMesh _fromPower;
	[UnityEngine.SerializeField]
	private tk2dTextMesh _toPower;
	[UnityEngine.SerializeField]
	private tk2dTextMesh _fromSpeed;
	[UnityEngine.SerializeField]
	private tk2dTextMesh _toSpeed;
	[UnityEngine.SerializeField]
	private tk2dTextMesh _fromHp;
	[UnityEngine.SerializeField]
	private tk2dTextMesh _toHp;
	[UnityEngine.SerializeField]
	private BBCostButton _trainButton;
	[UnityEngine.SerializeField]
	private BBCostButton _maxTrainButton;
	[UnityEngine.SerializeField]
	private BBButton _backButton;
	[UnityEngine.SerializeField]
	private BBTriggerSpineAnimation _trainingAnimation;
    
    // train cost
    int _totalCost = 0;
    /// <summary>
    /// Gold needed to go from the character's level up to MaxLevel; _totalCost, computed with it,
    /// covers only up to model.level and is also reported as total_train_cost.
    /// </summary>
    int _totalMaxTrainCost = 0;

    // battleblitz analytics params
    int _numTrains = 0;
    /// <summary>
    /// Set only by a successful MaxTrain; updateStats clears it together with _numTrains and
    /// _totalCost.
    /// </summary>
    bool _maxTrained = false;

    /// <summary>
    /// Added in InitializePrimitive. TrainAsync and MaxTrainAsync call StartHandler before the
    /// purchase prompt and StopHandler on the success, error and cancel paths, so neither may run
    /// before initialization.
    /// </summary>
    private BBButtonGroupHandler _buttonGroup;

	/// <summary>
	/// Overload that leaves forceDisableTrainButton false.
	/// </summary>
	public static DataModel CreateDataModel(UserCharacter character, int level, Action confirmAction = null, Action cancelAction = null)
	{
        return CreateDataModel(character, level, false, confirmAction, cancelAction);
    }

    public static DataModel CreateDataModel(UserCharacter character, int level, bool forceDisableTrainButton, Action confirmAction = null, Action cancelAction = null)
    {
        DataModel dm = new DataModel();
        dm.character = character;
        // Clamping keeps the target within the growth curve: with MaxLevel 30, a requested level
        // 35 becomes 30, so the cost loops in updateStats never look up a level above MaxLevel.
        dm.level = UnityEngine.Mathf.Min(character.characterDM.MaxLevel, level);
        dm.confirmAction = confirmAction;
        dm.cancelAction = cancelAction;
        dm.forceDisableTrainButton = forceDisableTrainButton;

        return dm;
    }

    /// <summary>
    /// Retargets the dialog at a new level, clamped as in CreateDataModel, then runs callback
    /// synchronously; labels refresh only if the callback calls updateStats.
    /// </summary>
    private void UpdateDataModel(UserCharacter character, int level, Action callback)
	{
		model.character = character;
		model.level = level = UnityEngine.Mathf.Min(character.characterDM.MaxLevel, level);
		if (callback != null) callback();
	}
	
	/// <summary>
	/// Hides the base property; the cast yields null when the base model is not this dialog's
	/// DataModel.
	/// </summary>
	public new DataModel model
	{
		get {
			return base.model as DataModel;
		}
	}

	[UnityEngine.SerializeField]
	private RemoteSpriteLoader _pedestal;
	public tk2dSprite pedestalSprite { get; private set; }
	
	/// <summary>
	/// Base initialization finishes first so model is available. The button group must exist before
	/// any Train call, and updateStats fills labels and costs before the pedestal loads.
	/// </summary>
	protected override System.Collections.IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());
        _buttonGroup = gameObject.AddComponent("BBButtonGroupHandler") as BBButtonGroupHandler;
        updateStats();
		showPedestal();
		Tutorial.TutorialMainController.RaiseUserAction(Tutorial.UserActionEventType.UAET_EnterCharacterTrain);
	}

    /// <summary>
    /// Always resets the analytics counters first, so callers that report them must read them
    /// before this runs. It then picks one of three layouts: trainable; maxed out (the target is
    /// MaxLevel and the character is already there), where every target label shows the maxed-out
    /// text; or the target is below MaxLevel but not above the character, where the target rows are
    /// hidden.
    /// </summary>
    private void updateStats()
    {
        _fromLvl.text = model.character.level.ToString();
        _fromHp.text = model.character.hp.ToString();
        _fromPower.text = model.character.power.ToString();
        _fromSpeed.text = model.character.speed.ToString();

        // reset analyitic params
        _totalCost = 0;
        _numTrains = 0;
        _maxTrained = false;

        // check not null to allow using base scene
        if (_trainButton != null) 
            _trainButton.currency = GameDataModel.EnumTypes.CurrencyType.GOLD;
        if (_maxTrainButton != null)
            _maxTrainButton.currency = GameDataModel.EnumTypes.CurrencyType.GOLD;

        // Example of the trainable case: level 3, target 5 and MaxLevel 7 give _totalCost =
        // cost(4)+cost(5) and _totalMaxTrainCost = cost(4)+cost(5)+cost(6)+cost(7).
        if (model.character.level < model.level && model.level <= model.character.characterDM.MaxLevel)
        {
            // Enough character level exist
            _totalCost = 0;
            GameCharacterLevelModel costModel = null;
            // Each iteration adds the cost of stepping into level i on the character's growth
            // curve, starting from the level after the current one.
            for (int i = model.character.level + 1; i <= model.level; i++)
            {
                costModel = GameDataModelController.CharacterLevel.GetModelByCurveLevel(model.character.characterDM.KeyGrowthCurve, i);
                _totalCost += costModel.Cost;
            }

            _totalMaxTrainCost = 0;
            for (int i = model.character.level + 1; i <= model.character.characterDM.MaxLevel; i++)
            {
                costModel = GameDataModelController.CharacterLevel.GetModelByCurveLevel(model.character.characterDM.KeyGrowthCurve, i);
                _totalMaxTrainCost += costModel.Cost;
            }

            _prompt.text = (costModel != null) ? Singleton<LocalizationManager>.instance.Get("ui_train_for", costModel.Cost) : string.Empty;

		    if (_trainButton != null)
			    _trainButton.cost = _totalCost;
			if (_maxTrainButton != null)
                _maxTrainButton.cost = _totalMaxTrainCost;

            // Target values are shown against the maximum, such as "5 / 7" for level; power, speed
            // and HP are computed for model.level.
            _toLvl.text = string.Format("{0} / {1}", model.level, model.character.characterDM.MaxLevel);
			_toPower.text = string.Format("{0} / {1}", model.character.characterDM.AdjustedPower(model.level), model.character.characterDM.MaxPower);
			_toSpeed.text = string.Format("{0} / {1}", model.character.characterDM.AdjustSpeed(model.level), model.character.characterDM.MaxSpeed);
			_toHp.text = string.Format("{0} / {1}", model.character.characterDM.AdjustedHP(model.level), model.character.characterDM.MaxHp);
		}
        else if (model.level >= model.character.characterDM.MaxLevel)
        {
            // Max out character level
            _toLvl.text = Singleton<LocalizationManager>.instance.Get("ui_train_maxed_out");
            _toPower.text = Singleton<LocalizationManager>.instance.Get("ui_train_maxed_out");
            _toSpeed.text = Singleton<LocalizationManager>.instance.Get("ui_train_maxed_out");
            _toHp.text = Singleton<LocalizationManager>.instance.Get("ui_train_maxed_out");

            // Deactivate train buttons
            enableTrainButtons(false);
        }
        else
        {
            // map character have max character level
			_prompt.text = Singleton<LocalizationManager>.instance.Get("ui_max_unit_level");
            // Example: level 5, target 4, MaxLevel 10. The rows are hidden by deactivating each
            // label's parent object.
            _toLvl.gameObject.transform.parent.gameObject.SetActive(false);
            _toHp.gameObject.transform.parent.gameObject.SetActive(false);
            _toPower.gameObject.transform.parent.gameObject.SetActive(false);

            //Deactivate train buttons
            enableTrainButtons(false);
        }

        // Applied last, so it also covers the trainable branch, which does not change button state
        // itself.
        if (model.forceDisableTrainButton)
        {
            //Deactivate train buttons
            enableTrainButtons(false);
        }
    }

	/// <summary>
	/// Loads the pedestal art keyed by the character's data-model id. The callback keeps the sprite
	/// and, when it has a renderer, registers it with the dialog and enables it.
	/// </summary>
	private void showPedestal()
	{
		_pedestal.id = this.model.character.characterDM.Id;
		_pedestal.Reload(s => {

			pedestalSprite = null;
			pedestalSprite = s;
			
			if (pedestalSprite.renderer != null) {
				this.AddRenderer(s.renderer);
				SetRendererEnabled(pedestalSprite.renderer, true);
			}
			
		});
	}
	
	protected override System.Collections.IEnumerator ShowPrimitive(bool animate)
	{
		yield return StartCoroutine(base.ShowPrimitive(animate));
	}

	/// <summary>
	/// Reports the counters set by the success path. onSuccessfullTrain calls this before
	/// UpdateDataModel's callback reaches updateStats and clears them.
	/// </summary>
	void BBAnalyticsTrainLog()
	{
		StringJSONHelper jsonHelper = new StringJSONHelper();
		
		jsonHelper["char_id"] = model.character.characterDM.Id;
		jsonHelper["num_trains"] = _numTrains;
		jsonHelper["max_trained"] = _maxTrained;
		jsonHelper["total_train_cost"] = _totalCost;
		jsonHelper["post_level"] = model.level;

		Singleton<UserProfileManager>.instance.UserProfile.BBAnalyticsLog("TRAIN", jsonHelper);
	}
	
	public void MaxTrain() { MaxTrainAsync(null); }
	/// <summary>
	/// StartHandler runs, then a purchase confirmation priced at _totalMaxTrainCost appears;
	/// confirming runs f, which asks the server to train straight to MaxLevel. cancelAction serves
	/// both the dialog's cancel and error handling: it stops the handler, runs callback, closes the
	/// purchase log as not completed and forwards to the model's cancelAction.
	/// </summary>
	public void MaxTrainAsync(Action callback = null)
	{
        _buttonGroup.StartHandler();
        Action cancelAction = () => { _buttonGroup.StopHandler(); 
            if (callback!=null)callback();
            BBAnalyticsTrainingLog(false);
            if (model.cancelAction != null)
                model.cancelAction(); 
        };
		// The JSON argument passed in by the purchase dialog is not read.
		Action<JsonData> f = (json) => {
			Singleton<SessionManager>.instance.train(model.character.id, model.character.characterDM.MaxLevel, (resp) => {
                
                if (resp.Error != null) 
				{
                    Log.Warning("BBTrainingDialog: MaxTrainAsync Error : {0}", resp.Error);

					_buttonGroup.StopHandler();

					// Error handling gets a retry that restarts the whole flow with the same
					// callback, plus the same cancelAction for giving up. The handler is stopped
					// first because the retry starts it again.
					BBPurchaseController.HandlePurchaseError((ServerUtilities.GameError)resp.Error, () => MaxTrainAsync(callback), cancelAction);


					return;
				}

                // set analytics params
                _totalCost = _totalMaxTrainCost;
                _maxTrained = true;

                onSuccessfullTrain();
                BBAnalyticsTrainingLog(true);
                if (model.confirmAction != null)
                    model.confirmAction();
                _buttonGroup.StopHandler();
				
				if (callback != null) callback();
					
			});
		};
		HeavySingleton<BBFrontend>.instance.ShowPurchaseConfirmDialog(new BBPurchaseModel(_totalMaxTrainCost, f, cancelAction,
                    GameDataModel.EnumTypes.CurrencyType.GOLD, BBPurchaseModel.PurchaseType.TRAIN), Singleton<LocalizationManager>.instance.Get("ui_confirm_training"), 
				null, false, "ui_continue", "ui_button_cancel");
	}
	
	public void Train() { TrainAsync(null);}
	/// <summary>
	/// Same flow as MaxTrainAsync, but priced at _totalCost and training to model.level; success
	/// increments _numTrains instead of setting the max flag.
	/// </summary>
	public void TrainAsync(Action callback = null) 
    {
        _buttonGroup.StartHandler();
        Action cancelAction = () => { _buttonGroup.StopHandler(); if (callback != null) callback(); BBAnalyticsTrainingLog(false); 
            if (model.cancelAction != null)
                model.cancelAction(); 
        };
		Action<JsonData> f = (json) => {
			Singleton<SessionManager>.instance.train(model.character.id, model.level, (resp) => {

				if (resp.Error != null) 
				{
					_buttonGroup.StopHandler();

					BBPurchaseController.HandlePurchaseError((ServerUtilities.GameError)resp.Error, () => TrainAsync(callback), cancelAction);


					return;
				}

				// set analytics params
                _numTrains = _numTrains+1;

                onSuccessfullTrain();
                BBAnalyticsTrainingLog(true);
                if (model.confirmAction != null)
                    model.confirmAction();
                _buttonGroup.StopHandler();

				if (callback != null) callback();
					
			});
		};
		HeavySingleton<BBFrontend>.instance.ShowPurchaseConfirmDialog(new BBPurchaseModel(_totalCost, f, cancelAction,
                    GameDataModel.EnumTypes.CurrencyType.GOLD, BBPurchaseModel.PurchaseType.TRAIN), Singleton<LocalizationManager>.instance.Get("ui_confirm_training"), 
				null, false, "ui_continue", "ui_button_cancel");
	}

	/// <summary>
	/// Applies the same enabled state to both cost buttons.
	/// </summary>
	private void enableTrainButtons(bool enabled)
    {
        SetButtonEnabled(_trainButton, enabled);
        SetButtonEnabled(_maxTrainButton, enabled);
    }

    /// <summary>
    /// Order matters: sound, animation and HUD refresh come first. The TRAIN analytics entry
    /// follows while the counters still hold this purchase. Last, the target moves to one above
    /// character.level, clamped to MaxLevel, and the stats are recomputed.
    /// </summary>
    private void onSuccessfullTrain()
	{
		// play train success audio
		AudioController.PlaySFX(SFXClipType.Train);
		_trainingAnimation.Play();

		// update HUD: gold
		HeavySingleton<BBFrontend>.instance.hud.UpdateView();

		// send analytics log
		BBAnalyticsTrainLog();

		// update train dialog
        UpdateDataModel(model.character, model.character.level + 1, () => {
            _buttonGroup.StopHandler();
            updateStats(); 
        });
    }

    /// <summary>
    /// Adds the completed flag to the open PURCHASE log and closes it with the player state; called
    /// from both the success and cancel paths.
    /// </summary>
    void BBAnalyticsTrainingLog(bool completed)
    {
        Analytics.AnalyticsController.AddLog("PURCHASE", "completed", completed);
        Analytics.AnalyticsController.StopLog("PURCHASE", Singleton<UserProfileManager>.instance.UserProfile.GeneratePlayerStateJSON());
    }
	
	/// <summary>
	/// Runs the model's cancel action, raises the tutorial event, then pops this dialog.
	/// </summary>
	public void Cancel()
	{
		if (model.cancelAction != null) 
			model.cancelAction();
        Tutorial.TutorialMainController.RaiseUserAction(Tutorial.UserActionEventType.UAET_CharacterMaxTrained);
        HeavySingleton<BBFrontend>.instance.PopDialog();
    }
}

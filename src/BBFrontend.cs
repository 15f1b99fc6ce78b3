using LinqTools;
using System;
using System.IO;
using BridaFen.Common;
using LitJson;
using GameDataModel;
using EnumTypes = GameDataModel.EnumTypes;
using GameDataModel.Models;
using GameDataModel.EnumTypes;
using BridaFen.Common.Singleton;

/// <summary>
/// The primary BloodBrothers frontend singleton.
/// </summary>
public class BBFrontend : HeavySingleton<BBFrontend>, IInputController
{
    private BBFrontendConfig _config;
    private BBFrontendCamera _frontendCamera;
    private UnityEngine.Camera _camera;
    private tk2dUIManager _inputManager;
    private HudController _hud;
    private UnityEngine.GameObject _loadingOverlay;
    private string _message;
    private int _loadingPopupCount;

    // Since we always disable input when showing the loading overlay, we have to remember the enabled state for when we disable it.
    private bool _inputEnabledCachedValue = true;

    /// <summary>
    /// Determines if the frontend is initialized/ready to load UI dialogs.
    /// </summary>
    public bool initialized
    {
        // Initialize always leaves a non-null config, falling back to the default resource, so
        // this becomes true after the first Initialize call.
        get { return _config != null; }
    }

    /// <summary>
    /// Provies access to the render frontend camera.
    /// </summary>
    public BBFrontendCamera frontendCamera
    {
        // Created lazily from the config prefab, so Initialize must run first; reading this
        // earlier fails on the null config.
        get
        {
            if (_frontendCamera == null)
            {
                UnityEngine.GameObject go = UnityEngine.Object.Instantiate(_config.cameraPrefab) as UnityEngine.GameObject;
                _frontendCamera = go.GetComponent<BBFrontendCamera>();
                _frontendCamera.transform.parent = this.transform;
                _frontendCamera.transform.localPosition = UnityEngine.Vector3.zero;
            }
            return _frontendCamera;
        }
    }

    /// <summary>
    /// Provides access to the frontend camera.
    /// </summary>
    public UnityEngine.Camera camera
    {
        get
        {
            if (_camera == null)
            {
                _camera = frontendCamera.gameObject.GetComponent<UnityEngine.Camera>();
            }
            return _camera;
        }
    }

    /// <summary>
    /// Provides access to the frontend input manager.
    /// </summary>
    public tk2dUIManager inputManager
    {
        get
        {
            if (_inputManager == null)
            {
                _inputManager = camera.gameObject.GetComponent<tk2dUIManager>();
            }
            return _inputManager;
        }
    }

    /// <summary>
    /// Provides access to the in-game HUD.
    /// </summary>
    public HudController hud
    {
        get
        {
            if (_hud == null)
            {
                // The HUD is parented under the HUD dialog layer so its layout stack stays in step
                // with the dialogs pushed on the layers.
                _hud = (UnityEngine.Object.Instantiate(_config.hudPrefab) as UnityEngine.GameObject).GetComponent<HudController>();
                _hud.SetCamera(camera);
                _hud.transform.parent = frontendCamera.hudLayer.transform;
                _hud.transform.localPosition = UnityEngine.Vector3.zero;
            }
            return _hud;
        }
    }

    /// <summary>
    /// Provides access to the loading overlay. The overlay is added to the scene when first accessed.
    /// </summary>
    private UnityEngine.GameObject loadingOverlay
    {
        get
        {
            if (_loadingOverlay == null)
            {
                _loadingOverlay = UnityEngine.Object.Instantiate(_config.loadingOverlayPrefab) as UnityEngine.GameObject;
                _loadingOverlay.transform.parent = frontendCamera.loadingLayer.transform;
                _loadingOverlay.transform.localPosition = UnityEngine.Vector3.zero;

                // The message is read only when the overlay is first created, so a message set
                // while the overlay is already shown does not appear.
                if (!string.IsNullOrEmpty(_message))
                {
                    UnityEngine.GameObject loadingMessage = UnityEngine.Object.Instantiate(_config.loadingOverlayMessage) as UnityEngine.GameObject;
                    loadingMessage.transform.parent = _loadingOverlay.transform;
                    loadingMessage.transform.localPosition = new UnityEngine.Vector3(0f, -250f, -5f);
                    tk2dTextMesh loadingTextMesh = loadingMessage.GetComponent<tk2dTextMesh>();
                    loadingTextMesh.text = _message;
                }
            }
            return _loadingOverlay;
        }
    }

    /// <summary>
    /// Initializes the frontend singleton.
    /// </summary>
    /// <param name="config">Configuration data to set-up the initial cameras and other resources.</param>
    public void Initialize(BBFrontendConfig config = null)
    {
        _config = config;
        if (_config == null)
        {
            _config = UnityEngine.Resources.Load<BBFrontendConfig>("DefaultFrontendConfig");
        }

        transform.position = _config.position;

        // The popup layer is not in this list, although PushPopupDialog pushes onto it.
        DialogManager.instance.Initialize(this, new DialogLayer[]
        {
            frontendCamera.frontendLayer,
            frontendCamera.hudLayer,
            frontendCamera.tutorialLayer,
            frontendCamera.loadingLayer
        }, new System.Collections.Generic.KeyValuePair<DialogSplitterType, UnityEngine.GameObject>[]
        {
            new System.Collections.Generic.KeyValuePair<DialogSplitterType, UnityEngine.GameObject>(DialogSplitterType.Solid, _config.solidSplitterPrefab),
            new System.Collections.Generic.KeyValuePair<DialogSplitterType, UnityEngine.GameObject>(DialogSplitterType.SemiTransparent, _config.semiTransparentSplitterPrefab)
        }, _config.preloadedDialogs);

        _loadingPopupCount = 0;
    }

    /*
     * The following inlines simplify simply pushing dialogs onto the proper layers.
     */

    /// <summary>
    /// Pushes a dialog onto the BBFrontend.frontendCamera.frontendLayer DialogLayer.
    /// </summary>
    /// <param name="model">Data model that defines the dialog.</param>
    /// <param name="callback">Callback invoked with the pushed controller.</param>
    public void PushFrontendDialog(DialogController.DataModel model, Action<DialogController> callback = null)
    {
        PushDialog(model, frontendCamera.frontendLayer, callback);
    }

    /// <summary>
    /// Pushes a dialog onto the BBFrontend.frontendCamera.tutorialLayer DialogLayer.
    /// </summary>
    /// <param name="model">Data model that defines the dialog.</param>
    /// <param name="callback">Callback invoked with the pushed controller.</param>
    public void PushTutorialDialog(DialogController.DataModel model, Action<DialogController> callback = null)
    {
        PushDialog(model, frontendCamera.tutorialLayer, callback);
    }

    /// <summary>
    /// Pushes a dialog onto the BBFrontend.frontendCamera.popupLayer DialogLayer.
    /// </summary>
    /// <param name="model">Data model that defines the dialog.</param>
    /// <param name="callback">Callback invoked with the pushed controller.</param>
    public void PushPopupDialog(DialogController.DataModel model, Action<DialogController> callback = null)
    {
        PushDialog(model, frontendCamera.popupLayer, callback);
    }

    /// <summary>
    /// Pushes a dialog onto a DialogLayer and shows any associated layout with this dialog onto the HUD.
    /// </summary>
    /// <param name="model">Data model that defines the dialog.</param>
    /// <param name="layer">Layer to push this dialog onto.</param>
    /// <param name="callback">Callback invoked with the pushed controller.</param>
    public void PushDialog(DialogController.DataModel model, DialogLayer layer, Action<DialogController> callback = null)
    {
        // The HUD layout is pushed only after the dialog push completes, so every push adds one
        // HUD layout and every pop below removes one, keeping both stacks the same depth.
        DialogManager.instance.PushDialog(model, layer, (c) =>
        {
            hud.PushLayout(model.type);
            if (callback != null)
            {
                callback(c);
            }
        });
    }

    /// <summary>
    /// Pops a dialog off of its layer and syncs the layout to the HUD layout stack.
    /// </summary>
    /// <param name="callback">Callback invoked with the popped controller.</param>
    public void PopDialog(Action<DialogController> callback = null)
    {
        DialogManager.instance.PopDialog((c) =>
        {
            hud.PopLayout();
            if (callback != null)
            {
                callback(c);
            }
        });
    }

    /// <summary>
    /// Pops the top most dialog controller off of its layer and syncs the layout to the HUD layout stack.
    /// </summary>
    /// <param name="controller">The controller from the top of its layer's dialog stack.</param>
    /// <param name="callback">Callback invoked with the popped controller.</param>
    public void PopDialog(DialogController controller, Action<DialogController> callback = null)
    {
        DialogManager.instance.PopDialog(controller, (c) =>
        {
            hud.PopLayout();
            if (callback != null)
            {
                callback(c);
            }
        });
    }

    /// <summary>
    /// Pops all of the dialog off of its layer and syncs the layout to the HUD layout stack.
    /// </summary>
    /// <param name="callback">Callback invoked once all dialogs have been popped.</param>
    public void PopAllDialog(Action callback = null)
    {
        DialogManager.instance.PopAllDialog(() =>
        {
            // Clears the whole HUD layout stack to match the emptied dialog layers.
            HeavySingleton<BBFrontend>.instance.hud.PopAllLayout();
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Input control from the IInputControl interface.
    /// </summary>
    /// <param name="enabled">Determines if input should be enabled.</param>
    public void SetInputEnabled(bool enabled)
    {
        // While a loading request is pending, input is forced off by LateUpdate, so the request is
        // only cached and applied once the overlay clears.
        if (_loadingPopupCount > 0)
        {
            _inputEnabledCachedValue = enabled;
        }
        else
        {
            _inputEnabledCachedValue = enabled;
            inputManager.InputEnabled = enabled;
        }
    }

    /// <summary>
    /// Shows the out connection error popup.
    /// </summary>
    /// <param name="cb">Cb.</param>
    public void ShowConnectionErrorPopup(int errorCode, Action cb)
    {
        PushFrontendDialog(BBPopupDialogController.CreateOkDataModel(

            Singleton<LocalizationManager>.instance.Get("ui_login_error_title"),
            Singleton<LocalizationManager>.instance.Get("ui_login_error_description"),
            cb),
            null);

    }

    /// <summary>
    /// Shows the credential error popup.
    /// </summary>
    /// <param name="cb">Cb.</param>
    public void ShowCredentialErrorPopup(Action cb)
    {
        PushFrontendDialog(BBPopupDialogController.CreateOkDataModel(
            
            Singleton<LocalizationManager>.instance.Get("ui_login_credentials_title"),
            Singleton<LocalizationManager>.instance.Get("ui_login_credentials_description"),
            cb),
            null);
        
    }

    /// <summary>
    /// Finishes linking the user: sets up the upgrade with the facebook account when connected, then shows the success popup.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="cb">Cb.</param>
    public void FinishUserLinkProcess(string name, Action cb)
    {
        // When Facebook is connected the success popup waits for the upgrade response; otherwise
        // it is shown at once.
        if(SocialApiAdapter.instance.IsFacebookConnected() == true){
            SessionManager.instance.SetUpgradeWithFB(
                (response) => 
            {
                ShowUpgradeSuccessPopup(cb);
            });
        }
        else{
            Log.ErrorNoTrace(">>>BBFrontend.FinishUserLinkProcess:: Changing Nickname is not Currently Supported.");
            ShowUpgradeSuccessPopup(cb);    
        }
    }



    public void ShowUpgradeSuccessPopup(Action cb)
    {
        PushFrontendDialog(BBPopupDialogController.CreateOkDataModel(

            Singleton<LocalizationManager>.instance.Get("ui_upgrade_success_title"),
            Singleton<LocalizationManager>.instance.Get("ui_upgrade_success_description"),
            cb),
            null);
    }

    private void LateUpdate()
    {
        // Runs every frame after Update, so input stays off and the overlay visible for as long as
        // any ShowLoadingPopup call is unmatched, even if a dialog re-enables input in between.
        if (_loadingPopupCount > 0)
        {
            inputManager.InputEnabled = false;
            loadingOverlay.SetActive(true);
        }
        else if (_loadingOverlay != null)
        {
            // The player's last requested input state is restored only now, after every loading
            // request has been cleared, because it was cached while the overlay forced input off.
            SetInputEnabled(_inputEnabledCachedValue);
            _inputEnabledCachedValue = inputManager.InputEnabled;
            loadingOverlay.SetActive(false);
            // Resets the counter so that extra ClearLoadingPopup calls, which can drive it below
            // zero, do not swallow the next ShowLoadingPopup.
            _loadingPopupCount = 0;

            // The overlay is destroyed rather than kept hidden so the next show rebuilds it with
            // the current message, because the message label is only added when the overlay is
            // created.
            UnityEngine.Object.Destroy(_loadingOverlay);
            _loadingOverlay = null;

        }
        else{
            // With no overlay alive a negative count from unmatched clears is reset here too;
            // otherwise a later ShowLoadingPopup would leave the count at or below zero and show
            // nothing.
            _loadingPopupCount = 0;
        }
    }

    /// <summary>
    /// Shows the loading popup.
    /// </summary>
    /// <param name="message">Message.</param>
    public void ShowLoadingPopup(string message = "")
    {
        // Calls are counted so nested loads keep the overlay up until every one has been cleared.
        // An empty message keeps any earlier message.
        ++_loadingPopupCount;
        if (!string.IsNullOrEmpty(message))
        {
            _message = message;
        }
    }

    /// <summary>
    /// Clears the loading popup.
    /// </summary>
    public void ClearLoadingPopup()
    {
        // Each call must pair with one ShowLoadingPopup; clearing the message here means a
        // still-pending load shows no text if its overlay is rebuilt.
        --_loadingPopupCount;
        _message = string.Empty;
    }

    /// <summary>
    /// Behaviour for the logout - referenced in MenuProfileMenuController as the 'LogoutClicked'.
    /// </summary>
    public void LogoutBehaviour()
    {
        // Pending work is cancelled before the local files are deleted, so no queued job writes to
        // them while they are being removed.
        Singleton<WorkQueue>.instance.CancelAll();

        //To prevent silent errors of the bank keys issue and the tokens. Clearing out all the local files at logout, then quit.
        string[] files = Directory.GetFiles(UnityEngine.Application.persistentDataPath);
        foreach (string file in files)
        {
            // A file that cannot be deleted is skipped so the rest are still removed and the app
            // still quits.
            try
            {
                File.Delete(file);
            }
            catch
            {}
        }              
        
        QuitUtility.Quit();
    }

    /// <summary>
    /// Shows the get ASC error popup.
    /// </summary>
    /// <param name="cb">Cb.</param>
    public void ShowGetASCErrorPopup(Action cb)
    {
        if (cb != null)
        {
            cb();
        }
    }

    /// <summary>
    /// Shows the purchase ASC success popup.
    /// </summary>
    /// <param name="cb">Cb.</param>
    public void ShowPurchaseASCSuccessPopup(Action cb)
    {
        if (cb != null)
        {
            cb();
        }
    }

    /// <summary>
    /// Shows the get ASC error popup.
    /// </summary>
    /// <param name="cb">Cb.</param>
    public void ShowGetASCItemsErrorPopup(Action cb)
    {
        if (cb != null)
        {
            cb();
        }
    }

    /// <summary>
    /// Shows the purchase confirm dialog.
    /// </summary>
    /// <param name="purchaseModel">Purchase model.</param>
    /// <param name="message">Message to describe the purchase confirmation dialog. Must be localized already.</param>
    /// <param name="callback">Callback - optional.</param>
    /// <param name="showConfirmation">If set to <c>true</c> show confirmation.</param>
    /// <param name="cancelLabel">Cancel label.</param>
    /// <param name="confirmLabel">Confirm label.</param>
    public void ShowPurchaseConfirmDialog(BBPurchaseModel purchaseModel, string message, Action callback = null, bool showConfirmation = true, string confirmLabel = "ui_continue", string cancelLabel = "ui_button_cancel")
    {
        // Gem purchases stop here while the bank is disabled, before any funds check, and only the
        // cancel callback can run.
        if (BBPurchaseController.isBankDisabled && purchaseModel.CurrencyType == CurrencyType.GEMS)
        {
            PushFrontendDialog(BBPopupDialogController.CreateOkDataModel(
                Singleton<LocalizationManager>.instance.Get("ui_error_message_BankError_Disabled"),
                Singleton<LocalizationManager>.instance.Get("ui_error_title_BankError_Disabled"),
                purchaseModel.CancelCallBack));
            return;
        }

        // With enough funds the purchase goes ahead, either after a confirm dialog or straight
        // away when showConfirmation is false.
        if (BBPurchaseController.CheckFundsByCurrency(purchaseModel.CurrencyType, purchaseModel.Cost))
        {
            if (showConfirmation)
            {
                PushFrontendDialog(BBPurchaseConfirmDialog.CreateDataModel(
                    purchaseModel, 
                    message, 
                    purchaseModel.CurrencyType,
                    (cb) =>
                    {
                        BBPurchaseController.BuyWithCurrency(purchaseModel, () =>
                            {
                                if (callback != null) 
                                { 
                                    callback(); 
                                }
                                if (cb != null) 
                                { 
                                    cb(); 
                                }
                            });
                    },
                    () =>
                    {
                        // The dialog is popped here only when a cancel callback exists; without
                        // one, cancelling does nothing in this code.
                        if (purchaseModel.CancelCallBack != null)
                        {
                            PopDialog();
                            purchaseModel.CancelCallBack();
                        }
                    },
                    confirmLabel,
                    cancelLabel));
            }
            else
            {
                Action onSuccess = () =>
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    };
                BBPurchaseController.BuyWithCurrency(purchaseModel, onSuccess);        
            }
        }
        else if (purchaseModel.CurrencyType == CurrencyType.GEMS)
        {
            Action pushGemStoreDialog = () =>
                {
                    if (BBPurchaseController.isGemBankDisabled)
                    {
                        PushFrontendDialog(BBPopupDialogController.CreateOkDataModel(
                            Singleton<LocalizationManager>.instance.Get("ui_error_message_BankError_Disabled"),
                            Singleton<LocalizationManager>.instance.Get("ui_error_title_BankError_Disabled"),
                            purchaseModel.CancelCallBack));
                    }
                    else
                    {
                        BBStoreDialogController.DataModel model = 
                            BBStoreDialogController.CreateDataModel(Singleton<UserProfileManager>.instance.UserProfile, EnumTypes.StorePaymentType.GEMS, null, false);

                        model.autohide = true;
                        // When the store hides, funds are checked again; if the player now has
                        // enough, the purchase runs without another confirmation, otherwise it is
                        // cancelled.
                        model.hideAction = () =>
                        {
                            if (BBPurchaseController.CheckFundsByCurrency(purchaseModel.CurrencyType, purchaseModel.Cost))
                            {
                                ShowPurchaseConfirmDialog(purchaseModel, message, callback, false, confirmLabel, cancelLabel);
                            }
                            else if (purchaseModel.CancelCallBack != null)
                            {
                                purchaseModel.CancelCallBack();
                            }
                        };
                        
                        PushFrontendDialog(model);
                    }
                };
            Action onCancel = () =>
            {
                if (purchaseModel.CancelCallBack != null)
                {
                    purchaseModel.CancelCallBack();
                }
            };
            PushFrontendDialog(BBPopupDialogController.CreateCancelOkDataModel(
                Singleton<LocalizationManager>.instance.Get("ui_not_enough_gems_title"), 
                Singleton<LocalizationManager>.instance.Get("ui_not_enough_gems"),
                pushGemStoreDialog, 
                onCancel,
                "ui_button_ok",
                "ui_cancel"));
        }
        else if (purchaseModel.CurrencyType == CurrencyType.STAMINA)
        {
            // If the maximum energy is below the cost, buying stamina cannot help, so the player
            // is told the lowest level whose MaxStamina covers the cost. Min throws if no level
            // reaches that cost.
            if (Singleton<UserProfileManager>.instance.UserProfile.stats.maxEnergy < purchaseModel.Cost)
            {
                System.Collections.Generic.List<GameUserLevelModel> models = GameDataModelController.UserLevel.GetAllModels();
                int requiredLevel = models.Where(level => level.MaxStamina >= purchaseModel.Cost).Select(level => level.intId).Min();
                PushFrontendDialog(BBPopupDialogController.CreateOkDataModel(
                    Singleton<LocalizationManager>.instance.Get("ui_not_enough_stamina_level_title"), 
                    Singleton<LocalizationManager>.instance.Get("ui_not_enough_stamina_level", requiredLevel), 
                    purchaseModel.CancelCallBack, 
                    "ui_button_ok"));
            }
            else
            {
                // Otherwise the stamina cost is turned into a gem purchase of the instant stamina
                // item, which goes through this method again with the gem rules.
                GameInGameGemStoreModel staminaStoreModel = GameDataModelController.InGameGemStore.GetModel(GameDataModelController.Constant.InstantStamina);
                BBPurchaseModel staminaPurchaseModel = new BBPurchaseModel(
                    staminaStoreModel.GemCost, 
                    purchaseModel.ContinueCallBack, 
                    purchaseModel.CancelCallBack, 
                    CurrencyType.GEMS, 
                    BBPurchaseModel.PurchaseType.STORE,
                    staminaStoreModel.intId);
                ShowPurchaseConfirmDialog(staminaPurchaseModel, Singleton<LocalizationManager>.instance.Get("ui_not_enough_stamina"));
            }
        }
        else
        {
            Action pushStoreDialog = () =>
            {
                BBStoreDialogController.DataModel model = BBStoreDialogController.CreateDataModel(Singleton<UserProfileManager>.instance.UserProfile, EnumTypes.StorePaymentType.GOLD, null, false);
                model.autohide = true;
                model.hideAction = () =>
                {
                    if (BBPurchaseController.CheckFundsByCurrency(purchaseModel.CurrencyType, purchaseModel.Cost))
                    {
                        // Here the gold purchase resumes through ContinueCallBack instead of
                        // BuyWithCurrency, with no confirmation.
                        purchaseModel.ContinueCallBack(null);
                    }
                    else if (purchaseModel.CancelCallBack != null)
                    {
                        purchaseModel.CancelCallBack();
                    }
                };
                PushFrontendDialog(model);
            };
            Action onCancel = () =>
            {
                // Unlike the other branches, cancelling here also runs the success callback before
                // the cancel callback.
                if (callback != null)
                {
                    callback();
                }

                if (purchaseModel.CancelCallBack != null)
                {
                    purchaseModel.CancelCallBack();
                }
            };
            // Only the shortfall is shown, e.g. a cost of 500 with 320 gold shows 180.
            int missingGold = purchaseModel.Cost - Singleton<UserProfileManager>.instance.UserProfile.gold;
            PushFrontendDialog(BBPopupDialogController.CreateCancelOkDataModel(
                Singleton<LocalizationManager>.instance.Get("ui_not_enough_gold_title"), 
                Singleton<LocalizationManager>.instance.Get("ui_not_enough_gold", missingGold),
                pushStoreDialog, 
                onCancel,
                "ui_button_ok",
                "ui_cancel"));
        }
    }
}

/*
 * Builds and runs a popup dialog with a title, a message, and either one or two buttons. Static
 * factories fill a DataModel with labels and button delegates. Most factories wrap the caller's
 * action in a delegate that first pops the dialog from BBFrontend, and they resolve localization
 * keys when the model is created. InitializePrimitive reads the model once it is set up. It keeps
 * the two-button layout only when both a left and a right action exist, strips the buttons from
 * the unused layout, and binds labels with default fallbacks. The button handlers run a model
 * delegate only after the button group's StartHandler returns true.
 */
using System;
using System.Collections;

using BridaFen.Common.Singleton;
using GameDataModel;
using LitJson;
using UnityEngine;

public class BBPopupDialogController : DialogController
{
    /// <summary>
    /// Created at runtime in InitializePrimitive, so the four action methods assume initialization
    /// has already run.
    /// </summary>
    BBButtonGroupHandler _buttonGroup;

    [SerializeField] tk2dTextMesh _title;
    [SerializeField] tk2dTextMesh _message;

    [SerializeField] GameObject _oneButtonLayout;
    [SerializeField] GameObject _twoButtonLayout;

    /// <summary>
    /// Found by child name in the chosen layout; _rightButton stays null in the one-button layout.
    /// </summary>
    BBButton _leftButton;
    BBButton _rightButton;

    // DataModel
    public class DataModel : DialogController.DataModel
    {
        public string title;
        public string message;

        public Action                       leftAction;
        /// <summary>
        /// Async variants receive a completion callback from the button; their presence also sets
        /// the button's async flag.
        /// </summary>
        public Action<Action>               asyncLeftAction;
        public string                       leftLabel;

        public Action                       rightAction;
        public Action<Action>               asyncRightAction;
        public string                       rightLabel;

        /// <summary>
        /// Tells the dialog system which prefab and backdrop to use for this model.
        /// </summary>
        public override DialogType type { get { return DialogType.BBPopupDialog; } }
        public override DialogSplitterType splitter { get { return DialogSplitterType.SemiTransparent; } }
    }

    // Interface
    public static DataModel CreateDataModel(string title = null, string message = null,
                                            Action leftAction = null, string leftLabel = null,
                                            Action rightAction = null, string rightLabel = null)
    {
        // Stores the delegates as given, with no PopDialog wrapper, so callers must close the
        // dialog themselves; labels here are shown as-is, not looked up as keys.
        return new DataModel {
            title        = title,
            message      = message,
            leftAction   = leftAction,
            leftLabel    = leftLabel,
            rightAction  = rightAction,
            rightLabel   = rightLabel
        };
    }

    /// <summary>
    /// Same as the first overload but for async delegates; title and message have no defaults here.
    /// </summary>
    public static DataModel CreateDataModel(string title, string message,
                                            Action<Action> asyncLeftAction, string leftLabel = null,
                                            Action<Action> asyncRightAction = null, string rightLabel = null)
    {
        return new DataModel {
            title                = title,
            message              = message,
            asyncLeftAction      = asyncLeftAction,
            leftLabel            = leftLabel,
            asyncRightAction     = asyncRightAction,
            rightLabel           = rightLabel
        };
    }

    public static DataModel CreateCancelOkDataModel(string title, string message, Action okAction,
                                                    Action cancelAction = null, 
                                                    string okLabel = "ui_button_ok", 
                                                    string cancelLabel = "ui_cancel")
    {
        // Cancel goes on the left and OK on the right; both buttons pop the dialog before running
        // the optional callback.
        return new DataModel {
            title        = title,
            message      = message,
            leftAction   = delegate {
                    HeavySingleton<BBFrontend>.instance.PopDialog();
                    if (cancelAction != null)
                    {
                        cancelAction();
                    }
                },
            leftLabel    = Singleton<LocalizationManager>.instance.Get(cancelLabel),
            rightAction  = delegate {
                    HeavySingleton<BBFrontend>.instance.PopDialog();
                    if (okAction != null)
                    {
                        okAction();
                    }
                },
            rightLabel   = Singleton<LocalizationManager>.instance.Get(okLabel)
        };
    }

    public static DataModel CreateNoYesDataModel(string title, string message, Action yesAction,
                                                    Action noAction = null,
                                                    string yesLabel = "ui_yes",
                                                    string noLabel = "ui_no")
    {
        return new DataModel {
            title        = title,
            message      = message,
            leftAction   = delegate {
                    HeavySingleton<BBFrontend>.instance.PopDialog();
                    if (noAction != null)
                    {
                        noAction();
                    }
                },
            leftLabel    = Singleton<LocalizationManager>.instance.Get(noLabel),
            rightAction  = delegate {
                    HeavySingleton<BBFrontend>.instance.PopDialog();
                    if (yesAction != null)
                    {
                        yesAction();
                    }
                },
            rightLabel   = Singleton<LocalizationManager>.instance.Get(yesLabel)
        };
    }

    public static DataModel CreateOkDataModel(string title, string message, Action okAction = null, string okLabel = "ui_button_ok")
    {
        // Only the left side is set, so InitializePrimitive picks the one-button layout.
        return new DataModel {
            title        = title,
            message      = message,
            leftAction   = delegate {
                    HeavySingleton<BBFrontend>.instance.PopDialog();
                    if (okAction != null)
                    {
                        okAction();
                    }
                },
            leftLabel    = Singleton<LocalizationManager>.instance.Get(okLabel)
        };
    }

    public static DataModel CreateFatalErrorDataModel(IError error, Action retryAction = null,
                                            string retryLabel = "ui_popup_try_again", string quitLabel = "ui_quit")
    {
        // The left button always quits after popping; with a retryAction the dialog has two
        // buttons, and without one it has only the quit button.
        return new DataModel {
            title        = error.title,
            message      = error.message,
            leftAction   = delegate {
                    HeavySingleton<BBFrontend>.instance.PopDialog();
                    QuitUtility.Quit();
                },
            leftLabel    = Singleton<LocalizationManager>.instance.Get(quitLabel),
            rightAction  = (retryAction == null) ? null : (Action)delegate {
                HeavySingleton<BBFrontend>.instance.PopDialog();
                if (retryAction != null)
                {
                    retryAction();
                }
                },
            rightLabel   = (retryAction == null) ? null : Singleton<LocalizationManager>.instance.Get(retryLabel),
        };
    }

    public static DataModel CreateErrorDataModel(IError error, Action retryAction = null,
                                                    string retryLabel = "ui_popup_try_again")
    {
        // One button only; with no retryAction the label is null, so InitializePrimitive shows the
        // localized "ui_button_ok" and the button just closes the dialog.
        return new DataModel {
            title        = error.title,
            message      = error.message,
            leftAction   = delegate {
                    HeavySingleton<BBFrontend>.instance.PopDialog();
                    if (retryAction != null)
                    {
                        retryAction();
                    }
                },
            leftLabel    = (retryAction == null) ? null : Singleton<LocalizationManager>.instance.Get(retryLabel)
        };
    }

    public static DataModel CreateErrorCancelRetryDataModel(IError error, Action retryAction,
                                           Action cancelAction = null,
                                           string retryLabel = "ui_popup_try_again", string cancelLabel = "ui_quit")
    {
        // Both sides are always set, so this model always uses the two-button layout, with cancel
        // on the left and retry on the right.
        return new DataModel {
            title        = error.title,
            message      = error.message,
            leftAction   = delegate {
                    HeavySingleton<BBFrontend>.instance.PopDialog();
                    if (cancelAction != null)
                    {
                        cancelAction();
                    }
                },
            leftLabel    = Singleton<LocalizationManager>.instance.Get(cancelLabel),
            rightAction  = delegate {
                    HeavySingleton<BBFrontend>.instance.PopDialog();
                    if (retryAction != null)
                    {
                        retryAction();
                    }
                },
            rightLabel   = Singleton<LocalizationManager>.instance.Get(retryLabel)
        };
    }

    public static DataModel CreateErrorOkDataModel(IError error, Action OkAction = null,
                                                    string buttonLabel = "ui_ok")
    {
        // Only leftAction is set, so the one-button layout is used and its label falls back to
        // "ui_button_ok", because leftLabel stays null; rightLabel is never read when no right
        // button is bound.
        return new DataModel {
            title        = error.title,
            message      = error.message,
            leftAction   = delegate {
                    HeavySingleton<BBFrontend>.instance.PopDialog();
                    // Without a callback the button restarts the game instead of simply closing
                    // the dialog.
                    if (OkAction != null) { OkAction(); }
                    else                  { QuitUtility.Restart(); }
                },
            rightLabel   = Singleton<LocalizationManager>.instance.Get(buttonLabel)
        };
    }
    
    public static DataModel CreateBinaryUpdateDataModel(IError error,
                                           string retryLabel = "ui_button_binary_update")
    {
        // Opens the Android update URL from the constant data and then quits; because this is
        // assigned here, the null checks below always pass and the label is always localized.
        Action retryAction = delegate {
            Application.OpenURL(GameDataModel.GameDataModelController.Constant.BinaryUpdateURL_Android);
            QuitUtility.Quit();
        };
                
        return new DataModel {
            title        = error.title,
            message      = error.message,
            leftAction   = delegate {
                    HeavySingleton<BBFrontend>.instance.PopDialog();
                    if (retryAction != null)
                    {
                        retryAction();
                    }
                },
            leftLabel    = (retryAction == null) ? null : Singleton<LocalizationManager>.instance.Get(retryLabel)
        };
    }

    /// <summary>
    /// Hides the base model with a typed view; it is null if the base model is not this DataModel
    /// type.
    /// </summary>
    public new DataModel model { get { return base.model as DataModel; } }

    protected override IEnumerator InitializePrimitive()
    {
        // The base coroutine runs to completion first, so the model is ready before it is read
        // below.
        yield return StartCoroutine(base.InitializePrimitive());

        // The button group is added when the dialog is set up, which gives each dialog instance
        // its own gate used by the action methods.
        _buttonGroup = gameObject.AddComponent("BBButtonGroupHandler") as BBButtonGroupHandler;

        if (_title != null)
        {
            _title.text = model.title;
        }
        
        if (_message != null)
        {
            _message.text = model.message;
        }

        // Each side counts if either its plain or its async delegate is set; both sides are needed
        // for two buttons. For example, leftAction plus asyncRightAction gives two buttons, while
        // leftAction alone gives one.
        if ((model.leftAction != null || model.asyncLeftAction != null) &&
           (model.rightAction != null || model.asyncRightAction != null))
        {
            if (_oneButtonLayout != null)
            {
                BBButton[] buttons = _oneButtonLayout.GetComponentsInChildren<BBButton>();
                foreach (BBButton button in buttons)
                {
                    // The buttons of the unused layout are removed before it is deactivated.
                    RemoveButton(button);
                }
                _oneButtonLayout.SetActive(false);
            }
            if (_twoButtonLayout != null)
            {
                // The layout must contain children named "LeftButton" and "RightButton"; if either
                // is missing, the GetComponent call fails at runtime.
                _leftButton = _twoButtonLayout.transform.Find("LeftButton").GetComponent<BBButton>();
                _rightButton = _twoButtonLayout.transform.Find("RightButton").GetComponent<BBButton>();
            }
        }
        else
        {
            if (_twoButtonLayout != null)
            {
                BBButton[] buttons = _twoButtonLayout.GetComponentsInChildren<BBButton>();
                foreach (BBButton button in buttons)
                {
                    RemoveButton(button);
                }
                _twoButtonLayout.SetActive(false);
            }
            if (_oneButtonLayout != null)
            {
                _leftButton = _oneButtonLayout.transform.Find("LeftButton").GetComponent<BBButton>();
            }
        }

        if (_leftButton != null)
        {
            _leftButton.async = (model.asyncLeftAction != null);
            // An empty or null label falls back to the localized "ui_button_ok".
            _leftButton.text = (String.IsNullOrEmpty(model.leftLabel)) ? Singleton<LocalizationManager>.instance.Get("ui_button_ok") : model.leftLabel;
        }

        if (_rightButton != null)
        {
            _rightButton.async = (model.asyncRightAction != null);
            // The right-side fallback is "ui_button_cancel".
            _rightButton.text = (String.IsNullOrEmpty(model.rightLabel)) ? Singleton<LocalizationManager>.instance.Get("ui_button_cancel") : model.rightLabel;
        }
    }

    public void LeftAction()
    {
        // StartHandler is evaluated first, so it runs even when there is no leftAction; the action
        // runs only if the handler returns true.
        if (_buttonGroup.StartHandler() && model.leftAction != null)
        {
            model.leftAction();
        }
    }

    public void LeftActionAsync(Action callback)
    {
        // If the gate refuses or no async delegate is set, the callback is never passed on, so
        // whatever it would signal never happens.
        if (_buttonGroup.StartHandler() && model.asyncLeftAction != null)
        {
            model.asyncLeftAction(callback);
        }
    }

    public void RightAction()
    {
        if (_buttonGroup.StartHandler() && model.rightAction != null)
        {
            model.rightAction();
        }
    }

    public void RightActionAsync(Action callback)
    {
        if (_buttonGroup.StartHandler() && model.asyncRightAction != null)
        {
            model.asyncRightAction(callback);
        }
    }
}

/*
 * Runs the pause dialog. It binds the music and sound-effect sliders to a shared UserSettings
 * object, and its Quit and Resume handlers run actions the caller supplies. Moving a slider writes
 * the new volume into the settings and sets valueUpdated. On Resume, a set flag makes it send the
 * full settings through SessionManager first and run the resume action from the response callback;
 * otherwise the action runs at once. CreateDataModel builds the model the dialog reads, so the
 * settings and actions must be in place before initialization.
 */
using System;
using System.Collections;

using BridaFen.Common.Singleton;

using LitJson;

using UnityEngine;
using Tutorial;

public class BBPauseOverlay : DialogController {
    public class DataModel : DialogController.DataModel {
        public UserSettings settings;
        public Action resumeAction;
        public string resumeLabel;
        public Action quitAction;
        public string quitLabel;

        public override DialogType type { get { return DialogType.BBPauseDialog; } }
        public override DialogSplitterType splitter { get { return DialogSplitterType.SemiTransparent; } }
    };

    [SerializeField]
    private tk2dUIScrollbar _musicVolumeSlider;
    [SerializeField]
    private tk2dUIScrollbar _sfxVolumeSlider;

    [SerializeField]
    private BBButton _quitButton;

    private BBButtonGroupHandler _buttonGroup;

    public DataModel model { get { return base.model as BBPauseOverlay.DataModel; } }
    public bool valueUpdated { get; set; }

    protected override IEnumerator InitializePrimitive ()
    {
        yield return StartCoroutine(base.InitializePrimitive());

        // The quit button stays disabled until the TST_MAP_GoToEvolution tutorial step is
        // complete.
        if (!TutorialMainController.IsCompleted(TutorialStepType.TST_MAP_GoToEvolution)) {
            SetButtonEnabled(_quitButton, false);
        }

        _buttonGroup = gameObject.AddComponent("BBButtonGroupHandler") as BBButtonGroupHandler ;
        // The settings hold 0..100 and the slider 0..1, so 75 becomes 0.75. This runs before the
        // OnScroll handler is attached, so it does not mark the settings dirty.
        _musicVolumeSlider.SetScrollPercentWithoutEvent((float)model.settings.musicVolume / 100f);
        _musicVolumeSlider.OnScroll += (s) => {
            // The scroll value is scaled and truncated, so 0.756 becomes 75. Only a real change of
            // that integer writes the setting and sets valueUpdated.
            if ((int)(s.Value * 100f) != model.settings.musicVolume) {
                model.settings.musicVolume = (int)(s.Value * 100f);
                valueUpdated = true;
            }
        };

        _sfxVolumeSlider.SetScrollPercentWithoutEvent((float)model.settings.sfxVolume / 100f);
        _sfxVolumeSlider.OnScroll += (s) => {
            if ((int)(s.Value * 100f) != model.settings.sfxVolume) {
                model.settings.sfxVolume = (int)(s.Value * 100f);
                valueUpdated = true;
            }
        };

    }

    public static DataModel CreateDataModel (
            UserSettings settings,
            Action resumeAction,
            Action quitAction)
    {
        return new BBPauseOverlay.DataModel {
            resumeAction = resumeAction,
            quitAction = quitAction,
            settings = settings,
        };
    }

    public void Quit ()
    {
        // Stops the handler before quitting; if quitAction is null, the handler is not
        // started.
        if (model.quitAction != null && _buttonGroup.StartHandler()) {
            _buttonGroup.StopHandler();
            model.quitAction();
        }
    }

    public void Resume ()
    {
        if (_buttonGroup.StartHandler()) {
            Log.Debug(">>>PauseContentController.Close::");

            // When a slider changed a volume, every setting is sent, and the resume action waits
            // for the response callback, which runs it whatever the response holds.
            if (valueUpdated) {
                SessionManager.instance.SendUserSettings(
                        model.settings.musicVolume,
                        model.settings.sfxVolume,
                        model.settings.notifications,
                        (int)model.settings.language,
                        model.settings.autoRenewBoosts,
                        (TypedRestResponse<JsonData> r) => { model.resumeAction(); }
                        );
            }
            else {
                model.resumeAction();
            }
        }
    }

    public void Settings ()
    {
        Log.Debug(">>>PauseContentController.Settings::");
    }
};

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

using System;

public class UserSettingsOverlay : DialogController
{
    [SerializeField]
    private GameObject _settingsContainer;

    [SerializeField]
    private List<tk2dSprite> _languageBtns;

    [SerializeField]
    private List<tk2dSprite> _notificationsBtns;

    [SerializeField]
    private List<tk2dSprite> _autoRenewBoostsBtns;

    [SerializeField]
    private tk2dUIScrollbar _musicVolumeSlider;

    [SerializeField]
    private tk2dUIScrollbar _sfxVolumeSlider;

    [SerializeField]
    private BBButton _logoutButton;

    private BBButtonGroupHandler _buttonGroup = null;
    private bool _tappedSupport = false;
    private bool _tappedFacebook = false;

    private static Action cfx;
    public bool valueUpdated { get; set; }

    public static UserSettingsOverlay.DataModel CreateDataModel(UserSettings settings)
    {
        return new UserSettingsOverlay.DataModel
        {
            settings = settings
        };
    }

    public UserSettingsOverlay.DataModel model
    {
        get { return base.model as UserSettingsOverlay.DataModel; }
    }

    #region Lifecicle

    protected override IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());
        _tappedSupport = false;
        _tappedFacebook = false;
        _buttonGroup = gameObject.AddComponent("BBButtonGroupHandler") as BBButtonGroupHandler;

        _musicVolumeSlider.SetScrollPercentWithoutEvent((float)model.settings.musicVolume / 100);
        _musicVolumeSlider.OnScroll += (s) =>
        {
            var musicValue = (int)(s.Value * 100);
            if (musicValue != model.settings.musicVolume)
            {
                model.settings.musicVolume = musicValue;
                valueUpdated = true;
            }
        };

        _sfxVolumeSlider.SetScrollPercentWithoutEvent((float)model.settings.sfxVolume / 100);
        _sfxVolumeSlider.OnScroll += (s) =>
        {
            var sfxValue = (int)(s.Value * 100);
            if (sfxValue != model.settings.sfxVolume)
            {
                model.settings.sfxVolume = sfxValue;
                valueUpdated = true;
            }
        };

        SetLanguageBtn(model.settings.language);
        CheckNotificationsBtns(model.settings.notifications);
        CheckAutoRenewBtns(model.settings.autoRenewBoosts);
        _settingsContainer.SetActive(true);
        valueUpdated = false;
    }

    public void EngBtnTap()
    {
        SetLanguageBtn(LocalizationManager.Language.English);
    }

    public void ItaBtnTap()
    {
        SetLanguageBtn(LocalizationManager.Language.English);
    }

    public void FraBtnTap()
    {
        SetLanguageBtn(LocalizationManager.Language.English);
    }

    public void EspBtnTap()
    {
        SetLanguageBtn(LocalizationManager.Language.Spanish);
    }

    public void DeuBtnTap()
    {
        SetLanguageBtn(LocalizationManager.Language.English);
    }

    private void SetLanguageBtn(LocalizationManager.Language currentLanguage)
    {
        if (model.settings.language != currentLanguage)
        {
            model.settings.language = currentLanguage;
            valueUpdated = true;
        }

        switch (currentLanguage)
        {
            case LocalizationManager.Language.English:
                CheckLanguageBtns("BtnLangEng");
                break;
            
            case LocalizationManager.Language.Spanish:
                CheckLanguageBtns("BtnLangEsp");
                break;
            

            default:
                CheckLanguageBtns("BtnLangEng");
                break;
        }
    }

    private void CheckLanguageBtns(string btnName)
    {
    }

    public void NotificationONBtnTap()
    {
        CheckNotificationsBtns(true);
    }

    public void NotificationOFFBtnTap()
    {
        CheckNotificationsBtns(false);
        LocalNotificationManager.CancelAllNotifications();
    }

    public void CheckNotificationsBtns(bool notificationValue)
    {
        if (model.settings.notifications != notificationValue)
        {
            model.settings.notifications = notificationValue;
            valueUpdated = true;
            AudioController.PlaySFX(SFXClipType.ButtonPress);
        }

        if (notificationValue)
        {
            _notificationsBtns[1].SetSprite("settings_buttonOn_active");
            _notificationsBtns[0].SetSprite("settings_buttonOff_disable");
        }
        else
        {
            _notificationsBtns[1].SetSprite("settings_buttonOn_disable");
            _notificationsBtns[0].SetSprite("settings_buttonOff_active");
        }
    }

    public void AutoRenewONBtnTap()
    {
        CheckAutoRenewBtns(true);
    }

    public void AutoRenewOFFBtnTap()
    {
        CheckAutoRenewBtns(false);
        model.settings.selectedBoosts.Clear();
    }

    public void CheckAutoRenewBtns(bool autoRenewBoostsValue)
    {
        if (model.settings.autoRenewBoosts != autoRenewBoostsValue)
        {
            model.settings.autoRenewBoosts = autoRenewBoostsValue;
            valueUpdated = true;
            AudioController.PlaySFX(SFXClipType.ButtonPress);
        }

        if (autoRenewBoostsValue)
        {
            _autoRenewBoostsBtns[1].SetSprite("settings_buttonOn_active");
            _autoRenewBoostsBtns[0].SetSprite("settings_buttonOff_disable");
        }
        else
        {
            _autoRenewBoostsBtns[1].SetSprite("settings_buttonOn_disable");
            _autoRenewBoostsBtns[0].SetSprite("settings_buttonOff_active");
        }
    }

    public void SwitchToSettings()
    {
        _settingsContainer.SetActive(true);
    }

    public void SwitchToHelp()
    {
        _settingsContainer.SetActive(false);
    }

    public void SaveSettings()
    {
        _buttonGroup.StartHandler();

        var map = new StringJSONHelper();
        map["support"] = _tappedSupport;
        map["facebook"] = _tappedFacebook;
        map["music"] = UserProfileManager.instance.UserProfile.userSettings.musicVolume;
        map["sfx"] = UserProfileManager.instance.UserProfile.userSettings.sfxVolume;
        map["lang"] = UserProfileManager.instance.UserProfile.userSettings.language.ToString();
        map["notf"] = UserProfileManager.instance.UserProfile.userSettings.notifications;
        map["renew"] = UserProfileManager.instance.UserProfile.userSettings.autoRenewBoosts;
        UserProfileManager.instance.UserProfile.BBAnalyticsLog("SETTINGS", map);

        if (valueUpdated)
            SessionManager.instance.SendUserSettings(model.settings.musicVolume, model.settings.sfxVolume,
                model.settings.notifications, (int)model.settings.language, model.settings.autoRenewBoosts,
                r =>
                {
                    BBFrontend.instance.PopDialog(c =>
                    {
                        UserProfileManager.instance.ClaimRewards();
                        _buttonGroup.StopHandler();
                    });
                });
        else
            BBFrontend.instance.PopDialog(c =>
            {
                UserProfileManager.instance.ClaimRewards();
                _buttonGroup.StopHandler();
            });
    }

    public void Logout()
    {
        _buttonGroup.StartHandler();
        LogoutAsync(null);
    }

    public void LogoutAsync(Action callback)
    {
        BBFrontend.instance.PushFrontendDialog(BBPopupDialogController.CreateCancelOkDataModel(LocalizationManager.instance.Get("ui_logout_title"), LocalizationManager.instance.Get("ui_logout_message"),
                  () => QuitUtility.Quit(),
                  () => { _buttonGroup.StopHandler(); },
                  "ui_button_ok", "ui_cancel"
                  ),
              null

            );
    }
    public void FacebookLogin()
    {
        _buttonGroup.StartHandler();
        FacebookLoginAsync(null);
    }


    public void FacebookLoginAsync(Action callback = null)
    {

        if (callback != null)
            callback();
    }

    public void Support()
    {
        _buttonGroup.StartHandler();

        string path = Application.streamingAssetsPath + "/Html/Help/BBhelp.html";
#if UNITY_ANDROID
        path = "file:///android_asset/Html/Help/BBhelp.html";
#endif
        Log.InfoNoTrace(">>>UserSettingsOverlay.Support:: Oppening URL = {0}", path);
        EtceteraAndroid.showCustomWebView(path, true, false);
        Invoke("EnableGroupButtons", 1.0f);
        _tappedSupport = true;
    }

    private void EnableGroupButtons()
    {
        _buttonGroup.StopHandler();
    }

    #endregion

    #region Model

    public class DataModel : DialogController.DataModel
    {
        public override DialogType type { get { return DialogType.BBSettingsDialog; } }
        public override DialogSplitterType splitter { get { return DialogSplitterType.Solid; } }

        public UserSettings settings;
    }

    #endregion
}

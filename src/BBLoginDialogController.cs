using System.Collections;
using BridaFen.Common.Singleton;
using GameDataModel.EnumTypes;
using UnityEngine;

public class BBLoginDialogController : DialogController
{
    [SerializeField]
    private BBButton _facebookButton;
    [SerializeField]
    private string _termsUrl;
    [SerializeField]
    private string _policyUrl;

    public static BBLoginDialogController.DataModel CreateDataModel()
    {
        return new BBLoginDialogController.DataModel();
    }

    public new BBLoginDialogController.DataModel model
    {
        get { return base.model as BBLoginDialogController.DataModel; }
    }

    protected override IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());

        if (this._facebookButton != null)
        {
            #if (UNITY_ANDROID && !FACEBOOK_LOGIN) || UNITY_IPHONE
            SetButtonEnabled(_facebookButton, false);
            #endif
        }
    }

    public void GuestLogin()
    {
        GuestLoginAsync();
    }

    public void GuestLoginAsync(System.Action callback = null)
    {
        StartCoroutine(GuestLoginAsyncCoroutine(callback));
    }

    IEnumerator GuestLoginAsyncCoroutine(System.Action callback)
    {
        LoginController.Login(string.Empty, delegate
        {
            if (callback != null)
            {
                callback();
            }

            BBFrontend.instance.PopDialog();
        });
        yield return 0;
    }

    public void FacebookLogin()
    {
        FacebookLoginAsync();
    }

    public void FacebookLoginAsync(System.Action callback = null)
    {
        StartCoroutine(FacebookLoginAsyncCoroutine(callback));
    }

    IEnumerator FacebookLoginAsyncCoroutine(System.Action callback)
    {
        bool done = false;
        IError error = null;

        while (!done)
        {
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }

        if (error == null)
        {
            BBFrontend.instance.PopDialog();
        }
        else if (error.id != ErrorId.Authentification_Cancel)
        {
            BBFrontend.instance.PushFrontendDialog(BBPopupDialogController.CreateErrorDataModel(error, null, "ui_popup_try_again"));
        }
    }

    public void MobageLogin()
    {
        MobageLoginAsync();
    }

    public void MobageLoginAsync(System.Action callback = null)
    {
        StartCoroutine(MobageLoginAsyncCoroutine(callback));
    }

    IEnumerator MobageLoginAsyncCoroutine(System.Action callback)
    {
        bool done = false;
        IError error = null;

        while (!done)
        {
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }

        if (error == null)
        {
            BBFrontend.instance.PopDialog();
        }
        else if (error.id != ErrorId.Authentification_Cancel)
        {
            BBFrontend.instance.PushFrontendDialog(BBPopupDialogController.CreateErrorDataModel(error, null, "ui_popup_try_again"));
        }
    }

    public void Terms()
    {
        Log.InfoNoTrace(">>>BBLoginDialogController.Terms:: Oppening URL = {0}", this._termsUrl);

        #if UNITY_ANDROID
        EtceteraAndroid.showCustomWebView(_termsUrl, true, false);
        #elif UNITY_IPHONE
        EtceteraBinding.showWebViewHorizontal(_termsUrl);
        #endif
    }

    public void Policy()
    {
        Log.InfoNoTrace(">>>BBLoginDialogController.Policy:: Oppening URL = {0}", this._policyUrl);

        #if UNITY_ANDROID
        EtceteraAndroid.showCustomWebView(_policyUrl, true, false);
        #elif UNITY_IPHONE
        EtceteraBinding.showWebViewHorizontal(_policyUrl);
        #endif
    }

    public class DataModel : DialogController.DataModel
    {
        public override DialogType type
        {
            get { return DialogType.BBLoginDialog; }
        }

        public override DialogSplitterType splitter
        {
            get { return DialogSplitterType.Solid; }
        }
    }
}

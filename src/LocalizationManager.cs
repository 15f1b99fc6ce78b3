/*
 * Looks up localized text by key in GameDataModelController.Localization for the current language
 * and tells the UI when that language changes. A missing data set or key does not throw: the key
 * comes back unchanged or turned into readable words. The overload with arguments turns "%s"
 * markers in the found text into numbered string.Format slots before formatting.
 */
using UnityEngine;
using System;

using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.Models;


public class LocalizationManager : Singleton<LocalizationManager>
{
    public enum Language
    {
        English = 0,
        Japanese,
        Spanish,
        None
    }

    private const Language DEFAULT_LANGUAGE = Language.English;

    private Language _currentLanguage = Language.None;

    /// <summary>
    /// A static field can use kDataToken even though it is declared below, because a const is fixed
    /// at compile time.
    /// </summary>
    private static string[] kDataSplitToken = new string[] { kDataToken };
    private const string kDataToken = "%s";

    void Awake()
    {
        // Setting the language through the property means the first OnLocalize broadcast already
        // goes out from Awake.
        CurrentLanguage = DEFAULT_LANGUAGE;
    }
    public Language CurrentLanguage
    {
        get
        {
            return _currentLanguage;
        }
        set
        {
            _currentLanguage = value;
            // BroadcastMessage calls OnLocalize on every component of the BBFrontend object and
            // its children, and DontRequireReceiver stops an error when no component has one.
            BBFrontend.instance.gameObject.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Check if the given key exists in GameDataModelController.Localization
    /// </summary>
    public bool ExistKey(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            Log.WarningNoTrace(">>>LocalizationManager.ExistKey:: Key is null or Empty");
            return false;
        }

        if (GameDataModelController.CurrentDataState == GameDataModel.EnumTypes.GameDataModelControllerDataState.None)
        {
            Log.WarningNoTrace(">>>LocalizationManager.ExistKey:: No Data in GameDataModelController");
            return false;
        }

        return GameDataModelController.Localization.ExistModel(key);
    }

    /// <summary>
    /// Return a localizated string found at GameDataModelController.Localization
    /// </summary>
    public string Get(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return key;
        }

        if (GameDataModelController.CurrentDataState == GameDataModel.EnumTypes.GameDataModelControllerDataState.None)
        {
            Log.WarningNoTrace(">>>LocalizationManager.Get:: No Data in GameDataModelController");
            return key;
        }

        if (!GameDataModelController.Localization.ExistModel(key))
        {
            Log.WarningNoTrace(">>>LocalizationManager.Get:: Non Existant Key {0}", key);
            // A key that is absent from the table is shown as readable words instead of the raw
            // key.
            return KeyToReadableText(key);
        }

        GameLocalizationModel _localization = GameDataModelController.Localization[key];
        string _localized = string.Empty;
        switch (_currentLanguage)
        {
            case Language.English:
                _localized = _localization.En;
                break;
            case Language.Japanese:
                _localized = _localization.Jp;
                break;
            case Language.Spanish:
                _localized = _localization.Es;
                break;
            case Language.None:
                Log.WarningNoTrace(">>>LocalizationManager.Get:: Language.None selected. Cannot lozalize {0}", key);
                return KeyToReadableText(key);
        }

        // CleanString turns a stored backslash followed by n into a real line break.
        return CleanString(_localized);
    }

    public string Get(string key, params object[] args)
    {
        // With no arguments this is the plain lookup. With arguments but no "%s" in the text, the
        // arguments are ignored.
        if (args == null || args.Length <= 0)
        {
            return Get(key);
        }

        string localized = Get(key);

        if (!ContainsData(localized))
        {
            // No data requested
            return localized;
        }

        return string.Format(ApplyDataContainer(localized), args);
    }
    string KeyToReadableText(string data)
    {
        // Every "ui_" occurrence is removed, not just a prefix, before the camel-case conversion.
        // Double underscores are then collapsed once, and each underscore-separated word gets its
        // first letter upper-cased and is joined with single spaces.
        string readable = data.Replace("ui_", string.Empty).CamelCaseToSnakeCase();
        readable = readable.Replace("__", "_");
        string[] words = readable.Split('_');

        readable = string.Empty;
        for (int i = 0; i < words.Length; i++)
        {
            readable += words[i].ToUpperCaseFirst();
            if (i + 1 < words.Length)
            {
                readable += " ";
            }
        }
        return readable;
    }

    string CleanString(string raw)
    {
        return raw.Replace("\\n", "\n");
    }

    /// <summary>
    /// check whether has input data
    /// </summary>
    /// <param name="raw"></param>
    /// <returns></returns>
    bool ContainsData(string raw)
    {
        return raw.IndexOf(kDataToken) >= 0;
    }

    string ApplyDataContainer(string localized)
    {
        string[] _splitted = localized.Split(kDataSplitToken, StringSplitOptions.None);
        var _appliedDataContainer = string.Empty;
        
        for (int i = 0; i < _splitted.Length; i++) {
            _appliedDataContainer += _splitted[i] + "{" + i + "}";
        }

        // Example: "Won %s of %s" splits into "Won ", " of " and "", which builds "Won {0} of
        // {1}{2}". Cutting the last three characters removes the "{2}" added after the final
        // piece, leaving "Won {0} of {1}".
        return _appliedDataContainer.Substring(0, _appliedDataContainer.Length - 3);
    }
}

/*
 * Treats a tk2dTextMesh's current text as a localization key and swaps in the localized string
 * when that key exists. It looks again whenever the text changes or the component is enabled.
 */
using UnityEngine;
using System.Collections;

using GameDataModel;


[RequireComponent(typeof(tk2dTextMesh))]
public class LocalizationUI : MonoBehaviour
{
    tk2dTextMesh textMesh;
    string key;

    /// <summary>
    /// Holds the text seen at the last lookup; the dirty check compares the mesh against it to
    /// notice outside changes.
    /// </summary>
    string lastString;
    bool dirty
    {
        get
        {
            return textMesh.text != lastString;
        }
    }
    void Awake()
    {
        textMesh = GetComponent<tk2dTextMesh>();
    }

    void OnEnable()
    {
        OnLocalize();
    }

    void OnDisable()
    {
        lastString = null;
    }

    IEnumerator Start()
    {
        // Keys are only looked up once game data is past None.
        while (GameDataModelController.CurrentDataState <= GameDataModel.EnumTypes.GameDataModelControllerDataState.None)
        {
            yield return null;
        }
        OnLocalize();
    }

    void Update()
    {
        if (dirty)
        {
            OnLocalize();
        }
    }

    void OnLocalize()
    {
        // Recorded before the swap, so a successful swap leaves the mesh dirty and the next Update
        // looks up the translated text once more. When that text is no key, lastString catches up
        // and the checks settle.
        lastString = textMesh.text;
        key = lastString.Trim();
        if (LocalizationManager.instance.ExistKey(key))
        {
            textMesh.text = LocalizationManager.instance.Get(key);
        }
    }
}

/*
 * Ties a bundle's use count to a GameObject's lifetime: Initialize registers the reference, and
 * OnDestroy releases it once and clears the field so that no second release happens.
 */
using UnityEngine;

public class AssetBundleScopedReference : MonoBehaviour
{
    AssetBundleManager.IAssetBundleReference _reference;

    void Awake()
    {
        Initialize(_reference);
    }

    public void Initialize(AssetBundleManager.IAssetBundleReference reference)
    {
        _reference = reference;
        if (_reference != null)
        {
            AssetBundleManager.instance.RegisterReference(_reference);
        }
    }

    void OnDestroy()
    {
        if (_reference != null)
        {
            AssetBundleManager.instance.UnregisterReference(_reference);
            _reference = null;
        }
    }
}

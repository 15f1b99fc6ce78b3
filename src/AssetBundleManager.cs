/*
 * Loads Unity asset bundles over WWW, keeps one cached reference per bundle file name, and
 * instantiates prefabs from those bundles while counting how many users each bundle has. A load
 * request does one of three things: it starts a download coroutine, queues its callback on a
 * reference that is still loading, or answers at once from a loaded reference. InstantiatePrefab
 * holds a temporary count during the asynchronous asset load. It then attaches an
 * AssetBundleScopedReference to the new instance, so the count stays up until that object is
 * destroyed. When a count drops to zero the manager is flagged dirty, and the next LateUpdate
 * unloads and forgets every loaded bundle that has no references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BridaFen.Common.Singleton;
using GameDataModel.Models;
using LinqTools;
using Object = UnityEngine.Object;

public class AssetBundleManager : HeavySingleton<AssetBundleManager>
{
    #region Public

    /// <summary>
    /// Handle given to callers. The id is the bundle's file name without its extension, and
    /// assetBundle is null when the load failed.
    /// </summary>
    public interface IAssetBundleReference
    {
        string id { get; }
        AssetBundle assetBundle { get; }
    }


    #endregion

    #region Protected

    /// <summary>
    /// Set by AssetBundleReference.RemoveRef when a count reaches zero or below. LateUpdate clears
    /// it after purging.
    /// </summary>
    bool bundleDirty;
    /// <summary>
    /// Keyed by bundle id, so two URLs that end in the same file name share one entry. An entry
    /// whose load failed stays here until a purge removes it.
    /// </summary>
    IDictionary<string, AssetBundleReference> _cache;

    void Awake()
    {
        _cache = new Dictionary<string, AssetBundleReference>();
    }

    #endregion

    public string GetAssetBundleUrl(GameAssetBundleModel assetBundle)
    {
        // For Platform "iOS" and Url "ui.unity3d" the result is AssetHost followed by
        // "/DownloadContent/iOS/ui.unity3d".
        return string.Format("{0}/DownloadContent/{1}/{2}", AppConfig.AssetHost, assetBundle.Platform, assetBundle.Url);
    }

    public void InstantiatePrefab<T>(GamePrefabModel prefab, Action<Exception, IAssetBundleReference, T> callback) where T : Object
    {
        InstantiatePrefab<T>(prefab.AssetBundle, prefab.AssetBundlePrefabName, callback);
    }

    public void InstantiatePrefab<T>(GameAssetBundleModel assetBundle, string prefab,
        Action<Exception, IAssetBundleReference, T> callback) where T : Object
    {
        LoadAssetBundle(assetBundle, (error, reference) =>
        {
            // Errors and null bundles are reported with the reference but no instance, and the use
            // count is not touched.
            if (error != null)
            {
                if (callback != null)
                {
                    callback(error, reference, default(T));
                }
                return;
            }

            if (reference.assetBundle == null)
            {
                if (callback != null)
                {
                    callback(new Exception("Null asset bundle"), reference, default(T));
                }
                return;
            }

            // Holds a count across the asynchronous asset load so that a purge cannot take the
            // bundle mid-load. The matching release runs in the coroutine callback, after the
            // instance's own scoped reference has registered, on success and error paths alike.
            RegisterReference(reference);

            StartCoroutine(InstantiatePrefabCoroutine<T>(reference, prefab, (e, r, i) =>
            {
                UnregisterReference(reference);

                if (callback != null)
                {
                    callback(e, r, i);
                }
            }));
        });
    }

    IEnumerator InstantiatePrefabCoroutine<T>(IAssetBundleReference assetBundleReference, string prefabName,
        Action<Exception, IAssetBundleReference, T> callback) where T : Object
    {
        Type t = typeof (T);

        // A name such as "Hud/Coins" loads the asset "Hud" and later instantiates only its child
        // "Coins". A name without a slash instantiates the whole asset.
        int slashIndex = prefabName.IndexOf("/");
        string prefabChild = null;
        string prefabAsset;
        if (slashIndex < 0)
        {
            prefabAsset = prefabName;
        }
        else
        {
            prefabAsset = prefabName.Substring(0, slashIndex);
            prefabChild = prefabName.Substring(slashIndex + 1);
        }

        var request = assetBundleReference.assetBundle.LoadAsync(prefabAsset, t);
        yield return request;

        // The as cast yields null both when the asset is missing and when it is not of type T.
        var prefab = request.asset as T;

        if (prefab == null)
        {
            if (callback != null)
            {
                callback(new Exception(string.Format("Null prefab {0} under assetBundle {1}", prefabName, assetBundleReference.id)), assetBundleReference, default (T));
            }
            yield break;
        }

        T prefabInstance = null;
        if (prefabChild == null)
        {
            prefabInstance = Object.Instantiate(prefab) as T;
        }
        Type tTransform = typeof(Transform);
        Type tGameObject = typeof(GameObject);
        Type tMonoBehaviour = typeof(MonoBehaviour);

        
        AssetBundleScopedReference scopedReference = null;

        // Each supported kind gets an AssetBundleScopedReference on the instance's GameObject. Its
        // Awake runs inside AddComponent while it has no reference yet, so nothing is counted
        // until Initialize below.
        if (t == tTransform || t.IsSubclassOf(tTransform))
        {
            if (prefabInstance == null)
            {
                prefabInstance = Object.Instantiate((prefab as Transform).FindChild(prefabChild)) as T;
            }
            scopedReference = (prefabInstance as Transform).gameObject.AddComponent<AssetBundleScopedReference>();
        }
        else if (t == tGameObject || t.IsSubclassOf(tGameObject))
        {
            if (prefabInstance == null)
            {
                prefabInstance = Object.Instantiate((prefab as GameObject).transform.FindChild(prefabChild).gameObject) as T;
            }
            scopedReference = (prefabInstance as GameObject).AddComponent<AssetBundleScopedReference>();
        }
        else if (t == tMonoBehaviour || t.IsSubclassOf(tMonoBehaviour))
        {
            if (prefabInstance == null)
            {
                prefabInstance = Object.Instantiate((prefab as MonoBehaviour).transform.FindChild(prefabChild).GetComponent(t)) as T;
            }
            scopedReference = (prefabInstance as MonoBehaviour).gameObject.AddComponent<AssetBundleScopedReference>();
        }

        // Reached when a child path is given for a type other than Transform, GameObject or
        // MonoBehaviour. Without a child path such types are instantiated but get no scoped
        // reference.
        if (prefabInstance == null)
        {
            callback(new Exception("Prefab children not supported for type " + t.Name), assetBundleReference, default(T));
            yield break;
        }

        if (scopedReference != null)
        {
            // Registers the instance's own count, which keeps the bundle alive until the instance
            // is destroyed.
            scopedReference.Initialize(assetBundleReference);
        }

        if (callback != null)
        {
            callback(null, assetBundleReference, prefabInstance);
        }
    }

    public void LoadAssetBundle(GameAssetBundleModel assetBundle, Action<Exception, IAssetBundleReference> callback)
    {
        LoadAssetBundle(GetAssetBundleUrl(assetBundle), assetBundle.BundleVersion, (uint) assetBundle.BundleCrc,
            callback);
    }

    public void LoadAssetBundle(string url, int version, uint crc, Action<Exception, IAssetBundleReference> callback)
    {
        // For ".../DownloadContent/iOS/ui.unity3d", lastSlash points before "ui" and ext points
        // before "unity3d", so the id is "ui". The last segment must contain a dot; otherwise the
        // computed length is negative and Substring throws.
        int lastSlash = url.LastIndexOf('/');
        int ext = url.LastIndexOf('.');
        string id = url.Substring(lastSlash + 1, ext - (lastSlash + 1));

        AssetBundleReference reference;
        if (!_cache.TryGetValue(id, out reference))
        {
            // The entry is cached before the download starts, so requests that arrive in the
            // meantime queue on it instead of downloading again.
            reference = new AssetBundleReference(id);
            _cache.Add(reference.id, reference);
            reference.onLoad += callback;
            // Load runs on success and on failure, and it marks the reference loaded either way.
            StartCoroutine(LoadAssetBundleCoroutine(url, version, crc,(error, bundle) => reference.Load(error, bundle)));
        }
        else if (reference == null)
        {
            if (callback != null)
            {
                callback(new Exception(String.Format(
                    "Null asset bundle reference for bundle {0} (that shouldn't happen)!", id)), null);
            }
        }
        else if (!reference.loaded)
        {
            // Still downloading, so this caller is notified together with the others when Load
            // fires.
            reference.onLoad += callback;
        }
        else if (callback != null)
        {
            // After a failed load, later callers get no error but a reference whose assetBundle is
            // null. InstantiatePrefab reports that case as "Null asset bundle".
            callback(null, reference);
        }
    }

    IEnumerator LoadAssetBundleCoroutine(string url, int version, uint crc, Action<Exception, AssetBundle> callback)
    {
        while (!Caching.ready)
        {
            yield return null;
        }

        // The version and crc are passed to Unity's cache lookup. The using block disposes the WWW
        // when the coroutine leaves it, after the bundle has been handed on.
        using (WWW www = WWW.LoadFromCacheOrDownload(url, version, crc))
        {
            yield return www;

            if (www.error != null)
            {
                if (callback != null)
                {
                    callback(new Exception("WWW download (" + url + ") had an error:" + www.error), null);
                }
                yield break;
            }

            AssetBundle assetBundle = www.assetBundle;

            // Waits one frame after reading the bundle before checking and reporting it.
            yield return null;

            if (assetBundle == null)
            {
                if (callback != null)
                {
                    callback(new Exception("Null bundle"), null);
                }
                yield break;
            }

            if (callback != null)
            {
                callback(null, assetBundle);
            }
        }
    }

    public void RegisterReference(IAssetBundleReference reference)
    {
        // Register, unregister and free all cast back to the private class; any other
        // IAssetBundleReference implementation throws.
        var abr = reference as AssetBundleReference;
        if (abr == null)
        {
            throw new Exception("Unhandled reference!");
        }

        // AddRef throws if the bundle has not finished loading.
        abr.AddRef();
    }

    public void UnregisterReference(IAssetBundleReference reference)
    {
        var abr = reference as AssetBundleReference;
        if (abr == null)
        {
            throw new Exception("Unhandled reference!");
        }

        abr.RemoveRef();
    }

    public void FreeAssetBundleMemory(IAssetBundleReference reference)
    {
        var abr = reference as AssetBundleReference;
        if (abr == null)
        {
            throw new Exception("Unhandled reference!");
        }

        abr.Free();
    }

    /// <summary>
    /// Per-bundle cache entry holding the bundle, the callbacks waiting for it and a use count.
    /// _unloaded lets Free and Dispose act only once between them, so Dispose after Free does not
    /// destroy objects already loaded from the bundle.
    /// </summary>
    private class AssetBundleReference : IDisposable, IAssetBundleReference
    {
        private bool _unloaded;

        public AssetBundleReference(string id)
        {
            this.id = id;
            this.assetBundle = null;
            this.refCount = 0;
            loaded = false;

            _unloaded = false;
        }

        public event Action<Exception, IAssetBundleReference> onLoad;

        public string id
        {
            get; private set;
        }

        public AssetBundle assetBundle
        {
            get; private set;
        }

        public int refCount
        {
            get; private set;
        }

        public bool loaded
        {
            get; set;
        }

        /// <summary>
        /// Invokes every queued callback once and then clears the event. Callers arriving later
        /// therefore take the loaded branch of LoadAssetBundle.
        /// </summary>
        public void Load(Exception error, AssetBundle assetBundle)
        {
            this.assetBundle = assetBundle;
            this.loaded = true;

            if (onLoad != null)
            {
                onLoad(error, this);
            }
            this.onLoad = null;
        }

        public void AddRef()
        {
            if (!loaded)
            {
                throw new Exception("Invalid state!");
            }

            refCount++;
        }

        public void RemoveRef()
        {
            if (!loaded)
            {
                throw new Exception("Invalid state!");
            }

            // Any count at or below zero flags the manager. The actual unload waits for
            // LateUpdate.
            refCount--;

            if (refCount <= 0)
            {
                AssetBundleManager.instance.bundleDirty = true;
            }
        }

        /// <summary>
        /// Unload(false) drops the bundle data but leaves objects already loaded from it alive. The
        /// entry stays in the cache.
        /// </summary>
        public void Free()
        {
            if (!_unloaded)
            {
                if (assetBundle != null)
                {
                    assetBundle.Unload(false);
                }
                
                _unloaded = true;
            }
        }

        /// <summary>
        /// Unload(true) also destroys every object loaded from the bundle, including live
        /// instances.
        /// </summary>
        public void Dispose()
        {
            if (!_unloaded)
            {
                if (assetBundle != null)
                {
                    assetBundle.Unload(true);
                }
                _unloaded = true;
            }
        }

    }


    /// <summary>
    /// Purges at most once per frame. Every loaded entry with a count at or below zero is removed,
    /// including bundles that were loaded but never registered. Bundles still downloading are
    /// skipped because they are not yet marked loaded.
    /// </summary>
    public void LateUpdate()
    {
        if (bundleDirty == false)
        {
            return;
        }

        // Candidates are copied to a list first, because removing from the dictionary while
        // enumerating its values would throw.
        List<AssetBundleReference> refs = _cache.Values.Where((r) => r.loaded && r.refCount <= 0).ToList();
        foreach (var reference in refs)
        {
            _cache.Remove(reference.id);
            reference.Dispose();
        }

        bundleDirty = false;
    }
}

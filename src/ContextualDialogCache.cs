/*
 * Holds a reference in DialogManager's cache for each configured dialog type while this component
 * lives. Start adds the references; OnDestroy releases each one and unsubscribes. Low memory
 * destroys the component, so the same release runs early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using BridaFen.Common.Singleton;
using BridaFen.Utils.Memory;

public class ContextualDialogCache : MonoBehaviour {
	[SerializeField]
	private DialogType[] _cache;
	
	private ICollection<DialogManager.DialogCacheItem> _cacheItems;
	
	private void Awake() {
		_cacheItems = new List<DialogManager.DialogCacheItem>(_cache.Length);
		
		MemoryMonitor.SubscribeOnLowMemory(OnLowMemory);
	}
	
	private void Start() {
		foreach (DialogType item in _cache) {
			_cacheItems.Add(HeavySingleton<DialogManager>.instance.AddCacheItemRef(item));
		}
	}
	
	/// <summary>
	/// Destroying only this component, not its GameObject, still runs OnDestroy and releases the
	/// references.
	/// </summary>
	private void OnLowMemory() {
		Destroy(this);
	}
	
	private void OnDestroy() {
		foreach (DialogManager.DialogCacheItem item in _cacheItems) {
			item.RemoveRef();
		}
		_cacheItems.Clear();
		
		MemoryMonitor.UnsubscribeOnLowMemory(OnLowMemory);
	}
}

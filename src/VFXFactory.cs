/*
 * Keeps one hidden template per target or caster effect and hands out active copies. Start
 * subscribes to low-memory events, creates the containers and preloads every CasterVFX and
 * TargetVFX model once game data is Assigned or later reports UpToDate. Loads go through
 * loadSingleBundle, which uses loadQueue to avoid requesting an id twice and parks each result
 * inactive under this object. Templates flagged inUse survive destroyAllData until clearUsed drops
 * the flags. The Get methods clone a stored template, or return a default copy while starting a
 * load for a known id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using BridaFen.Utils.Memory;
using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;
using UnityEngine;

public class VFXFactory : HeavySingleton<VFXFactory> 
{
	
	/// <summary>
	/// Fallback template loaded from Resources, used whenever a requested effect is unknown or not
	/// loaded yet.
	/// </summary>
	private GameObject defaultVFX;
	
	/// <summary>
	/// Loaded target templates keyed by prefab model id; each is an inactive child of this object.
	/// </summary>
	private Dictionary<string, VFXFactoryItem> vfxTargetDictionary;
	private Dictionary<string, VFXFactoryItem> vfxCasterDictionary;
	/// <summary>
	/// Ids whose bundle request is in flight: an id is added before the request and removed when
	/// its callback runs, whether it succeeded or not.
	/// </summary>
	private HashSet<string> loadQueue;
	/// <summary>
	/// Reused buffer for keys to remove, since a Dictionary cannot change while its Keys are being
	/// enumerated.
	/// </summary>
	private List<string> keysToDelete;
	/// <summary>
	/// True while assignAssetBundles is registered for data-state changes, so it is unregistered
	/// only once.
	/// </summary>
	private bool subscribed;
	
	#region Monobehaviour Methods
	
	/// <summary>
	/// Order matters: the containers must exist before startLoadingAllAssets, whose loads write
	/// into them.
	/// </summary>
	private void Start()
	{
		MemoryMonitor.SubscribeOnLowMemory(destroyAllData);
		createDataContainers();
		startLoadingAllAssets();
	}

	/// <summary>
	/// Each container is created only if absent, so a repeat call through LoadAllVFX keeps what is
	/// already loaded.
	/// </summary>
	private void createDataContainers()
	{
		if(defaultVFX == null)
		{
			// If nothing is found at this Resources path, the as cast leaves null and
			// GetDefaultVFX hands out an empty object.
			defaultVFX = Resources.Load("BattleFX/DefaultDamageVFX") as GameObject;
		}

		if(vfxTargetDictionary == null) 
		{
			vfxTargetDictionary = new Dictionary<string, VFXFactoryItem>();
		}

		if(vfxCasterDictionary == null) 
		{
			vfxCasterDictionary = new Dictionary<string, VFXFactoryItem>();
		}

		if(loadQueue == null) 
		{
			loadQueue = new HashSet<string>();
		}

		if(keysToDelete == null) 
		{
			keysToDelete = new List<string>();
		}

	}

	/// <summary>
	/// Low-memory handler and ClearAllVFX: destroys and removes every template not marked inUse,
	/// then forgets pending ids. E.g. with targets A (inUse) and B, only B goes. A load still in
	/// flight will add its result when it completes, because its callback finds no entry.
	/// </summary>
	private void destroyAllData()
	{
		keysToDelete.Clear();
		if(vfxTargetDictionary != null) 
		{
			foreach(string key in vfxTargetDictionary.Keys) 
			{
				if(vfxTargetDictionary[key] != null && !vfxTargetDictionary[key].inUse)
				{
					Destroy(vfxTargetDictionary[key].Prefab);
					keysToDelete.Add(key);
				}
			}
			
			// Removal runs after the foreach, since removing inside it would invalidate the
			// enumerator.
			for(int i = 0; i < keysToDelete.Count; i++)
			{
				vfxTargetDictionary.Remove(keysToDelete[i]);
			}
		}
		
		keysToDelete.Clear();
		
		if(vfxCasterDictionary != null) 
		{
			foreach(string key in vfxCasterDictionary.Keys) 
			{
				if(vfxCasterDictionary[key] != null && !vfxCasterDictionary[key].inUse)
				{
					Destroy(vfxCasterDictionary[key].Prefab);
					keysToDelete.Add(key);
				}
			}
			
			for(int i = 0; i < keysToDelete.Count; i++)
			{
				vfxCasterDictionary.Remove(keysToDelete[i]);
			}
		}
		
		if(loadQueue != null)
		{
			loadQueue.Clear();
		}
	}
	
	/// <summary>
	/// Only resets flags; nothing is destroyed until destroyAllData next runs.
	/// </summary>
	private void clearUsed()
	{
		if(vfxTargetDictionary != null) 
		{
			foreach(string key in vfxTargetDictionary.Keys) 
			{
				if(vfxTargetDictionary[key] != null)
				{
					vfxTargetDictionary[key].inUse = false;
				}
			}
		}
		
		if(vfxCasterDictionary != null) 
		{
			foreach(string key in vfxCasterDictionary.Keys) 
			{
				if(vfxCasterDictionary[key] != null)
				{
					vfxCasterDictionary[key].inUse = false;
				}
			}
		}
	}
	
	private void startLoadingAllAssets()
	{
		// Loading starts now if data is at least Assigned. Otherwise it waits for UpToDate and
		// then unsubscribes, so loading starts only once.
		if(GameDataModelController.CurrentDataState >= GameDataModelControllerDataState.Assigned)
		{
			StartCoroutine(startLoading());
		}
		else
		{
			GameDataModelController.instance.SubscribeDataState(assignAssetBundles);
			subscribed = true;
		}
	}
	
	/// <summary>
	/// Reacts to UpToDate only; every other state is ignored.
	/// </summary>
	private void assignAssetBundles(GameDataModelControllerDataState state)
	{
		if(state == GameDataModelControllerDataState.UpToDate)
		{
			StartCoroutine(startLoading());
			
			if(subscribed)
			{
				GameDataModelController.instance.UnsubscribeDataState(assignAssetBundles);
				subscribed = false;
			}
		}
	}
	
	/// <summary>
	/// Waits one frame, then requests each caster or target model, yielding a frame after each
	/// request to spread the work; other prefab types are skipped. Requests are not awaited, and
	/// each finishes in its own callback.
	/// </summary>
	private IEnumerator startLoading() 
	{
		
		yield return CommonWaitForSeconds.waitZero;
		
		List<GamePrefabModel> models = GameDataModelController.Prefab.GetAllModels();
		for(int i = 0; i < models.Count; i++)
		{
			if(models[i].Prefab == PrefabType.CasterVFX || models[i].Prefab == PrefabType.TargetVFX)
			{
				loadSingleBundle(models[i]);
				yield return CommonWaitForSeconds.waitZero;
			}
		}
	}
	
	#endregion
	
	private void loadSingleBundle(GamePrefabModel model) 
	{
		loadSingleBundle(model, null, false);
	}

	private void loadSingleBundle(GamePrefabModel model, Action callback) 
	{
		loadSingleBundle(model, callback, false);
	}
	
	/// <summary>
	/// Core loader: picks the dictionary matching the model type, skips ids already stored or in
	/// loadQueue, and otherwise instantiates the prefab through AssetBundleManager and stores it
	/// when the callback arrives.
	/// </summary>
	private void loadSingleBundle(GamePrefabModel model, Action callback, bool inUse) 
	{
		if(model == null)
		{
			Log.WarningNoTrace(">>>VFXFactory.loadSingleBundle:: Null Model");
			if(callback != null)
			{
				callback.Invoke();
			}
			return;
		}
		
		if(model.Prefab == PrefabType.TargetVFX) 
		{
			if(vfxTargetDictionary.ContainsKey(model.Id)) 
			{
				Log.InfoNoTrace(">>>VFXFactory.loadSingleBundle:: Target VFX [{0}] Already exist", model.Id);
				if(callback != null)
				{
					callback.Invoke();
				}
				return;
			}
			// This next one intends to avoid that two concurrents loads will generate more than one leak
			else if(loadQueue.Contains(model.Id))
			{
				Log.InfoNoTrace(">>>VFXFactory.loadSingleBundle:: Target VFX [{0}] Already loading", model.Id);
				if(callback != null)
				{
					callback.Invoke();
				}
				return;
			}
			
			loadQueue.Add(model.Id);
			// The id leaves loadQueue first so a failed load can be tried again. A result for an
			// id stored in the meantime is destroyed, so each id keeps a single template.
			AssetBundleManager.instance.InstantiatePrefab<GameObject>(model, (error, assetBundleReference, prefab) => {
				if(loadQueue.Contains(model.Id)) 
				{
					loadQueue.Remove(model.Id);
				}
				
				if(error != null)
				{
					Log.Error(">>>VFXFactory.loadSingleBundle:: Error loading prefab Target VFX [{0}] = {1}", model.Id, error.ToString());
					if(callback != null)
					{
						callback.Invoke();
					}
					return;
				}
				
				if(vfxTargetDictionary.ContainsKey(model.Id))
				{
					Destroy(prefab);
					if(callback != null)
					{
						callback.Invoke();
					}
				}
				else
				{
					// The template is parented here and deactivated so that it stays hidden and
					// only its clones appear.
					prefab.transform.parent = gameObject.transform;
					prefab.name = string.Format("-Target Prefab:[{0}]", model.Id);
					vfxTargetDictionary.Add(model.Id, new VFXFactoryItem(prefab, inUse));
					prefab.SetActive(false);
					if(callback != null)
					{
						callback.Invoke();
					}
				}
               
			});
		}
		else if(model.Prefab == PrefabType.CasterVFX) 
		{
			if(vfxCasterDictionary.ContainsKey(model.Id))
			{
				Log.InfoNoTrace(">>>VFXFactory.loadSingleBundle:: Caster VFX [{0}] Already exist", model.Id);
				return;
			}
			// This next one intends to avoid that two concurrents loads will generate more than one leak
			else if(loadQueue.Contains(model.Id))
			{
				Log.InfoNoTrace(">>>VFXFactory.loadSingleBundle:: Caster VFX [{0}] Already loading", model.Id);
				if(callback != null)
				{
					callback.Invoke();
				}
				return;
			}
			
			loadQueue.Add(model.Id);

			AssetBundleManager.instance.InstantiatePrefab<GameObject>(model, (error, assetBundleReference, prefab) => {
				
				if(loadQueue.Contains(model.Id)) 
				{
					loadQueue.Remove(model.Id);
				}
				
				if(error != null)
				{
					Log.Error(">>>VFXFactory.loadSingleBundle:: Error loading prefab Caster VFX [{0}] = {1}", model.Id, error.ToString());
					if(callback != null)
					{
						callback.Invoke();
					}
					return;
				}
				
				if(vfxCasterDictionary.ContainsKey(model.Id))
				{
					Destroy(prefab);
					if(callback != null)
					{
						callback.Invoke();
					}
				}
				else
				{
					prefab.transform.parent = gameObject.transform;
					prefab.name = string.Format("-Caster Prefab:[{0}]", model.Id);
					vfxCasterDictionary.Add(model.Id, new VFXFactoryItem(prefab));
					prefab.SetActive(false);
					if(callback != null)
					{
						callback.Invoke();
					}
				}
			});
		}
		else
		{
			Log.WarningNoTrace(">>>VFXFactory.loadSingleBundle:: VFX [{0}] is not a Caster or Target VFX.", model.Id);
			if(callback != null)
			{
				callback.Invoke();
			}
		}
	}
	
	#region Static Access Methods

	/// <summary>
	/// Returns the live dictionary, so changes made through it act on the factory's own data.
	/// </summary>
	public static Dictionary<string, VFXFactoryItem> TargetDictionary
	{
		get
		{
			return instance.vfxTargetDictionary;
		}
	}
	
	public static Dictionary<string, VFXFactoryItem> CasterDictionary
	{
		get
		{
			return instance.vfxCasterDictionary;
		}
	}
	
	/// <summary>
	/// Recreates any missing container and repeats the preload; stored ids are skipped, so only
	/// absent effects are requested again.
	/// </summary>
	public static void LoadAllVFX()
	{
		instance.createDataContainers();
		instance.startLoadingAllAssets();
	}
	
	public static void ClearAllVFX()
	{
		instance.destroyAllData();
	}
	
	public static void ClearUsedVFX()
	{
		instance.clearUsed();
	}
	
	/// <summary>
	/// Marks an already stored template as inUse, or else loads it flagged in use. Unknown ids and
	/// other prefab types only run the callback.
	/// </summary>
	public void LoadVFX(string id, Action callback) 
	{
		if(!GameDataModelController.Prefab.ExistModel(id)) 
		{
			Log.WarningNoTrace(">>>VFXFactory.LoadVFX:: VFX [{0}] Does not exist.", id);
			
			if(callback != null)
			{
				callback.Invoke();
			}
			return;
		}
		
		GamePrefabModel model = GameDataModelController.Prefab[id];
		if(model.Prefab == PrefabType.TargetVFX)
		{
			if(vfxTargetDictionary.ContainsKey(id))
			{
				Log.InfoNoTrace(">>>VFXFactory.LoadVFX:: Target VFX [{0}] Already exist", id);
				vfxTargetDictionary[id].inUse = true;
				
				if(callback != null)
				{
					callback.Invoke();
				}
				return;
			}
			
			loadSingleBundle(model, callback, true);
		}
		else if(model.Prefab == PrefabType.CasterVFX)
		{
			if(vfxCasterDictionary.ContainsKey(id))
			{
				Log.InfoNoTrace(">>>VFXFactory.LoadVFX:: Caster VFX [{0}] Already exist", id);
				vfxCasterDictionary[id].inUse = true;
				
				if(callback != null)
				{
					callback.Invoke();
				}
				return;
			}
			
			loadSingleBundle(model, callback, true);
		}
		else
		{
			Log.WarningNoTrace(">>>VFXFactory.LoadVFX:: VFX [{0}] is not a Caster or Target VFX.", id);
			
			if(callback != null)
			{
				callback.Invoke();
			}
		}
	}

	/// <summary>
	/// Type-checked variant: an existing model that is not a TargetVFX is refused, and the callback
	/// runs.
	/// </summary>
	public void LoadTargetVFX(string id, Action callback) 
	{
		if(!GameDataModelController.Prefab.ExistModel(id)) 
		{
			Log.WarningNoTrace(">>>VFXFactory.LoadTargetVFX:: Target VFX [{0}] Does not exist.", id);
			
			if(callback != null)
			{
				callback.Invoke();
			}
			return;
		}
		
		GamePrefabModel model = GameDataModelController.Prefab[id];
		if(model.Prefab != PrefabType.TargetVFX)
		{
			Log.WarningNoTrace(">>>VFXFactory.LoadTargetVFX:: Target VFX [{0}] is not a Target VFX.", id);
			if(callback != null)
			{
				callback.Invoke();
			}
			return;
		}
		
		if(vfxTargetDictionary.ContainsKey(id))
		{
			Log.InfoNoTrace(">>>VFXFactory.LoadTargetVFX:: Target VFX [{0}] Already exist", id);
			vfxTargetDictionary[id].inUse = true;
			
			if(callback != null)
			{
				callback.Invoke();
			}
			return;
		}

		// This next one intends to avoid that two concurrents loads will generate more than one leak
		if(loadQueue.Contains(id))
		{
			Log.InfoNoTrace(">>>VFXFactory.LoadTargetVFX:: Target VFX [{0}] Already loading", id);
			if(callback != null)
			{
				callback.Invoke();
			}
			return;
		}
		
		loadSingleBundle(model, callback, true);
		
	}

	/// <summary>
	/// Same flow as LoadTargetVFX, but for CasterVFX models and the caster dictionary.
	/// </summary>
	public void LoadCasterVFX(string id, Action callback) 
	{
		if(!GameDataModelController.Prefab.ExistModel(id)) 
		{
			Log.WarningNoTrace(">>>VFXFactory.LoadCasterVFX:: Caster VFX [{0}] Does not exist.", id);
			
			if(callback != null)
			{
				callback.Invoke();
			}
			return;
		}
		
		GamePrefabModel model = GameDataModelController.Prefab[id];
		if(model.Prefab != PrefabType.CasterVFX)
		{
			Log.WarningNoTrace(">>>VFXFactory.LoadCasterVFX:: Caster VFX [{0}] is not a Caster VFX.", id);
			
			if(callback != null)
			{
				callback.Invoke();
			}
			return;
		}
		
		if(vfxCasterDictionary.ContainsKey(id))
		{
			Log.InfoNoTrace(">>>VFXFactory.LoadCasterVFX:: Caster VFX [{0}] Already exist", id);
			vfxCasterDictionary[id].inUse = true;
			
			if(callback != null)
			{
				callback.Invoke();
			}
			return;
		}
		
		// This next one intends to avoid that two concurrents loads will generate more than one leak
		if(loadQueue.Contains(id))
		{
			Log.InfoNoTrace(">>>VFXFactory.LoadCasterVFX:: Target VFX [{0}] Already loading", id);
			if(callback != null)
			{
				callback.Invoke();
			}
			return;
		}
		
		loadSingleBundle(model, callback, true);
	}
	
	/// <summary>
	/// Routes by model type; an unknown id or any other type gets a default copy rather than null.
	/// </summary>
	public GameObject GetVFXInstance(string key) 
	{
		if(!GameDataModelController.Prefab.ExistModel(key)) 
		{
			Log.Error(">>>VFXFactory.GetVFXInstance:: Target VFX [{0}] Does not exist. Returning Null First Available VFX", key);
			return GetDefaultVFX();
		}
		
		GamePrefabModel model = GameDataModelController.Prefab[key];
		if(model.Prefab == PrefabType.TargetVFX)
		{
			return GetTargetVFXInstance(key);
		}
		else if(model.Prefab == PrefabType.CasterVFX)
		{
			return GetCasterVFXInstance(key);
		}
		
		Log.Error(">>>VFXFactory.GetVFXInstance:: Target/Caster VFX [{0}] Does not exist. Returning Null First Available VFX", key);
		return GetDefaultVFX();
	}
	
	/// <summary>
	/// A miss starts a background load for a known id, not flagged inUse, but this call still
	/// returns the default copy; a later call gets the real effect once it is stored.
	/// </summary>
	public GameObject GetTargetVFXInstance(string key)
	{
		if(!vfxTargetDictionary.ContainsKey(key)) 
		{
			if(GameDataModelController.Prefab.ExistModel(key)) 
			{
				Log.WarningNoTrace(">>>VFXFactory.GetTargetVFXInstance:: Target VFX [{0}] Not loaded yet. Loading...", key);
				loadSingleBundle(GameDataModelController.Prefab[key]);
			}
			
			Log.WarningNoTrace(">>>VFXFactory.GetTargetVFXInstance:: Target VFX [{0}] Does not exist. Returning Null First Available VFX", key);
			return GetDefaultVFX();
		}
		
		// The implicit conversion to GameObject lets Instantiate clone the stored template, and
		// the clone is activated because the template is kept inactive.
		GameObject prefab = Instantiate(vfxTargetDictionary[key]) as GameObject;
		prefab.SetActive(true);
		return prefab;
		
	}
	
	public GameObject GetCasterVFXInstance(string key)
	{
		if(!vfxCasterDictionary.ContainsKey(key)) 
		{
			if(GameDataModelController.Prefab.ExistModel(key)) 
			{
				Log.WarningNoTrace(">>>VFXFactory.GetCasterVFXInstance:: Caster VFX [{0}] Not leaded yet. Loading...", key);
				loadSingleBundle(GameDataModelController.Prefab[key]);
			}
			
			Log.WarningNoTrace(">>>VFXFactory.GetCasterVFXInstance:: Caster VFX [{0}] Does not exist. Returning Null First Available VFX", key);
			return GetDefaultVFX();
		}
		
		GameObject prefab = Instantiate(vfxCasterDictionary[key]) as GameObject;
		prefab.SetActive(true);
		return prefab;
	}

	/// <summary>
	/// With no default template, a new empty GameObject is returned, so this method returns a
	/// non-null object on both paths.
	/// </summary>
	public GameObject GetDefaultVFX()
	{
		if(defaultVFX == null)
		{
			Log.Error(">>>VFXFactory.GetFirstAvailableTargetVFX:: No VFX Available. Returning Empty GameObject");
			return new GameObject();
		}
		
		GameObject prefab = Instantiate(defaultVFX) as GameObject;
		prefab.SetActive(true);
		return prefab;
	}

	#endregion
	
}

/// <summary>
/// Pairs a template with the inUse flag that shields it from destroyAllData; the one-argument
/// constructor leaves inUse false.
/// </summary>
public class VFXFactoryItem
{
	public GameObject Prefab;
	public bool inUse;
	
	public VFXFactoryItem(GameObject prefab)
	{
		Prefab = prefab;
	}
	
	public VFXFactoryItem(GameObject prefab, bool use)
	{
		Prefab = prefab;
		inUse = use;
	}
	
	/// <summary>
	/// Lets an item stand where a GameObject is expected, returning its stored Prefab.
	/// </summary>
	public static implicit operator GameObject (VFXFactoryItem data)
	{
		return data.Prefab;
	}
}

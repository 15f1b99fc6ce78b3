using UnityEngine;
using System.Collections.Generic;

namespace BridaFen.Common.ObjectPool.Sync
{
	/// <summary>
	/// Typed easiest multiple game object pool. This class is intended to be used as a MonoBehaviour
	/// </summary>
	public abstract class TypedGameObjectSyncPool<T>:MonoBehaviour{
		/// <summary>
		/// Set this to true if you need to create pool automatically when application Awake.
		/// </summary>
		[SerializeField]
		//Set this to true if want to init during Awake
		private bool initOnAwake;
		
		/// <summary>
		/// The editor element count.
		/// </summary>
		protected abstract int editorElementCount();
		/// <summary>
		/// Gets the editor element at. Implement this function if you want to use an editor script see <code>TypedGameObjectPoolInspector</code>
		/// </summary>
		protected abstract EditorTypedGameObjectPoolElement getEditorElementAt(int index);
		
		/// <summary>
		/// The dictionary of pools. Here is created an instance of <code>GameObjectSyncPool</code> for each type of object
		/// that you want to hold.
		/// </summary>
		private Dictionary<T, GameObjectSyncPool> pools = new Dictionary<T, GameObjectSyncPool>();
		
		/// <summary>
		/// If you want to use an inspector script you can prepare here an editor GameObject pool.
		/// </summary>
		protected class EditorTypedGameObjectPoolElement{
			/// <summary>
			/// Key of the pool dictionary. A repeated type maps to the pool created for its first
			/// entry.
			/// </summary>
			public T type;
			public GameObject prefab;
			/// <summary>
			/// Becomes the pool capacity. With autoInit the pool is filled at once with this many
			/// elements.
			/// </summary>
			public int initCount;
			public bool autoInit;
			public bool autoIncrease;
			
		}
		
		private void Awake(){
			// With initOnAwake off, pools must be added through AddPool and filled through
			// InitAllPools or one by one.
			if(initOnAwake){
				for(int i = 0; i < editorElementCount(); i++){
					EditorTypedGameObjectPoolElement element = getEditorElementAt(i);
					// For a repeated type, AddPool returns the existing pool, and the later entry
					// overwrites its settings. Capacity is ignored if that pool is already ready.
					GameObjectSyncPool pool = AddPool(element.type, element.prefab);
					pool.AutoIncreasePool = element.autoIncrease;
					// Capacity must be set before InitPool, because the parameterless InitPool
					// fills to this value.
					pool.Capacity = element.initCount;
					if(element.autoInit){
						// The pool's own Awake already ran inside AddComponent with capacity zero,
						// so filling happens only here or through InitAllPools.
						pool.InitPool();
					}
				}
			}
		}
		
		/// <summary>
		/// Adds the pool. If the pool for this specific type already exist it only return said pool.
		/// </summary>
		/// <returns>
		/// The created pool.
		/// </returns>
		public GameObjectSyncPool AddPool(T type, GameObject prefab){
			if(!pools.ContainsKey(type)){
				GameObject go = new GameObject();
				// Each pool gets its own child object under this component.
				go.transform.parent = transform;
				GameObjectSyncPool toAdd = go.AddComponent<GameObjectSyncPool>();
				// Setting name on a component renames its GameObject, for example "-[Pool]Enemy".
				toAdd.name = "-[Pool]"+type;
				// The new pool is not ready yet, so this assignment is always accepted.
				toAdd.Prefab = prefab;
				
				pools.Add(type,toAdd);
			}
			
			return pools[type];
		}
		
		/// <summary>
		/// Create pool for each types
		/// </summary>
		public void InitAllPools(){
			foreach(T t in pools.Keys){
				// Pools that are already ready only log a warning and keep their size.
				pools[t].InitPool();
			}
		}
		
		public void InitAllPools(int max){
			foreach(T t in pools.Keys){
				// Every pool gets the same capacity, max, which overrides the per-type counts.
				pools[t].InitPool(max);
			}
		}
		
		/// <summary>
		/// Test if a type is already handled by a pool.
		/// </summary>
		public bool Contains(T type){
			if(pools.ContainsKey(type)){
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Test if the given gameobject come from one of the pool
		/// </summary>
		public bool IsFromThisPool(GameObject obj){
			// Linear scan over all pools. The first pool that owns the object answers.
			foreach(T t in pools.Keys){
				if(pools[t].IsFromThisPool(obj)){
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Gets the pool for a given type.
		/// </summary>
		public GameObjectSyncPool GetPool(T type){
			if(pools.ContainsKey(type)){
				return pools[type];
			}
			
			Debug.LogWarning(">>>TypedGameObjectSyncPool<"+typeof(T).Name+">.GetPool:: Pool for ["+type+"] does not exist. Please call AddPool first.");
			return null;
		}
		
		/// <summary>
		/// Gets a game object from it's type pool.
		/// </summary>
		public GameObject GetObject(T type){
			if(pools.ContainsKey(type)){
				return pools[type].GetObject();
			}
			
			Debug.LogWarning(">>>TypedGameObjectSyncPool<"+typeof(T).Name+">.GetObject:: Pool for ["+type+"] does not exist. Please call AddPool first.");
			return null;
		}
		
		/// <summary>
		/// Returns a game object to it's pool.
		/// </summary>
		public bool ReturnObject(T type, GameObject usedObject){
			if(pools.ContainsKey(type)){
				return pools[type].ReturnObject(usedObject);
			}
			
			Debug.LogWarning(">>>TypedGameObjectSyncPool<"+typeof(T).Name+">.ReturnObject:: Pool for ["+type+"] does not exist. Please call AddPool first.");
			return false;
		}

		
		/// <summary>
		/// Ask all the pool to de if the GameObject is one of their element, if it's the case it will return the object to the pool
		/// </summary>
		public bool ReturnObject(GameObject usedObject){
			// Works like ReturnObject(type, obj) but finds the owning pool by search, with one
			// lookup per pool.
			foreach(T t in pools.Keys){
				if(pools[t].IsFromThisPool(usedObject)){
					return pools[t].ReturnObject(usedObject);
				}
			}
			
			Debug.LogWarning(">>>TypedGameObjectSyncPool<"+typeof(T).Name+">.ReturnObject:: The given object is not from any pools");
			return false;
		}
	}
}

using UnityEngine;

namespace BridaFen.Common.ObjectPool.Sync
{
	/// <summary>
	/// Provide synchronous pool of <code>GameObject</code>
	/// </summary>
	public class GameObjectSyncPool : SyncObjectPool<GameObject>{
		[SerializeField]
		//The prefab to load in the pool
		private GameObject prefab;
		//If your GameObjet need to be reset every time it go back to the pool call this
		[SerializeField]
		private bool resetTransform;
		
		private int creationCount;
		
		public GameObject Prefab{
			get{
				return prefab;
			}
			set{
				// The prefab can be replaced freely before the pool is ready. After that it is
				// accepted only if none was set.
				if(prefab == null || !IsReady) 
					prefab = value;
				else
					Debug.LogWarning(">>>GameObjectSyncPool.Prefab:: Prefab already set. Cannot change the prefab if the pool is already filled");
			}
		}
		
		protected override GameObject createObject ()
		{
			GameObject returned = Instantiate(prefab) as GameObject;
			// Copies get a running number. For example, the third copy of "Coin" becomes
			// "-[3]Coin".
			returned.gameObject.name = "-["+(++creationCount)+"]"+prefab.name;
			returned.transform.parent = transform;
			// The local transform is reset after parenting, so each copy sits at the pool's
			// origin.
			returned.transform.localScale = Vector3.one;
			returned.transform.localRotation = Quaternion.identity;
			returned.transform.localPosition = Vector3.zero;
			returned.SetActive(false);
			
			return returned;
		}
		
		protected override void processAskedObject (GameObject asked)
		{
			asked.SetActive(true);
		}
		
		protected override void processReturnedObject (GameObject returned)
		{
			// The object is reparented on every return because users may move it elsewhere while
			// it is in use.
			returned.transform.parent = transform;
			if(resetTransform){
				returned.transform.localScale = Vector3.one;
				returned.transform.localRotation = Quaternion.identity;
				returned.transform.localPosition = Vector3.zero;
			}
			returned.SetActive(false);
		}
	}
}

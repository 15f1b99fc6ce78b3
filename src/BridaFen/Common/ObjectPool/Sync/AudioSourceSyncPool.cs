/*
 * Pools AudioSource components, each on its own inactive child GameObject; handing one out
 * activates it, and returning one clears its clip and deactivates it.
 */
using UnityEngine;

namespace BridaFen.Common.ObjectPool.Sync
{
	/// <summary>
	/// Audio source sync pool. This pool creates synchronously its <code>AudioSource</code> elements
	/// </summary>
	public class AudioSourceSyncPool : SyncObjectPool<AudioSource>{
		private System.Action<AudioSource> onCreate;
		
		/// <summary>
		/// Only sources created after this call get the action, so set it before InitPool or an
		/// auto-increase builds them.
		/// </summary>
		public void SetOnCreateAction (System.Action<AudioSource> action){
			onCreate = action;
		}
		
		protected override AudioSource createObject ()
		{
			GameObject go = new GameObject();
			go.transform.parent = transform;
			
			AudioSource toReturn = go.AddComponent<AudioSource>();
			toReturn.gameObject.name = "-SFXAudioSource";
			toReturn.gameObject.SetActive(false);
			if(onCreate != null){
				onCreate(toReturn);
			}
			
			return toReturn;
		}
		
		protected override void processAskedObject (AudioSource asked)
		{
			asked.gameObject.SetActive(true);
		}
		
		protected override void processReturnedObject (AudioSource returned)
		{
			returned.clip = null;
			returned.gameObject.SetActive(false);
		}
	}
}

using UnityEngine;

namespace BridaFen.Common.ObjectPool.Sync
{
	public abstract class SyncObjectPool<PoolType> : ObjectPool<PoolType> where PoolType:class, new(){
		protected SyncObjectPool():base(){}

		protected override void executeFillPool ()
		{
			// Everything runs inside this call, so the pool is ready when InitPool returns.
			preFillPool();
			fillPool();
			postFillPool();
			
			// Setting IsReady fires the ready callback. The guard keeps it from firing twice.
			if(!IsReady){
				IsReady = true;
			}
		}
		
		/// <summary>
		/// Called before fill the pool
		/// </summary>
		protected virtual void preFillPool(){}
		
		/// <summary>
		/// This function is doing the basic fill of the pool, overload this one if the creation does not fit the
		/// standard loop of <code>addElement()</code> method
		/// </summary>
		protected virtual void fillPool(){
			for(int i = 0; i < capacity; i++){
				addElement(false);
			}
		}
		
		/// <summary>
		/// Called after fill the pool
		/// </summary>
		protected virtual void postFillPool(){}

	}
}

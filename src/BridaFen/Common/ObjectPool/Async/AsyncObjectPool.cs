using UnityEngine;
using System.Collections;

namespace BridaFen.Common.ObjectPool.Async
{
	/// <summary>
	/// Abstract class for an asynchronous ObjectPool. <see cref="ObjectPool"/>
	/// </summary>
	public abstract class AsyncObjectPool<PoolType> : ObjectPool<PoolType> where PoolType:class, new(){
		protected AsyncObjectPool():base(){}
		
		protected override void executeFillPool ()
		{
			// Filling runs as a coroutine on this component, so IsReady turns true on a later
			// frame, not when InitPool returns.
			StartCoroutine(startFillPool());
		}
		
		private IEnumerator startFillPool(){
			IEnumerator preFillEnumerator = preFillPool();
			
			// The yields of each stage are passed through, so a stage that yields spreads its work
			// over frames. The stages run strictly in order.
			while(preFillEnumerator.MoveNext()){
				yield return preFillEnumerator.Current;
			}
			
			IEnumerator fillEnumerator = fillPool();
			while(fillEnumerator.MoveNext()){
				yield return fillEnumerator.Current;
			}
			
			IEnumerator postFillEnumerator = postFillPool();
			while(postFillEnumerator.MoveNext()){
				yield return postFillEnumerator.Current;
			}
			
			if(!IsReady){
				IsReady = true;
			}
			
			yield return 0;
		}
		
		/// <summary>
		/// Called before fill the pool
		/// </summary>
		protected virtual IEnumerator preFillPool(){
			yield break;
		}
		
		/// <summary>
		/// This function is doing the basic fill of the pool, overload this one if the creation does not fit the
		/// standard loop of <code>addElement()</code> method
		/// </summary>
		protected virtual IEnumerator fillPool(){
			// The default fill creates every element in a single frame and without locking.
			// Override it to yield between creations.
			for(int i = 0; i < capacity; i++){
				addElement(false);
			}
			
			yield break;
		}
		
		/// <summary>
		/// Called after fill the pool
		/// </summary>
		protected virtual IEnumerator postFillPool(){
			yield break;
		}
		
	}
}

using UnityEngine;

namespace BridaFen.Common.Singleton {
	/// <summary>
	/// Singleton kept under <code>SingletonManager.heavyGameObject</code>, for the heavy systems.
	/// Derive from it as from <code>SingletonUnit</code>: <code>public class MyManager : HeavySingleton\<MyManager\></code>,
	/// then reach it through <code>MyManager.instance</code>.
	/// </summary>
	public class HeavySingleton<T> : SingletonUnit<T> where T : MonoBehaviour {
		private static T _instance;
		/// <summary>
		/// Lazy instanciation of the singleton: the first access, or the first after the instance was destroyed,
		/// creates it on its own game object.
		/// </summary>
		public static new T instance{
			get{
				if(_instance == null){
					// AddComponent runs the constructor, which assigns _instance.
					SingletonManager.CreateHeavyGameObject("-"+typeof(T).Name).AddComponent(typeof(T));
					Log.InfoNoTrace(">>>HeavySingleton<{0}>.instance:: Instantiating", typeof(T));
				}
				return _instance;
			}
		}

		protected HeavySingleton() {
			// Any component of this type becomes the instance when constructed, whether placed in a scene or
			// added by code.
			_instance = this as T;
		}
	}
}

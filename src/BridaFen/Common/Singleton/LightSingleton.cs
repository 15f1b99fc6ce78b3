using UnityEngine;

namespace BridaFen.Common.Singleton {
	/// <summary>
	/// Singleton kept under <code>SingletonManager.lightGameObject</code>, for the light helpers.
	/// Derive from it as from <code>SingletonUnit</code>: <code>public class MyManager : LightSingleton\<MyManager\></code>,
	/// then reach it through <code>MyManager.instance</code>.
	/// </summary>
	public class LightSingleton<T> : SingletonUnit<T> where T : MonoBehaviour {
		private static T _instance;
		/// <summary>
		/// Lazy instanciation of the singleton: the first access, or the first after the instance was destroyed,
		/// creates it on its own game object.
		/// </summary>
		public static new T instance{
			get{
				if(_instance == null){
					// AddComponent runs the constructor, which assigns _instance.
					SingletonManager.CreateLightGameObject("-"+typeof(T).Name).AddComponent(typeof(T));
					Log.InfoNoTrace(">>>LightSingleton<{0}>.instance:: Instantiating", typeof(T));
				}
				return _instance;
			}
		}

		protected LightSingleton() {
			// Any component of this type becomes the instance when constructed, whether placed in a scene or
			// added by code.
			_instance = this as T;
		}

		/// <summary>
		/// Creates the instance now instead of on first access.
		/// </summary>
		public static new void Instantiate () {
			if(_instance == null){
				_instance = instance;
			}
			else{
				Log.InfoNoTrace(">>>LightSingleton<{0}>.Instantiate:: Singleton already instantiated", typeof(T));
			}
		}
	}
}

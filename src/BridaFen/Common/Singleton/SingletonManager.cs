using UnityEngine;

namespace BridaFen.Common.Singleton {
	/// <summary>
	/// Main class to handle the <code>SinletonUnit</code>creation and for keeping it properly ordered under different <code>GameObject</code>
	/// </summary>
	public class SingletonManager {
		private static GameObject _lightGameObject = null;
		/// <summary>
		/// Parent this GameObject to your light <code>SingletonUnit</code> that will make them accessible from everywhere
		/// </summary>
		public static GameObject lightGameObject{
			get{
				// Unity's == treats a destroyed object as null, so a destroyed root is recreated
				// on the next access.
				if(_lightGameObject == null){
					_lightGameObject = new GameObject("-LightSingleton");
					// The root survives scene loads, and children parented under it survive with
					// it.
					GameObject.DontDestroyOnLoad(_lightGameObject);
				}
				return _lightGameObject;
			}
		}
		
		/// <summary>
		/// Creates a child <code>SingletonUnit</code> under the <code>lightGameObject</code>
		/// </summary>
		public static GameObject CreateLightGameObject(string name){
			// The child is marked persistent while it is still a root object, since
			// DontDestroyOnLoad acts only on root objects. It then lives on under the persistent
			// parent.
			GameObject go = CreateSingleGameObject(name);
			go.transform.parent = lightGameObject.transform;
			return go;
		}
		
		private static GameObject _mainGameObject;
		/// <summary>
		/// Parent this GameObject to your main <code>SingletonUnit</code> that is shared by others light SingletonUnit
		/// and make them accessible from everywhere
		/// </summary>
		public static GameObject mainGameObject{
			get{
				if(_mainGameObject == null){
					_mainGameObject = new GameObject("-MainSingleton");
					GameObject.DontDestroyOnLoad(_mainGameObject);
				}
				return _mainGameObject;
			}
		}
		
		/// <summary>
		/// Creates a child <code>SingletonUnit</code> under the <code>mainGameObject</code>
		/// </summary>
		public static GameObject CreateGameObject(string name){
			GameObject go = CreateSingleGameObject(name);
			go.transform.parent = mainGameObject.transform;
			return go;
		}
		
		private static GameObject _heavyGameObject;
		/// <summary>
		/// Parent heavy <code>SingletonUnit</code> under this GameObject to take advantages of the unity group batching
		/// and still allow the calculation to allows occurs in a different thread.
		/// </summary>
		public static GameObject heavyGameObject{
			get{
				if(_heavyGameObject == null){
					_heavyGameObject = new GameObject("-HeavySingleton");
					GameObject.DontDestroyOnLoad(_heavyGameObject);
				}
				return _heavyGameObject;
			}
		}
		
		/// <summary>
		/// Creates a child <code>SingletonUnit</code> under the <code>heavyGameObject</code>
		/// </summary>
		public static GameObject CreateHeavyGameObject(string name){
			GameObject go = CreateSingleGameObject(name);
			go.transform.parent = heavyGameObject.transform;
			return go;
		}
			
		/// <summary>
		/// Singles the game object, this method is the one used for every creation.
		/// This, will set the GameObject to standard local transform and it will set it to don't destroy on load.
		/// </summary>
		public static GameObject CreateSingleGameObject(string name){
			// Every singleton object passes through here, whether created directly or through the
			// three Create methods.
			GameObject go = new GameObject(name);
			GameObject.DontDestroyOnLoad(go);
			//We set the return gameObject to default local
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			return go;
		}
	}
}

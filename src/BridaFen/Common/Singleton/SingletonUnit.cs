using UnityEngine;

namespace BridaFen.Common.Singleton{
	/// <summary>
	/// This class is the main division of the Singleton Pattern. <br></br>
	/// Derive all system of your application from this class since it allow lazy instantiation and globals data.
	/// Remember this class auto instantiate itself via the <code>instance</code>getter. <br></br>
	/// 
	/// <b><para>Ex. of class inheritance</para></b>
	/// <code>public class MySingleton : SingletonUnit\<MySingleton\></code>
	/// 
	/// Please see the use of this class and it's function <code>instance</code>
	/// </summary>
	public class SingletonUnit<T> : MonoBehaviour where T: class{
		private static T _instance;
		/// <summary>
		/// Lazy instanciation of the singleton.<br></br>
		/// Use this to access any singleton unit.
		/// 
		/// <b> <para>Ex. access</para></b>
		/// <code>MySingleton.instance</code>
		/// </summary>
		public static T instance{
			get{
				// Unity's == also reports a destroyed component as null, so a destroyed singleton
				// is recreated on the next access.
				if((_instance as UnityEngine.Object) == null){
					// AddComponent runs the constructor, which already assigns _instance. The cast
					// result then assigns the same component again.
					_instance = SingletonManager.CreateSingleGameObject("-"+typeof(T).Name).AddComponent(typeof(T)) as T;
					Log.InfoNoTrace(">>>SingletonUnit<{0}>.instance:: Instantiating", typeof(T));
				}
				return _instance;
			}
		}
		
		protected SingletonUnit() {
			// Any component of this type becomes the instance when constructed, whether placed in
			// a scene or added by code. The most recently constructed one wins.
			_instance = this as T;
		}

		/// <summary>
		/// Field used to ensure that the instance will be instantiate by the main script
		/// </summary>
		public static void Instantiate () {
			// Calling this forces creation at a chosen time instead of on first access.
			if(_instance == null){
				_instance = instance;
			}
			else{
				Log.InfoNoTrace(">>>SingletonUnit<{0}>.Instantiate:: Singleton already instantiated", typeof(T));
			}
		}
	}
}

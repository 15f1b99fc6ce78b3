/*
 * Base for components that fill their GameObject from one data value of type T.
 */
using UnityEngine;
namespace BridaFen.Utils
{
	public abstract class AutoLoadableComponent<T> :MonoBehaviour
	{
		public abstract void LoadData( T data );
	}
	
}

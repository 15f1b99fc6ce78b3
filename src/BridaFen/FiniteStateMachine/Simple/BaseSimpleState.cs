/*
 * Provides the base for a state that lives on its own GameObject, with subclasses supplying the
 * real enter and exit work through the two primitive methods. The object is switched on at each
 * entry. When _toggleGameObject is set, it is switched off after initialization and after each
 * successful exit. The data given at entry and the transitioning flag are held from Enter until
 * Exit finishes, and callbacks carry any error back to the caller.
 */
using System;
using UnityEngine;

namespace BridaFen.FiniteStateMachine.Simple
{
	public abstract class BaseSimpleState<T, D, K> : MonoBehaviour, ISimpleState<T, D, K>
	{
		[SerializeField]
		private bool _allowReentry;
		[SerializeField]
		private bool _toggleGameObject = true;
		[SerializeField]
		private bool _verbose;
		
		public bool allowReentry {
			get {
				return _allowReentry;
			}
			protected set {
				_allowReentry = value;
			}
		}
		public bool verbose {
			get {
				return _verbose;
			}
			set {
				_verbose = value;
			}
		}
		public bool toggleGameObject {
			get {
				return _toggleGameObject;
			}
			protected set {
				_toggleGameObject = value;
			}
		}
		public bool transitioning {
			get; private set;
		}
		protected D data {
			get; private set;
		}
	
		public abstract K type {
			get;
		}
	
		public void Initialize(System.Action<System.Exception> callback = null)
		{
			InitializePrimitive(e => {
				if(e != null) {
					if(callback != null) callback(e);
					return;
				}
				if(_toggleGameObject) gameObject.SetActive(false);
				if(callback != null) callback(null);
			});
		}
	
		protected virtual void InitializePrimitive(System.Action<System.Exception> callback)
		{
			if(callback != null) callback(null);
		}
	
		public void Enter(T from, D data, System.Action<System.Exception> callback = null)
		{
			transitioning = true;
			this.data = data;

			// The object is activated before EnterPrimitive even when _toggleGameObject is off, so
			// subclass enter work runs on an active object.
			gameObject.SetActive(true);
			EnterPrimitive(from, e => {
				transitioning = false;
				if(callback != null) callback(e);
			});
		}
	
		public virtual void Tick()
		{
		}
	
		public void Exit(T to, D data, System.Action<System.Exception> callback = null)
		{
			transitioning = true;
			// The caller's callback runs before data is reset, so it can still read the entry
			// data. A failed exit leaves the object active.
			ExitPrimitive(to, e => {
				if(e != null) {
					if(callback != null) callback(e);
					this.data = default(D);
					return;
				}
				if(_toggleGameObject) gameObject.SetActive(false);
				if(callback != null) callback(null);
				this.data = default(D);
				transitioning = false;
			});
		}
	
		protected abstract void EnterPrimitive(T from, Action<Exception> callback);

		protected abstract void ExitPrimitive(T to, Action<Exception> callback);
	}

	public abstract class BaseSimpleState<T, K> : BaseSimpleState<T, object, K>
	{
	}
}

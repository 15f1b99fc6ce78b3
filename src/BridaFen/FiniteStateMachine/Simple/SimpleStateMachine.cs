/*
 * Lets a machine be set up in the Inspector from state components and then driven by each state's
 * key instead of by the component itself. Initializing the machine first initializes every state
 * and only then enters the initial state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BridaFen.FiniteStateMachine.Simple 
{
	public abstract class SimpleStateMachine<T, D, K>
		: StateMachine<T, D>
		where T : ISimpleState<T, D, K>
	{
		[SerializeField]
		private T[] _states;

		private IDictionary<K, T> _stateIndex = new Dictionary<K, T>();

		private void Awake()
		{
			// Registration happens in Awake, so it is done before any Initialize or GoTo call.
			foreach(var state in _states) {
				RegisterState(state);
			}
		}

		private void RegisterState(T state)
		{
			// Each state is found by its type key, and enters, exits and ticks itself.
			_stateIndex.Add(state.type, state);
			RegisterState(
				state.type.ToString(),
				state,
				(from, data, cb) => state.Enter(from, data, cb),
				(to, data, cb) => state.Exit(to, data, cb),
				state.Tick,
				state.allowReentry);
		}
		
		protected override void InitializePrimitive(System.Action<System.Exception> callback)
		{
			StartCoroutine(InitializePrimitiveCoroutine(callback));
		}
		
		private IEnumerator InitializePrimitiveCoroutine(System.Action<System.Exception> callback)
		{
			// All states start initializing at once, and the wait ends when each one has called
			// back, whatever its result. Only the last error reported is passed on. With no
			// states, the callback fires straight away.
			var stateReadyCount = 0;
			System.Exception error = null;
			foreach(var state in _states) {
				state.Initialize(e => {
					if(e != null) error = e;
					++stateReadyCount;
				});
			}
			while(stateReadyCount < _states.Length) yield return null;
			if(callback != null) callback(error);
		}

		public void GoTo(K state, System.Action<System.Exception> callback = null)
		{
			// An unknown key throws from the dictionary indexer before the base lookup is reached.
			base.GoTo(_stateIndex[state], default(D), callback);
		}
	
		public void GoTo(K state, D data, System.Action<System.Exception> callback = null)
		{
			base.GoTo(_stateIndex[state], data, callback);
		}
	}

	public abstract class SimpleStateMachine<T, K> : SimpleStateMachine<T, object, K>
		where T : ISimpleState<T, object, K>
	{
	
	}
}

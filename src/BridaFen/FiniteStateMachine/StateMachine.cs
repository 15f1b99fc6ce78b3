/*
 * Runs a finite state machine as a Unity component. States are registered with optional enter,
 * exit and tick actions, and GoTo requests go into a queue that a coroutine works through one at a
 * time. For each request the worker runs the current state's exit action, clears the current
 * state, runs the target's enter action and then records the target as current. It waits on each
 * action's callback and falls back to the shared actions given at initialization when a state has
 * none of its own. Ticking reaches the current state only while nothing is running, and the
 * non-generic base exposes the same machine through string names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BridaFen.FiniteStateMachine
{
	/// <summary>
	/// Lets code without the type arguments read and drive any machine through state names.
	/// </summary>
	public abstract class StateMachine : MonoBehaviour
	{
		public bool verbose;

		public abstract IEnumerable<string> stateNames {
			get;
		}
		public abstract string stateName {
			get;
		}
		public abstract string transitionName {
			get;
		}
		public abstract bool processing {
			get;
		}
		public abstract bool ready {
			get;
		}
		/// <summary>
		/// Becomes true only when InitializePrimitive reports no error.
		/// </summary>
		public bool initialized {
			get; protected set;
		}

		public abstract bool GoToWithName(string stateName, Action<Exception> callback = null);
	}

	public class StateMachine<T, D> : StateMachine
	{
		/// <summary>
		/// Raised after the target becomes current and before the request's own callback runs, with
		/// the new state and the request data.
		/// </summary>
		public event Action<T, D> OnStateChange;
		/// <summary>
		/// Raised as each request is dequeued, before the exit action starts, with the current
		/// state, the target and the data. It fires even if that transition later fails.
		/// </summary>
		public event Action<T, T, D> OnTransition;
		public IEnumerable<T> states { get { return _states.Keys; } }
		public override IEnumerable<string> stateNames { get { return _stateNames.Keys; } }
		/// <summary>
		/// Reads default(T) while no state is current, which includes the whole enter phase of a
		/// transition.
		/// </summary>
		public T state { get { return _state != null ? _state.state : default(T); } }
		public override string stateName { get { return _state != null ? _state.name : null; } }
		public T transition { get { return _transition != null && _transition.stateModel != null ? _transition.stateModel.state : default(T); } }
		public override string transitionName { get { return _transition != null && _transition.stateModel != null ? _transition.stateModel.name : null; } }
		public override bool processing { get { return _processing; } }
		/// <summary>
		/// True only when a state is current and no transition or initialization is running; Tick
		/// relies on this.
		/// </summary>
		public override bool ready { get { return _state != null && _transition == null && !_processing; } }
		
		/// <summary>
		/// Null before the first entry, during each enter phase, after a failed enter, and after a
		/// transition whose request had no model.
		/// </summary>
		private StateModel _state;
		/// <summary>
		/// Holds the request being worked on. It has already left _transitionQueue, so the queue is
		/// empty while the last pending transition runs.
		/// </summary>
		private TransitionRequest _transition;
		private bool _processing;

		private Action<T, T, D, Action<Exception>> _sharedTransitionInAction;
		private Action<T, T, D, Action<Exception>> _sharedTransitionOutAction;
		private Action<T> _sharedTickAction;

		/// <summary>
		/// Both maps are filled together by RegisterState, one keyed by state value and one by
		/// display name.
		/// </summary>
		private IDictionary<T, StateModel> _states = new Dictionary<T, StateModel>();
		private IDictionary<string, T> _stateNames = new Dictionary<string, T>();
		private LinkedList<TransitionRequest> _transitionQueue = new LinkedList<TransitionRequest>();

		private class StateModel
		{
			public string name;
			public T state;
			public Action<T, D, Action<Exception>> transitionInAction;
			public Action<T, D, Action<Exception>> transitionOutAction;
			public Action tickAction;
			public bool allowReentry;
		}

		private class TransitionRequest
		{
			public StateModel stateModel;
			public D data;
			public Action<Exception> callback;
		}

		public bool RegisterState(
			T state, 
			Action<T, D, Action<Exception>> transitionInAction = null, 
			Action<T, D, Action<Exception>> transitionOutAction = null,
			Action tickAction = null,
			bool allowReentry = false)
		{
			return RegisterState(state.ToString(), state, transitionInAction, transitionOutAction, tickAction, allowReentry);
		}		
		
		public bool RegisterState(
			string stateName, 
			T state, 
			Action<T, D, Action<Exception>> transitionInAction = null, 
			Action<T, D, Action<Exception>> transitionOutAction = null,
			Action tickAction = null,
			bool allowReentry = false)
		{
			if(_states.ContainsKey(state)) { 
				Debug.LogError("Can't register state " + GetStateName(state) + " twice!", gameObject);
				return false;
			}

			// Dictionary.Add throws on a name already used by another state. Because this line
			// runs first, that state is then left out of _states as well.
			_stateNames.Add(stateName, state);
			_states.Add(state, new StateModel() {
				name = stateName,
				state = state,
				transitionInAction = transitionInAction,
				transitionOutAction = transitionOutAction,
				tickAction = tickAction,
				allowReentry = allowReentry
			});

			if(verbose) Debug.Log("Registred state " + GetStateName(state) + "!", gameObject);
			return true;
		}
		
		public virtual void Initialize(Action<Exception> callback = null)
		{
			Initialize(default(T), callback);
		}
			
		public virtual void Initialize(T initialState, Action<Exception> callback = null)
		{
			Initialize(initialState, null, null, null, callback);
		}

		public virtual void Initialize(
			T initialState,
			Action<T, T, D, Action<Exception>> sharedTransitionInAction, 
			Action<T, T, D, Action<Exception>> sharedTransitionOutAction,
			Action<T> sharedTickAction,
			Action<Exception> callback = null)
		{
			StateModel state = null;
			// default(T) is allowed as the initial value even though it is never looked up; any
			// other initial state is entered once the machine is initialized.
			if(!EqualityComparer<T>.Default.Equals(default(T), initialState) && !_states.TryGetValue(initialState, out state)) { 
				Debug.LogError("Initial state state " + GetStateName(initialState) + " not found!", gameObject);
				if(callback != null) callback(new Exception("Initial state state " + GetStateName(initialState) + " not found!"));
				return;
			}

			// Shared actions are stored only after the initial state checks out, so a failed
			// lookup leaves any earlier ones in place.
			_sharedTransitionInAction = sharedTransitionInAction;
			_sharedTransitionOutAction = sharedTransitionOutAction;
			_sharedTickAction = sharedTickAction;
			// Stays true until InitializePrimitive succeeds, which keeps ready false in the
			// meantime.
			_processing = true;

			InitializePrimitive(e => {
				if(e == null) {
					initialized = true;
					_processing = false;
					if(state != null) {
						// The caller's callback passes to this GoTo and fires once the initial
						// state is entered. Without an initial state it fires at once with null.
						GoTo(initialState, callback);
						return;
					}
				}
				if(callback != null) callback(e);
			});
		}

		protected virtual void InitializePrimitive(Action<Exception> callback)
		{
			if(callback != null) callback(null);
		}
		
		public override bool GoToWithName(string stateName, Action<Exception> callback = null)
		{
			// An empty name maps to default(T). For a reference T, that queues a move to no state
			// at all.
			if(string.IsNullOrEmpty(stateName)) {
				return GoTo(default(T), callback);
			}
			T state;
			if(!_stateNames.TryGetValue(stateName, out state)) {
				var exception = new Exception("State " + stateName + " not found!");
				if(callback == null || verbose) Debug.LogError(exception.Message, gameObject);
				if(callback != null) callback(exception);
				return false;
			}
			
			return GoTo(state, callback);
		}

		public virtual bool GoTo(T state, Action<Exception> callback = null)
		{
			return GoTo(state, default(D), callback);
		}
		
		public virtual bool GoTo(T state, D data, Action<Exception> callback = null)
		{
			StateModel model = null;
			// Only a null state skips the lookup, queuing a request with no model whose transition
			// exits the current state and leaves none current. For a value-type T, default(T) must
			// be registered like any other value.
			if(state != null && !_states.TryGetValue(state, out model)) { 
				var exception = new Exception("State " + GetStateName(state) + " not found!");
				if(callback == null || verbose) Debug.LogError(exception.Message, gameObject);
				if(callback != null) callback(exception);
				return false;
			}

			// With the queue empty, the target is checked against the current state and the
			// transition in progress; otherwise it is checked only against the last queued
			// request. Example: from A, GoTo(A) is refused and GoTo(B) starts. While B runs,
			// GoTo(C) is queued, a second GoTo(C) is refused, and GoTo(B) is accepted.
			if(_transitionQueue.Count == 0) {
				if(EqualityComparer<T>.Default.Equals(this.state, state) && _state != null && !_state.allowReentry) { 
					Debug.LogWarning("Already in the target state " + GetStateName(state) + "!");
					// A refused request still calls back with null, so only the false return value
					// shows that nothing was queued.
					if(callback != null) callback(null);
					return false;
				} else if(_transition != null && _transition.stateModel != null && EqualityComparer<T>.Default.Equals(transition, state) && !_transition.stateModel.allowReentry) { 
					Debug.LogWarning("Already in transition to state " + GetStateName(state) + "!");
					if(callback != null) callback(null);
					return false;
				}
			} else {
				var lastTransitionToState = _transitionQueue.Last.Value;
				var lastState = lastTransitionToState != null ? lastTransitionToState.stateModel : null;
				var lastStateValue = lastState != null ? lastState.state : default(T);
				// A queued request without a model counts as non-reentrant, so a second move to no
				// state in a row is refused.
				if(EqualityComparer<T>.Default.Equals(state, lastStateValue) && (lastState == null || !lastState.allowReentry)) { 
					Debug.LogWarning("Transition to state " + GetStateName(state) + " is already queued!");
					if(callback != null) callback(null);
					return false;
				}
			}
			
			if(verbose) Debug.Log("Queuing state " + GetStateName(state) + "!", gameObject);
			_transitionQueue.AddLast(new TransitionRequest() {
				stateModel = model,
				data = data,
				callback = callback
			});
			
			// StartCoroutine runs the worker up to its first yield inside this call. So when
			// nothing is mid-transition and neither the states nor the shared actions supply exit
			// or enter actions, the transition completes before GoTo returns.
			ProcessQueue();
			
			return true;
		}
	
		private void ProcessQueue()
		{
			// A new worker starts only when none is mid-transition; otherwise the running worker
			// reaches the new request itself.
			if(_transition == null && _transitionQueue.Count > 0) {
				StartCoroutine(ProcessQueueCoroutine());
			}
		}
	
		private IEnumerator ProcessQueueCoroutine()
		{
			_processing = true;

			while(_transitionQueue.Count > 0) {			
				_transition = _transitionQueue.First.Value;
				_transitionQueue.RemoveFirst();

				var currentStateValue = _state != null ? _state.state : default(T);
				var nextStateValue = _transition != null && _transition.stateModel != null ? _transition.stateModel.state : default(T);

				if(verbose) Debug.Log("Dequeued transition from " + GetStateName(currentStateValue) + " to " + GetStateName(nextStateValue) + "...", gameObject);
				if(OnTransition != null) OnTransition(currentStateValue, nextStateValue, _transition.data);

				// A state's own exit action takes precedence over the shared one. The own action
				// gets the target and data, while the shared one also gets the state being left.
				if(_state != null && _state.transitionOutAction != null) {
					if(verbose) Debug.Log("Exiting state " + GetStateName(currentStateValue) + " using contextual transition...", gameObject);
					bool finished = false;
					Exception exitException = null;
					// Any non-null error ends the wait as a failure; the action signals success
					// only by calling back with null.
					_state.transitionOutAction(nextStateValue, _transition.data, e => { 
						if(e != null) exitException = e;
						else finished = true;
					});
					
					// Wait until transition finishes
					do yield return null; while(!finished && exitException == null);
					// On failure the coroutine clears _transition and restarts the worker for the
					// rest of the queue.
					if(exitException != null) {
						// An exit failure leaves _state as it was, so the machine stays in the
						// state it tried to leave.
						if(_transition.callback != null) _transition.callback(exitException);
						_processing = false;
						_transition = null;
						Debug.LogException(exitException);
						ProcessQueue();
						yield break;
					}
				} else if(_sharedTransitionOutAction != null) {
					if(verbose) Debug.Log("Exiting state " + GetStateName(currentStateValue) + " using shared transition...", gameObject);
					bool finished = false;
					Exception exitException = null;
					_sharedTransitionOutAction(currentStateValue, nextStateValue, _transition.data, e => { 
						if(e != null) exitException = e;
						else finished = true;
					});
					
					// Wait until transition finishes
					do yield return null; while(!finished && exitException == null);
					if(exitException != null) {
						if(_transition.callback != null) _transition.callback(exitException);
						_processing = false;
						_transition = null;
						Debug.LogException(exitException);
						ProcessQueue();
						yield break;
					}
				} else {
					if(verbose) Debug.Log("Exiting state " + GetStateName(currentStateValue) + " without transition...", gameObject);
				}
				
				// From here until the enter action succeeds, state reads default(T).
				_state = null;
				if(verbose) Debug.Log("Exited state " + GetStateName(currentStateValue) + ".", gameObject);

				// Each do-while yields at least once, even when an action calls back at once. So a
				// transition that has both an exit and an enter action, Immediate ones included,
				// takes at least two frames before the new state is current.
				if(_transition != null && _transition.stateModel != null && _transition.stateModel.transitionInAction != null) {
					bool finished = false;
					Exception enterException = null;
					if(verbose) Debug.Log("Entering state " + GetStateName(nextStateValue) + " using contextual transition...", gameObject);
					// The enter action receives the state just left, even though _state has
					// already been cleared.
					_transition.stateModel.transitionInAction(currentStateValue, _transition.data, e => { 
						if(e != null) enterException = e;
						else finished = true;
					});

					// Wait until transition finishes
					do yield return null; while(!finished && enterException == null);
					// After a failed enter no state is current, because the successful exit
					// already cleared _state.
					if(enterException != null) {
						if(_transition.callback != null) _transition.callback(enterException);
						_processing = false;
						_transition = null;
						Debug.LogException(enterException);
						ProcessQueue();
						yield break;
					}
				} else if(_sharedTransitionInAction != null) {
					bool finished = false;
					Exception enterException = null;
					if(verbose) Debug.Log("Entering state " + GetStateName(nextStateValue) + " using shared transition...", gameObject);
					_sharedTransitionInAction(currentStateValue, nextStateValue, _transition.data, e => { 
						if(e != null) enterException = e;
						else finished = true;
					});

					// Wait until transition finishes
					do yield return null; while(!finished && enterException == null);
					if(enterException != null) {
						if(_transition.callback != null) _transition.callback(enterException);
						_processing = false;
						_transition = null;
						Debug.LogException(enterException);
						ProcessQueue();
						yield break;
					}
				} else {
					if(verbose) Debug.Log("Entering state " + GetStateName(nextStateValue) + " without transition...", gameObject);
				}
				
				// A request without a model sets _state to null here, leaving the machine in no
				// state.
				_state = _transition.stateModel;
				if(verbose) Debug.Log("Entered state " + GetStateName(nextStateValue) + ".", gameObject);
				if(OnStateChange != null) OnStateChange(nextStateValue, _transition.data);
				if(_transition.callback != null) _transition.callback(null);
				if(verbose) Debug.Log("Transition from " + GetStateName(currentStateValue) + " to " + GetStateName(nextStateValue) + " completed.", gameObject);

				_transition = null;
				// Waits one frame between queued transitions so each completed state is seen for
				// at least a frame. A GoTo during that frame starts a worker of its own, which
				// then takes the queue over.
				yield return null;
				if(_transition != null) yield break;
			}
			
			// Reached only when the queue drains with no other worker taking over; _processing
			// stays true across the one-frame gaps between transitions.
			_processing = false;
		}

		public void Update()
		{
			Tick();
		}

		private void Tick()
		{
			// Nothing ticks during initialization or a transition. A state's own tick action wins
			// over the shared one, which receives the current state value.
			if(ready) {
				if(_state.tickAction != null) {
					_state.tickAction();
				} else if(_sharedTickAction != null) {
					_sharedTickAction(state);
				}
			}
		}

		private string GetStateName(StateModel stateModel)
		{
			return stateModel != null ? GetStateName(stateModel.state) : "(null)";
		}

		/// <summary>
		/// Formats states for log messages: default(T) gives (null), an unregistered value gives
		/// its ToString in parentheses, and a registered one gives its name in brackets, so a state
		/// registered as Idle shows as [Idle].
		/// </summary>
		private string GetStateName(T state)
		{
			if(EqualityComparer<T>.Default.Equals(state, default(T))) return "(null)";
			StateModel stateModel;
			if(!_states.TryGetValue(state, out stateModel)) return "(" + state + ")";
			return "[" + stateModel.name + "]";
		}
	}

	/// <summary>
	/// Shorthand for a machine whose transitions carry untyped object data.
	/// </summary>
	public class StateMachine<T> : StateMachine<T, object>
	{
	}
}

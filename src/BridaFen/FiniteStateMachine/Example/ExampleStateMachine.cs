/*
 * Animates the color of a target's material as a demonstration of the state machine. Awake
 * registers each serialized State under its own name, and the State's enum choices decide how the
 * color changes on entering or leaving it. Every transition writes to the same _target renderer
 * and reports success through its callback, which the base machine waits on before it moves on. No
 * tick action is registered, so states do nothing between transitions.
 */
using UnityEngine;
using System.Collections;

namespace BridaFen.FiniteStateMachine.Example 
{
	public class ExampleStateMachine : StateMachine<ExampleStateMachine.State>
	{
		[System.Serializable]
		public class State
		{
			public string name;
			public Color color;
			public Transition transitionIn;
			public Transition transitionOut;
			public bool allowReentry;

			public override string ToString()
			{
				return name;
			}
		}

		public enum Transition
		{
			Immediate,
			Lerp,
			Flash
		}
		
		[SerializeField]
		private State[] _states;
		[SerializeField]
		private Transform _target;

		private void Awake()
		{
			foreach(var state in _states) {
				RegisterState(state);
			}
		}
		
		public void RegisterState(State state)
		{
			RegisterState(
				state.name,
				state,
				BuildTransitionIn(state),
				BuildTranistionOut(state),
				null,
				state.allowReentry);
		}

		private System.Action<State, object, System.Action<System.Exception>> BuildTransitionIn(
			State state)
		{
			// The base machine passes the state being left as the first argument, so
			// in-transitions blend from that state's color to this one's.
			return (
				from,
				data,
				cb) => {
			// An enum value outside the three named cases completes the transition at once and
			// leaves the color unchanged.
			if(state.transitionIn == Transition.Immediate) {
					ImmediateTransition(from, state, cb);
				} else if(state.transitionIn == Transition.Lerp) {
					StartCoroutine(LerpTransition(1, from, state, cb));
				} else if(state.transitionIn == Transition.Flash) {
					StartCoroutine(FlashTransition(5, 0.1f, from, state, cb));
				} else {
					cb(null);
				}
			};
		}
	
		private System.Action<State, object, System.Action<System.Exception>> BuildTranistionOut(
			State state)
		{
			// Here the first argument is the state being entered, so out-transitions move from
			// this state's color toward the next one's, and toward Color.clear when there is no
			// next state.
			return (
			to,
				data,
				cb) => {
			if(state.transitionOut == Transition.Immediate) {
					ImmediateTransition(state, to, cb);
				} else if(state.transitionOut == Transition.Lerp) {
					StartCoroutine(LerpTransition(1, state, to, cb));
				} else if(state.transitionOut == Transition.Flash) {
					StartCoroutine(FlashTransition(5, 0.1f, state, to, cb));
				} else {
					cb(null);
				}
			};
		}

		private void ImmediateTransition(State from, State to, System.Action<System.Exception> cb)
		{
			var color = to == null ? Color.clear : to.color;
			_target.renderer.material.color = color;
			cb(null);
		}

		private IEnumerator LerpTransition(float duration, State from, State to, System.Action<System.Exception> cb)
		{
			var fromColor = from == null ? Color.clear : from.color;
			var toColor = to == null ? Color.clear : to.color;
			var startTime = Time.time;
	
			// The fraction is clamped and the exact color is written after the loop, so the last
			// frame lands on toColor. For example, 0.25 s into the 1 s lerp the color is a quarter
			// of the way there.
			while(Time.time - startTime < duration) {
				_target.renderer.material.color = Color.Lerp(
					fromColor,
					toColor,
					Mathf.Clamp((Time.time - startTime) / duration, 0, 1));
				yield return null;
			}
	
			_target.renderer.material.color = toColor;
			cb(null);
		}

		private IEnumerator FlashTransition(int flashes, float flashDuration, State from, State to, System.Action<System.Exception> cb)
		{
			var toColor = to == null ? Color.clear : to.color;
			var flashCount = 0;
			while(flashCount < flashes) {
				// Even counts show the target color and odd counts white, so 5 flashes of 0.1 s
				// run target, white, target, white, target over half a second.
				_target.renderer.material.color = flashCount++ % 2 == 0 ? toColor : Color.white;
				yield return new WaitForSeconds(flashDuration);
			}
	
			_target.renderer.material.color = toColor;
			cb(null);
		}
	}
}

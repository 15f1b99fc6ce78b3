/*
 * Logs every state change and transition of the required ExampleStateMachine. The handlers are
 * attached in Awake, before Start calls Initialize, so they are already in place when the machine
 * is first initialized.
 */
using UnityEngine;

namespace BridaFen.FiniteStateMachine.Example
{
	[RequireComponent(typeof(ExampleStateMachine))]
	public class Example : MonoBehaviour
	{
		ExampleStateMachine _stateMachine;
		void Awake()
		{
			_stateMachine = GetComponent<ExampleStateMachine>();
			_stateMachine.OnStateChange +=
				(ExampleStateMachine.State s, object d) =>
				{
					Debug.Log("New state: " + s);
				};
			_stateMachine.OnTransition += (ExampleStateMachine.State from, ExampleStateMachine.State to, object d) => 
			{
				Debug.Log("Transition from: " + from + " to: " + to);
			};
		}

		void Start()
		{
			_stateMachine.Initialize();
		}
	}
}

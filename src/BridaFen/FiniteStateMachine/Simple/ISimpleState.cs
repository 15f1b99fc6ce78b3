/*
 * Declares a simple state: a K-typed key, a reentry flag, Tick, and Initialize, Enter and Exit,
 * each with an optional Action<Exception> callback.
 */
using System;

namespace BridaFen.FiniteStateMachine.Simple
{
	public interface ISimpleState<T, D, K>
	{
		K type { get; }
		bool allowReentry { get; }
		void Initialize( Action<Exception> callback = null );
		void Enter( T from, D data, Action<Exception> callback = null );
		void Tick();
		void Exit( T to, D data, Action<Exception> callback = null );
	}
}

/*
 * Base for a battle action from a source unit to a destination unit, run once through Execute.
 * Execute stores the context and verbose flag for the subclass's ExecutePrimitive, forwards its
 * result to the caller's callback, then clears both again. The executed flag then makes CanExecute
 * refuse a second run.
 */
using UnityEngine;
using System;

public abstract class BattleCommand
{
    public uint id { get; private set; }
    public UnitController source { get; private set; }
    public UnitController destination { get; private set; }
    public bool executed { get; private set; }
    protected bool verbose { get; private set; }
    protected MonoBehaviour context { get; private set; }

	public abstract BattleCommandPhaseType phase { get; }

	protected abstract void ExecutePrimitive(Action<Exception> callback);

    protected BattleCommand(uint id, UnitController source, UnitController destination)
    {
        this.id = id;
        this.source = source;
        this.destination = destination;
        this.executed = false;
        this.context = null;
		this.verbose = false;
    }

	/// <summary>
	/// Overrides can add conditions; here only a command that has already run is refused.
	/// </summary>
	public virtual bool CanExecute()
	{
        return !executed;
	}

    public void Execute(MonoBehaviour context, bool verbose, Action<Exception> callback)
    {
		this.verbose = verbose;
        this.context = context;

		// Context and verbose stay set until the primitive reports back, with or without an error.
		this.ExecutePrimitive((error) => {
            if (error != null)
            {
                if (callback != null)
                {
                    callback(error);
                }

				this.verbose = false;
				this.context = null;
            }
            else
            {
                if (callback != null)
                {
                    callback(null);
                }

				this.verbose = false;
				this.context = null;
            }
        });

		// Set when ExecutePrimitive returns, not when its callback fires, so a command still
		// running asynchronously already reports itself as executed.
		this.executed = true;
    }
}

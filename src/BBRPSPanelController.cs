/*
 * Renders a panel whose only content is a hint, passed on to a child BBHintController.
 * Initialization first initializes the child with the model's hint, registers it through AddView
 * and waits for that. It then runs the same update coroutine that UpdateModel starts. When _hints
 * is unassigned, each step completes at once.
 */
using System;
using System.Collections;


using UnityEngine;

/**
 * Controller to render the RPS cinema hint panel.
 */
public class BBRPSPanelController : AbstractViewController<BBRPSPanelController.DataModel>
{
	[SerializeField]
	private BBHintController _hints = null;

	public class DataModel : ViewModel
	{
		public GameDataModel.Models.GameHintModel hint;
	}

	public static DataModel CreateDataModel(GameDataModel.Models.GameHintModel hint = null)
	{
		return new DataModel()
		{
			hint = hint
		};
	}

	/**
	 * Allow for easy casting of the data model within this controller.
	 */
	public new DataModel model
	{
		get { return base.model; }
	}

	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());

		// Create the hint first, if present
		bool hintsDone = false;
		if (_hints != null)
		{
			_hints.Initialize(BBHintController.CreateDataModel(model.hint),
			                  (AbstractViewController<BBHintController.DataModel> c) =>
			{
				AddView(c);
				hintsDone = true;
			});
		}
		else hintsDone = true;

		while (!hintsDone) yield return null;

		// Yielding on the update here means initialization ends only after the child's hint text
		// has been refreshed.
		yield return StartCoroutine(UpdateModelCoroutine(null));
	}

	public void UpdateModel(Action<BBRPSPanelController> callback = null)
	{
		StartCoroutine(UpdateModelCoroutine(callback));
	}

	/**
	 * Coroutine to perform the update operations.
	 */
	private IEnumerator UpdateModelCoroutine(Action<BBRPSPanelController> callback = null)
	{
		bool hintsDone = false;
		if (_hints != null)
		{
			// Copying the hint into the child model before its update is what makes a changed
			// model.hint appear.
			_hints.model.hint = model.hint;
			_hints.UpdateModel((c) => { hintsDone = true; });
		}
		else hintsDone = true;

		while (!hintsDone) yield return null;

		if (callback != null) callback(this);
	}
}

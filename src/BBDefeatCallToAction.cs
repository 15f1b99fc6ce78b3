/*
 * Runs the defeat call-to-action dialog, which offers four choices: more heroes, train, evolve and
 * continue. Each choice is backed by an Action stored in the dialog's model. CreateDataModel packs
 * the four actions. Initialization adds a BBButtonGroupHandler component once the base dialog
 * setup finishes. Each public button method starts that handler, then stops it and invokes its
 * action when one is set, so InitializePrimitive must have run before any button is pressed.
 */
using System;
using System.Collections;
using UnityEngine;


public class BBDefeatCallToAction : DialogController
{
	/// <summary>
	/// Its type and splitter select the semi-transparent call-to-action dialog. CreateDataModel
	/// fills only the actions and leaves the label strings null.
	/// </summary>
	public class DataModel : DialogController.DataModel
	{
		public Action moreHeroesAction;

		public string moreHeroesLabel;

		public Action trainAction;

		public string trainLabel;

		public Action evolveAction;

		public string evolveLabel;

		public Action continueAction;

		public string continueLabel;

		public override DialogType type
		{
			get
			{
				return DialogType.BBDefeatCallToAction;
			}
		}

		public override DialogSplitterType splitter
		{
			get
			{
				return DialogSplitterType.SemiTransparent;
			}
		}
	}

	[SerializeField]
	private BBButton _moreHeroesButton;

	[SerializeField]
	private BBButton _trainButton;

	[SerializeField]
	private BBButton _evolveButton;

	[SerializeField]
	private BBButton _continueButton;

	private BBButtonGroupHandler _buttonGroup;

	public static BBDefeatCallToAction.DataModel CreateDataModel(Action moreHeroesAction, Action trainAction, Action evolveAction, Action continueAction)
	{
		return new BBDefeatCallToAction.DataModel
		{
			moreHeroesAction = moreHeroesAction,
			trainAction = trainAction,
			evolveAction = evolveAction,
			continueAction = continueAction
		};
	}

	/// <summary>
	/// Uses an as-cast, so this is null when the dialog holds a model of another type.
	/// </summary>
	public new BBDefeatCallToAction.DataModel model
	{
		get
		{
			return base.model as BBDefeatCallToAction.DataModel;
		}
	}

	protected override IEnumerator InitializePrimitive()
	{
		yield return base.StartCoroutine(base.InitializePrimitive());
		// The handler is created only after the base coroutine finishes, so the button methods
		// depend on initialization having completed.
		this._buttonGroup = (base.gameObject.AddComponent("BBButtonGroupHandler") as BBButtonGroupHandler);
	}

	public void Continue()
	{
		this._buttonGroup.StartHandler();
		// With a null continueAction the handler stays started and nothing else happens; the other
		// three methods follow the same pattern.
		if (this.model.continueAction != null)
		{
			this._buttonGroup.StopHandler();
			this.model.continueAction();
		}
	}

	public void Train()
	{
		this._buttonGroup.StartHandler();
		if (this.model.trainAction != null)
		{
			this._buttonGroup.StopHandler();
			this.model.trainAction();
		}
	}

	public void Evolve()
	{
		this._buttonGroup.StartHandler();
		if (this.model.evolveAction != null)
		{
			this._buttonGroup.StopHandler();
			this.model.evolveAction();
		}
	}

	public void MoreHeroes()
	{
		this._buttonGroup.StartHandler();
		if (this.model.moreHeroesAction != null)
		{
			this._buttonGroup.StopHandler();
			this.model.moreHeroesAction();
		}
	}
}

using UnityEngine;
using System.Collections;
using BridaFen.Common.Singleton;

/**
 * Controller to manage viewing and rendering a hint text to the user.
 */
public class BBHintController : AbstractViewController<BBHintController.DataModel>
{
	[SerializeField]
	private tk2dTextMesh _message = null;

	[SerializeField]
	private string _defaultSprite = null;

	/**
	 * Creates a basic data model for a hint controller.
	 */
	public static DataModel CreateDataModel(GameDataModel.Models.GameHintModel hint)
	{
		return new DataModel()
		{
			hint = hint
		};
	}

	/**
	 * Allow for the casting of the general ViewModel to the hint data model.
	 */
	public new DataModel model
	{
		get { return (DataModel)base.model; }
	}

	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());

		bool done = false;
		UpdateModel((c) => { done = true; });
		while (!done) yield return null;
	}

	public void UpdateModel(System.Action<BBHintController> callback = null)
	{
		if (_message != null)
		{
			// The hint's Id is used as the localization key; a null hint clears the text.
			_message.text = model.hint != null ? Singleton<LocalizationManager>.instance.Get(model.hint.Id) : string.Empty;
		}

		if (callback != null) callback(this);
	}

	/**
	 * Simple data model for BBHintController.
	 */
	public class DataModel : ViewModel
	{
		public GameDataModel.Models.GameHintModel hint;
	}
}

using System.Collections;
using BridaFen.Common.Singleton;
using Tutorial;
using UnityEngine;

/// <summary>
/// The evolution screen the HUD opens: every character of the profile in a scroll list, each item
/// opening the character's evolution or info dialog. The list refreshes itself when they close.
/// </summary>
public class BBEvolutionCharacterListController : DialogController
{
	public class DataModel : DialogController.DataModel
	{
		public UserProfile profile;

		public override DialogType type { get { return DialogType.BBEvolutionCharacterListDialog; } }
		public override DialogSplitterType splitter { get { return DialogSplitterType.Solid; } }
	}

	[SerializeField]
	private BBEvolutionScrollPanelController _characterList;

	public static DataModel CreateDataModel(UserProfile profile)
	{
		return new DataModel { profile = profile };
	}

	public new DataModel model { get { return base.model as DataModel; } }

	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());
		bool listDone = false;
		_characterList.Initialize(BBEvolutionScrollPanelController.CreateDataModel(model.profile), () =>
		{
			AddView(_characterList);
			listDone = true;
		});
		while (!listDone)
		{
			yield return null;
		}
	}

	protected override IEnumerator ShowPrimitive(bool animate)
	{
		yield return StartCoroutine(base.ShowPrimitive(animate));
		TutorialMainController.RaiseUserAction(UserActionEventType.UAET_EnterEvolution);
	}

	public void Back()
	{
		HeavySingleton<BBFrontend>.instance.PopDialog();
	}
}

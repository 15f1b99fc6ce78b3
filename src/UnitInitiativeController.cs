/*
 * Shows a unit's initiative number as text. The value is written after base initialization and
 * again on each UpdateModel call, so model changes appear only after UpdateModel. A missing text
 * mesh is skipped rather than written to.
 */
using UnityEngine;
using System.Collections;
using BridaFen.Common.Singleton;

public class UnitInitiativeController : AbstractViewController<UnitInitiativeController.DataModel> {
	public class DataModel : ViewModel {
		public int initiative = 0;
	}

	public static UnitInitiativeController.DataModel CreateDataModel(int initiative = 0) {
		return new UnitInitiativeController.DataModel{initiative=initiative};
	}
	
	public new UnitInitiativeController.DataModel model {
		get { return base.model; }
		set { base.model = value; }
	}

	#region Inspector Variables
	[SerializeField]
	tk2dTextMesh _value;
	#endregion


	protected override IEnumerator InitializePrimitive() {
		yield return StartCoroutine(base.InitializePrimitive());

		if (_value != null) {
			_value.text = model.initiative.ToString();
		}
	}

	public void UpdateModel() {
		if (_value != null) {
			_value.text = model.initiative.ToString();
		}
	}
}

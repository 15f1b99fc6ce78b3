/*
 * Shows a row of stars: the first maxValue are visible, those at index value or higher are
 * grayscaled, and the rest are hidden.
 */
using UnityEngine;
using System;
using System.Collections;

public class BBStarController : AbstractViewController<BBStarController.DataModel> {
	#region Variables

	[SerializeField]
	private GameObject[] _stars;

	#endregion

	#region Static Methods
	
	public static DataModel CreateDataModel(int value = 0, int maxValue = 0) {
		return new DataModel {
			value = value,
			maxValue = maxValue
		};
	}
	#endregion

	#region Public Methods

	public new DataModel model {
		get {
			return base.model as DataModel;
		}
	}
	#endregion

	#region Private Methods

	protected override IEnumerator InitializePrimitive() {
		yield return StartCoroutine(base.InitializePrimitive());

		bool done = false;
		UpdateModel( c => { done = true; } );
		while(!done) yield return null;
	}

	public void UpdateModel(Action<BBStarController> callback = null) {
		// For example, with value 2, maxValue 3 and five stars: stars 0 and 1 are in color, star 2
		// is gray, and stars 3 and 4 are hidden.
		for( int i = 0 ; i < model.maxValue && i < _stars.Length ; ++i ) {
			_stars[i].SetActive(true);
			// SendMessage calls SetGrayscale on any component of the star that defines it.
			_stars[i].SendMessage("SetGrayscale", i >= model.value);
		}
		for( int i = model.maxValue ; i < _stars.Length ; ++i ) {
			_stars[i].SetActive(false);
		}
		
		if( callback != null ) {
			callback(this);
		}
	}
	#endregion

	#region Inner Types

	public class DataModel : ViewModel {
		public int value;
		public int maxValue;
	}
	#endregion
}

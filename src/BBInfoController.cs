using UnityEngine;

/**
 * Simple view utility which displays the given value with an option to also compare it to a different value or
 * display a maximum.
 */
public class BBInfoController : AbstractViewController<BBInfoController.DataModel>
{
	[SerializeField]
	private tk2dTextMesh _value = null; // Displays the primary value of this info

	[SerializeField]
	private GameObject _deltaContainer = null; // The container for the delta compared to versusValue
	[SerializeField]
	private tk2dTextMesh _delta = null; // Displays the delta compared to versusValue

	[SerializeField]
	private GameObject _maxContainer = null; // Container for the max display of this info
	[SerializeField]
	private tk2dTextMesh _max = null; // Displays the maximum of this info
	[SerializeField]
	private tk2dTextMesh _minMax = null; // Combined text with max and value formatted together

	[SerializeField]
	private Color _positiveDeltaColor = Color.green; // The color to render delta if positive
	[SerializeField]
	private Color _negativeDeltaColor = Color.red; // The color to render delta if negative

	public class DataModel : ViewModel
	{
		public int value; // The primary value
		public int? versusValue; // The value to compare to, if any
		public int? maxValue; // The max value to display, if any
	}

	/**
	 * Utility for creating the basic data model input.
	 */
	public static DataModel CreateDataModel(int value = 0, int? versusValue = null, int? maxValue = null)
	{
		return new DataModel() 
		{ 
			value = value,
			versusValue = versusValue,
			maxValue = maxValue
		};
	}

	/**
	 * Allow for casting the general ViewModel to a simple info data model.
	 */
	public new DataModel model
	{
		get { return (DataModel)base.model; }
	}

	protected override System.Collections.IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());

		bool done = false;
		UpdateModel((c) => { done = true; });
		while (!done) yield return null;
	}

	/**
	 * Updates the rendered view based on data provided in the informational data model.
	 */
	public void UpdateModel(System.Action<BBInfoController> callback = null)
	{
		// Update the value
		if (_value != null)
		{
			_value.text = model.value.ToString();
		}

		// The delta container is shown only when a versus value exists and differs from the value,
		// so equal values hide it.
		if (_deltaContainer != null)
		{
			if (model.versusValue != null)
			{
				int delta = model.value - model.versusValue.Value;
				if (delta != 0) _deltaContainer.SetActive(true);
				else _deltaContainer.SetActive(false);
			}
			else _deltaContainer.SetActive(false);
		}

		// Update the delta
		if (_delta != null)
		{
			if (model.versusValue != null)
			{
				int delta = model.value - model.versusValue.Value;
				if (delta != 0)
				{
					// The sign and magnitude are written separately: a value of 90 against 100
					// shows " - 10" in the negative color.
					_delta.text = string.Format(" {0} {1}", delta < 0 ? "-" : "+", Mathf.Abs(delta));
					_delta.color = delta < 0 ?
						_negativeDeltaColor : _positiveDeltaColor;
				}
				else _delta.text = string.Empty;
			}
			else _delta.text = string.Empty;
		}

		// Determine whether or not to update the max or minmax containers
		if (_maxContainer != null)
		{
			if (model.maxValue != null)
			{
				_maxContainer.SetActive(true);
			}
			else _maxContainer.SetActive(false);
		}

		// Update the minmax container
		if (_minMax != null)
		{
			if (model.maxValue != null)
			{
				// Displays the value over the max, for example "45/100".
				_minMax.text = string.Format("{0}/{1}", model.value, model.maxValue.Value);
			}
			else _minMax.text = string.Empty;
		}

		// Update the max container
		if (_max != null)
		{
			if (model.maxValue != null)
			{
				_max.text = model.maxValue.Value.ToString();
			}
			else _max.text = string.Empty;
		}

		// Notify the caller that the update process is done
		if (callback != null) callback(this);
	}

	/**
	 * Sets the main value text color.
	 */
	public void SetValueTextColor(Color newColor)
	{
		if (_value != null)
		{
			_value.color = newColor;
		}
	}
}

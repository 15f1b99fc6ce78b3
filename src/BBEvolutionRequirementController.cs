using System.Collections;
using UnityEngine;
using GameDataModel.Models;

/// <summary>
/// One material of an evolution: its name and how many the player holds against how many the
/// recipe takes, in the missing colour while short.
/// </summary>
public class BBEvolutionRequirementController : AbstractViewController<BBEvolutionRequirementController.DataModel>
{
	public class DataModel : ViewModel
	{
		public GameItemModel item;
		public int currentCount;
		public int totalRequired;

		/// <summary>
		/// Holding exactly the required count is enough.
		/// </summary>
		public bool fulfilled
		{
			get { return currentCount >= totalRequired; }
		}
	}

	[SerializeField]
	private tk2dTextMesh _name;

	[SerializeField]
	private tk2dTextMesh _count;

	[SerializeField]
	private Color _missingColor = Color.red;

	private Color _defaultColor;

	public static DataModel CreateDataModel(GameItemModel item, int currentCount, int totalRequired)
	{
		return new DataModel
		{
			item = item,
			currentCount = currentCount,
			totalRequired = totalRequired
		};
	}

	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());
		_defaultColor = _count.color;
		UpdateModel();
	}

	public void UpdateModel()
	{
		_name.text = model.item.Name;
		// Shown as held/required, e.g. 1/2.
		_count.text = model.currentCount + "/" + model.totalRequired;
		_count.color = model.fulfilled ? _defaultColor : _missingColor;
	}
}

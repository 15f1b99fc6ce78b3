using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the character's next evolution takes: one requirement view per material of its recipe, in
/// a row. A character without a recipe shows the final-form marker instead.
/// </summary>
public class BBEvolutionInfoController : AbstractViewController<BBEvolutionInfoController.DataModel>
{
	public class DataModel : ViewModel
	{
		public UserProfile profile;
		public UserCharacter character;
	}

	[SerializeField]
	private GameObject _requirementPrefab;

	[SerializeField]
	private float _requirementSpacing = 100f;

	[SerializeField]
	private GameObject _finalForm;

	private List<BBEvolutionRequirementController> _requirements = new List<BBEvolutionRequirementController>();

	public static DataModel CreateDataModel(UserProfile profile = null, UserCharacter character = null)
	{
		return new DataModel
		{
			profile = profile,
			character = character
		};
	}

	/// <summary>
	/// The views of the last update, in the recipe's order.
	/// </summary>
	public IEnumerable<BBEvolutionRequirementController> requirements
	{
		get { return _requirements; }
	}

	public void UpdateModel(Action<BBEvolutionInfoController> callback = null)
	{
		StartCoroutine(UpdateModelCoroutine(callback));
	}

	IEnumerator UpdateModelCoroutine(Action<BBEvolutionInfoController> callback)
	{
		foreach (BBEvolutionRequirementController old in _requirements)
		{
			RemoveView(old);
			Destroy(old.gameObject);
		}
		_requirements.Clear();

		List<UserCharacterRecipeItem> items = (model.profile == null || model.character == null) ? new List<UserCharacterRecipeItem>() : model.character.GetEvolveRequiredItems(model.profile);
		// Views added while this one is on screen are shown at once; otherwise the next Show shows
		// them with the rest.
		bool shown = (state & (ViewState.Showing | ViewState.Shown)) != 0;
		int pending = 0;
		foreach (UserCharacterRecipeItem item in items)
		{
			// A material whose item model is missing has a null entry, and gets no view.
			if (item == null)
			{
				continue;
			}
			BBEvolutionRequirementController view = CreateView<BBEvolutionRequirementController>(_requirementPrefab, new Vector3(_requirements.Count * _requirementSpacing, 0f, 0f));
			_requirements.Add(view);
			++pending;
			view.Initialize(BBEvolutionRequirementController.CreateDataModel(item.Item, item.CurrentCount, item.TotalRequired), c =>
			{
				AddView(c);
				if (shown)
				{
					c.Show(() => --pending);
				}
				else
				{
					--pending;
				}
			});
		}

		if (_finalForm != null)
		{
			_finalForm.SetActive(model.character != null && !model.character.HasEvolutionRecipe);
		}

		while (pending > 0)
		{
			yield return null;
		}

		if (callback != null)
		{
			callback(this);
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using UnityEngine;

/// <summary>
/// Plays an evolution: the materials it used and the character before, then the evolved character
/// revealed when the Spine animation completes; the dialog pops itself after the reveal.
/// </summary>
public class BBEvolutionAnimationDialogController : DialogController
{
	public class DataModel : DialogController.DataModel
	{
		public UserProfile profile;
		public UserCharacter character;
		public UserCharacter evolvedCharacter;
		public IList<BBEvolutionRequirementController.DataModel> requirements;

		public override DialogType type { get { return DialogType.BBEvolutionAnimationDialog; } }
		public override DialogSplitterType splitter { get { return DialogSplitterType.Solid; } }
	}

	[SerializeField]
	private BBCharacterPortraitController _character;

	[SerializeField]
	private BBCharacterPortraitController _evolvedCharacter;

	[SerializeField]
	private SkeletonAnimation _animation;

	[SerializeField]
	private string _animationName;

	/// <summary>
	/// Seconds the evolved character stays on screen before the dialog pops.
	/// </summary>
	[SerializeField]
	private float _revealDuration = 1.5f;

	/// <summary>
	/// One slot per material, filled in the order of the model's requirements; slots beyond them
	/// are switched off.
	/// </summary>
	[SerializeField]
	private BBEvolutionRequirementController[] _requirements;

	public static DataModel CreateDataModel(UserProfile profile, UserCharacter character, UserCharacter evolvedCharacter, IList<BBEvolutionRequirementController.DataModel> requirements)
	{
		return new DataModel
		{
			profile = profile,
			character = character,
			evolvedCharacter = evolvedCharacter,
			requirements = requirements
		};
	}

	public new DataModel model { get { return base.model as DataModel; } }

	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());
		int pending = 2;
		_character.Initialize(BBCharacterPortraitController.CreateDataModel(model.profile, model.character), c =>
		{
			AddView(c);
			--pending;
		});
		_evolvedCharacter.Initialize(BBCharacterPortraitController.CreateDataModel(model.profile, model.evolvedCharacter), c =>
		{
			AddView(c);
			--pending;
		});
		for (int i = 0; i < _requirements.Length; i++)
		{
			if (model.requirements == null || i >= model.requirements.Count)
			{
				_requirements[i].gameObject.SetActive(false);
				continue;
			}
			++pending;
			_requirements[i].Initialize(model.requirements[i], c =>
			{
				AddView(c);
				--pending;
			});
		}
		while (pending > 0)
		{
			yield return null;
		}
		// The evolved form stays hidden until the reveal.
		_evolvedCharacter.SetRendererEnabled(_evolvedCharacter.portraitSprite.renderer, false);
	}

	protected override IEnumerator ShowPrimitive(bool animate)
	{
		yield return StartCoroutine(base.ShowPrimitive(animate));
		AudioController.PlaySFX(SFXClipType.Evolve);

		bool animationDone = false;
		if (_animation != null && !string.IsNullOrEmpty(_animationName))
		{
			_animation.loop = false;
			_animation.state.Complete += delegate { animationDone = true; };
			_animation.AnimationName = _animationName;
		}
		else
		{
			animationDone = true;
		}
		while (!animationDone)
		{
			yield return null;
		}

		_character.SetRendererEnabled(_character.portraitSprite.renderer, false);
		_evolvedCharacter.SetRendererEnabled(_evolvedCharacter.portraitSprite.renderer, true);
		AudioController.PlaySFX(SFXClipType.EvolveReveal);
		yield return new WaitForSeconds(_revealDuration);

		HeavySingleton<BBFrontend>.instance.PopDialog();
	}
}

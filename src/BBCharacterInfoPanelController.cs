/*
 * Drives a character info panel from a DataModel that carries the profile, the shown character, an
 * optional opponent, a permission mask and one delegate per action. Initialization sets up the
 * nested character info controller and the optional evolution requirements controller, waits a
 * frame at a time until both report back, then runs UpdateModel. UpdateModel copies the model into
 * those child controllers and shows, hides or enables the action buttons from the permissions and
 * the character's team, inventory, level and recipe data. Each action method checks its permission
 * bit and hands the panel and a completion callback to the delegate from the model.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDataModel.Models;

public class BBCharacterInfoPanelController : AbstractViewController<BBCharacterInfoPanelController.DataModel>
{
    public class DataModel : ViewModel
    {
        /// <summary>
        /// Tested with a bitwise AND against permissions; All sets the five action bits and does
        /// not include None.
        /// </summary>
        [Flags]
        public enum Permissions
        {
            None    = 0x01,
            Info    = 0x02,
            Train   = 0x04,
            Swap    = 0x08,
            Evolve  = 0x10,
            Dismiss = 0x20,

            All = Info | Train | Swap | Evolve | Dismiss
        }

        public UserProfile profile;
        public UserCharacter character;
        public UserCharacter versusCharacter;
        public Permissions permissions;
        /// <summary>
        /// Each action delegate receives this panel and the caller's completion callback, which may
        /// be null; calling that callback is left to the delegate.
        /// </summary>
        public Action<BBCharacterInfoPanelController, Action> infoAction;
        public Action<BBCharacterInfoPanelController, Action> trainAction;
        public Action<BBCharacterInfoPanelController, Action> swapAction;
        public Action<BBCharacterInfoPanelController, Action> evolveAction;
        public Action<BBCharacterInfoPanelController, Action> dismissAction;
        public ICollection<GameBoostModel> boosts;
    }

    [SerializeField]
    BBCharacterInfoController _characterInfo;

    [SerializeField]
    BBEvolutionInfoController _evolutionRequirements;
    [SerializeField]
    BBButton _infoButton;
    
    [SerializeField]
    BBButton _trainButton;
    
    [SerializeField]
    BBButton _evolveButton;
    
    [SerializeField]
    BBButton _dismissButton;

    [SerializeField]
    GameObject _evolvableObject;

    [SerializeField]
    private tk2dTextMesh _maximumEvolution;

    public DataModel model { get { return base.model; } }

    /// <summary>
    /// Builds a DataModel from the arguments without validation; only profile is required and
    /// permissions default to All, so a panel created with just a profile allows every action but
    /// has no delegates to run.
    /// </summary>
    public static DataModel CreateDataModel(
        UserProfile profile,
        UserCharacter character = null,
        UserCharacter versusCharacter = null,
        DataModel.Permissions permissions = DataModel.Permissions.All,
        Action<BBCharacterInfoPanelController, Action> infoAction = null,
        Action<BBCharacterInfoPanelController, Action> trainAction = null,
        Action<BBCharacterInfoPanelController, Action> swapAction = null,
        Action<BBCharacterInfoPanelController, Action> evolveAction = null,
        Action<BBCharacterInfoPanelController, Action> dismissAction = null,
        ICollection<GameBoostModel> boosts = null)
    {
        DataModel viewModel = new DataModel();
        viewModel.profile = profile;
        viewModel.character = character;
        viewModel.versusCharacter = versusCharacter;
        viewModel.permissions = permissions;
        viewModel.infoAction = infoAction;
        viewModel.trainAction = trainAction;
        viewModel.swapAction = swapAction;
        viewModel.evolveAction = evolveAction;
        viewModel.dismissAction = dismissAction;
        viewModel.boosts = boosts;
        return viewModel;
    }

    protected override IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());

        bool characterInfoDone = false;
        // The character info child starts with no character; the real character, opponent and
        // boosts are copied into its model by UpdateModelCoroutine, which runs at the end of this
        // method.
        _characterInfo.Initialize(BBCharacterInfoController.CreateDataModel(model.profile, /* character = */ null), () => {
            AddView(_characterInfo);
            characterInfoDone = true;
        });

        bool requirementsDone = false;
        // The evolution requirements controller is optional; when it is unassigned, its flag is
        // set at once so the wait below does not stall.
        if (_evolutionRequirements != null)
        {
            _evolutionRequirements.Initialize(BBEvolutionInfoController.CreateDataModel(), () => {
                AddView(_evolutionRequirements);
                requirementsDone = true;
            });
        }
        else
        {
            requirementsDone = true;
        }

        // Polls once per frame until both child initializations have called back; a child that
        // never calls back keeps this coroutine waiting.
        while (!characterInfoDone || !requirementsDone)
        {
            yield return null;
        }

        bool done = false;
        // Initialization finishes only after the first full UpdateModel pass, so the buttons and
        // child views already match the model when it completes.
        UpdateModel((c) => { done = true; });
        while (!done)
        {
            yield return null;
        }
    }

    public void UpdateModel(Action<BBCharacterInfoPanelController> callback = null)
    {
        StartCoroutine(UpdateModelCoroutine(callback));
    }

    /// <summary>
    /// Both child updates are started before the button logic and awaited only at the end, so they
    /// proceed alongside it; the callback fires once both have reported back.
    /// </summary>
    IEnumerator UpdateModelCoroutine(Action<BBCharacterInfoPanelController> callback = null)
    {

        bool requirementsDone = false;
        if (_evolutionRequirements != null)
        {
            _evolutionRequirements.model.profile = model.profile;
            _evolutionRequirements.model.character = model.character;
            _evolutionRequirements.UpdateModel(
                c => { requirementsDone = true; }
            );
        }
        else
        {
            requirementsDone = true;
        }

		// A character counts as the user's when its id is a key in the profile's characterTeam;
		// each link in the chain is null-checked, so a missing profile, team, character or id
		// yields false.
		bool isUserCharacter = model.character != null && 
            model.character.id != null &&
			model.profile != null &&
			model.profile.characterTeam != null &&
			model.profile.characterTeam.ContainsKey(model.character.id);

        if (_evolvableObject != null)
        {
            if (model.character.IsEvolvable(model.profile, false))
            {
                _evolvableObject.SetActive(true);
            }
            else
            {
                _evolvableObject.SetActive(false);
            }

        }

        if (_infoButton != null)
        {
            // Enabled only with a character and the Info bit; e.g. permissions Train | Swap give
            // 0x0C, whose AND with Info (0x02) is 0, so the button is disabled.
            SetButtonEnabled(_infoButton, model.character != null && (model.permissions & DataModel.Permissions.Info) != 0);
        }

        if (_trainButton != null)
        {
            // Without a character id the train button is hidden; otherwise it is shown and enabled
            // only for a team member with the Train bit whose level is below characterDM.MaxLevel,
            // e.g. level 30 with MaxLevel 30 gives a visible but disabled button.
            if (model.character != null && model.character.id != null)
            {
                bool enable = isUserCharacter;
                enable = enable && (model.permissions & DataModel.Permissions.Train) != 0;
                enable = enable && model.character.level < model.character.characterDM.MaxLevel;
                _trainButton.gameObject.SetActive(true);
                SetButtonEnabled(_trainButton, enable);
            }
            else
            {
                _trainButton.gameObject.SetActive(false);
            }
        }

        if (_evolveButton != null)
        {
            if (model.character != null && model.character.id != null)
            {
                // Enabling also requires the id to be in characterInventory, besides team
                // membership and the Evolve bit; a character without an evolution recipe then has
                // the button hidden and disabled regardless of those checks.
                bool isEvolvable = false;
                isEvolvable = isUserCharacter;
                isEvolvable = isEvolvable && model.profile.characterInventory.ContainsKey(model.character.id);
                isEvolvable = isEvolvable && (model.permissions & DataModel.Permissions.Evolve) != 0;
                _evolveButton.gameObject.SetActive(true);
                SetButtonEnabled(_evolveButton, isUserCharacter && isEvolvable);
                if (!model.character.HasEvolutionRecipe)
                {
                    _evolveButton.gameObject.SetActive(false);
                    SetButtonEnabled(_evolveButton, false);
                }
            }
            else
            {
                _evolveButton.gameObject.SetActive(false);
            }
        }

        if (_dismissButton != null)
        {
            // Enabled only for a character in the user's team with the Dismiss bit set; the
            // button's visibility is not changed here.
            SetButtonEnabled(_dismissButton, model.character != null && isUserCharacter && (model.permissions & DataModel.Permissions.Dismiss) != 0);
        }

        // The maximum evolution label is switched on when the character's data has no evolution
        // recipe.
        if (_maximumEvolution != null && model.character != null && model.character.characterDM.EvolutionRecipe == null)
        {
            _maximumEvolution.gameObject.SetActive(true);
        }

        bool characterInfoDone = false;
        // If the character info child has no model yet, its update is skipped and counted as done,
        // so the panel callback is not held up.
        if(_characterInfo.model != null)
        {
            _characterInfo.model.profile = model.profile;
            _characterInfo.model.boosts = model.boosts;
            _characterInfo.model.character = model.character;
            _characterInfo.model.versusCharacter = model.versusCharacter;
            _characterInfo.UpdateModel(c => { characterInfoDone = true; });
        }
        else
        {
            characterInfoDone = true;
        }

        while (!requirementsDone || !characterInfoDone)
        {
            yield return null;
        }

        if (callback != null)
        {
            callback(this);
        }
    }

    /// <summary>
    /// Refreshes only the evolution requirements child and runs the parameterless callback once it
    /// reports back; unlike UpdateModelCoroutine, it expects _evolutionRequirements to be assigned.
    /// </summary>
    void UpdateRequirements(Action callback = null)
    {
        StartCoroutine(UpdateRequirementsCoroutine(callback));
    }

    IEnumerator UpdateRequirementsCoroutine(Action callback = null)
    {
        bool requirementsDone = false;
        _evolutionRequirements.model.profile = model.profile;
        _evolutionRequirements.model.character = model.character;
        _evolutionRequirements.UpdateModel(
            c => { requirementsDone = true; }
        );

        while (!requirementsDone)
        {
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
    }

    public void Info()
    {
        InfoAsync();
    }

    /// <summary>
    /// Keep the callback caller's networking objects in memory until all networking is finished. Example: after
    /// calling updatemodel(), a callback is required to know when it's safe to dereference the NetworkClient object.
    /// </summary>
    public void InfoAsync(Action callback = null)
    {
        // With the Info bit clear, the error is logged and the callback still runs so a waiting
        // caller is released; with the bit set but no infoAction, the callback is not invoked
        // here.
        if ((model.permissions & DataModel.Permissions.Info) == 0)
        {
            Debug.LogError("That shouldn't happen!");
            if (callback != null)
            {
                callback();
            }
            return;
        }

        if (model != null && model.infoAction != null)
        {
            model.infoAction(this, callback);
        }
    }

    public void Train()
    {
        TrainAsync();
    }

    /// <summary>
    /// Keep the callback caller's networking objects in memory until all networking is finished. Example: after
    /// calling updatemodel(), a callback is required to know when it's safe to dereference the NetworkClient object.
    /// </summary>
    public void TrainAsync(Action callback = null)
    {
        if ((model.permissions & DataModel.Permissions.Train) == 0)
        {
            Debug.LogError("That shouldn't happen!");
            if (callback != null)
            {
                callback();
            }
            return;
        }

        if (model != null && model.trainAction != null)
        {
            model.trainAction(this, callback);
        }
    }

    public void Swap()
    {
        SwapAsync();
    }

    /// <summary>
    /// Keep the callback caller's networking objects in memory until all networking is finished. Example: after
    /// calling updatemodel(), a callback is required to know when it's safe to dereference the NetworkClient object.
    /// </summary>
    public void SwapAsync(Action callback = null)
    {
        // A denied swap logs and returns without invoking the callback, unlike the other actions.
        if ((model.permissions & DataModel.Permissions.Swap) == 0)
        {
            Debug.LogError("That shouldn't happen!");
            return;
        }

        if (model != null && model.swapAction != null)
        {
            model.swapAction(this, callback);
        }
    }

    public void Evolve()
    {
        EvolveAsync();
    }

    /// <summary>
    /// Keep the callback caller's networking objects in memory until all networking is finished. Example: after
    /// calling updatemodel(), a callback is required to know when it's safe to dereference the NetworkClient object.
    /// </summary>
    public void EvolveAsync(Action callback = null)
    {
        // The recipe is checked before the permission: with no evolution recipe the call goes to
        // Info(), which passes no callback on, so this method's callback is not invoked on that
        // path.
        if (model.character.characterDM.EvolutionRecipe != null)
        {
            if ((model.permissions & DataModel.Permissions.Evolve) == 0)
            {
                Debug.LogError("That shouldn't happen!");
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            if (model != null && model.evolveAction != null)
            {
                model.evolveAction(this, callback);
            }
        }
        else
        {
            Info();
        }
    }

    public void Dismiss()
    {
        DismissAsync();
    }

    /// <summary>
    /// Keep the callback caller's networking objects in memory until all networking is finished. Example: after
    /// calling updatemodel(), a callback is required to know when it's safe to dereference the NetworkClient object.
    /// </summary>
    public void DismissAsync(Action callback = null)
    {
        // Follows the same rule as Info: a clear Dismiss bit logs, runs the callback and stops
        // before dismissAction.
        if ((model.permissions & DataModel.Permissions.Dismiss) == 0)
        {
            Debug.LogError("That shouldn't happen!");
            if (callback != null)
            {
                callback();
            }

            return;
        }

        if (model != null && model.dismissAction != null)
        {
            model.dismissAction(this, callback);
        }
    }
}

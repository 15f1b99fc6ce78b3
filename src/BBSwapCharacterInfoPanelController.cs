/*
 * Hosts a character info panel and a swap instruction panel as tabs of one tab controller, showing
 * one or the other depending on whether the model has a character. Initialization starts both
 * child panels, waits for both completion callbacks, then runs UpdateModel once and waits for it
 * too. Showing picks the tab from the model, and hiding clears it. UpdateModel copies the
 * character pair into the info panel's model before selecting that tab.
 */
using UnityEngine;

/// <summary>
/// Shows one character's details, or the swap instructions while no character is set.
/// </summary>
public class BBSwapCharacterInfoPanelController : AbstractViewController<BBSwapCharacterInfoPanelController.DataModel>
{
    public class DataModel : ViewModel
    {
        public UserProfile profile;
        public UserCharacter character;
        public UserCharacter versusCharacter;
    }

    /// <summary>
    /// The character arguments default to null, so CreateDataModel(profile) gives a model that
    /// opens on the instructions tab.
    /// </summary>
    public static DataModel CreateDataModel(UserProfile profile,
        UserCharacter character = null, UserCharacter versusCharacter = null)
    {
        return new DataModel
            {
                profile = profile,
                character = character,
                versusCharacter = versusCharacter
            };
    }

    public new DataModel model { get { return base.model; } }

    [SerializeField] private BBCharacterInfoController _infos;
    [SerializeField] private BBSwapInstructionPanelController _instructions;

    private TabViewController _tabController;

    protected override System.Collections.IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());

        // Must exist before UpdateModel runs later in this coroutine, since UpdateModel may set
        // its current panel.
        _tabController = new TabViewController();

        bool infosDone = false;
        // The info panel starts with only the profile; UpdateModel fills in its character fields.
        _infos.Initialize
            (
                BBCharacterInfoController.CreateDataModel(model.profile),
                delegate
                {
                    infosDone = true;
                }
            );

        bool instructionsDone = false;
        _instructions.Initialize
            (
                BBSwapInstructionPanelController.CreateDataModel(),
                delegate
                {
                    instructionsDone = true;
                }
            );

        // Both child panels must finish initializing before the first UpdateModel.
        while (!infosDone || !instructionsDone)
        {
            yield return null;
        }

        // Initialization does not finish until the first UpdateModel has called back.
        bool done = false;
        UpdateModel(delegate(BBSwapCharacterInfoPanelController c)
        {
            done = true;
        });

        while (!done)
        {
            yield return null;
        }
    }

    protected override System.Collections.IEnumerator ShowPrimitive(bool animate)
    {
        yield return StartCoroutine(base.ShowPrimitive(animate));

        // Picks the tab after the base show so the panel's state is Shown.
        _tabController.currentPanel = model.character != null ? _infos : (IViewController)_instructions;
    }

    protected override System.Collections.IEnumerator HidePrimitive(bool animate)
    {
        // Clearing the tab here lets the next ShowPrimitive choose it again from the current
        // model.
        _tabController.currentPanel = null;

        return base.HidePrimitive(animate);
    }

    public void UpdateModel(System.Action<BBSwapCharacterInfoPanelController> callback = null)
    {
        if (model.character == null)
        {
            // Switches to instructions only while visible; ShowPrimitive picks the tab otherwise.
            if ((state & (ViewState.Showing | ViewState.Shown)) != 0)
            {
                _tabController.currentPanel = _instructions;
            }

            if (callback != null)
            {
                // In this branch the callback runs at once; in the other it waits for the info
                // panel's own update.
                callback(this);
            }
        }
        else
        {
            // The info panel's model is written in place, and the tab switches only in its
            // completion callback, so that panel appears after its update has finished.
            _infos.model.character = model.character;
            _infos.model.versusCharacter = model.versusCharacter;
            _infos.UpdateModel(delegate(BBCharacterInfoController c)
            {
                _tabController.currentPanel = _infos;

                if (callback != null)
                {
                    callback(this);
                }
            });
        }
    }
}

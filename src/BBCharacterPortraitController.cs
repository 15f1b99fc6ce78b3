/*
 * Fills a character portrait view from a model holding a profile, a character, a representation
 * and boosts. Initialization first brings up the star child view and then runs one UpdateModel
 * pass. Each UpdateModel starts the portrait load and the star update, sets colours, rarity,
 * level, class icon, the evolve marker and stats right away, and then waits for the stars, and for
 * the portrait too when _waitOnPortrait is set, before calling back. portraitSprite is replaced
 * from the remote loader's callback, and its renderer is removed from and added back to the view's
 * renderer set around each load. The highlight and swap-selection properties toggle overlay
 * sprites separately from updates.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDataModel;
using GameDataModel.Models;

/// <summary>
/// Character portrait showing class colours, rarity, class icon, level, stars, stats with boost
/// highlights and an evolve marker.
/// </summary>
public class BBCharacterPortraitController : AbstractViewController<BBCharacterPortraitController.DataModel>
{
    /// <summary>
    /// Complete shows the stats area; JustPortrait makes UpdateCharacterStats hide the stats
    /// container instead of filling it.
    /// </summary>
    public enum PortraitRepresentation
    {
        Complete,
        JustPortrait
    }

    public class DataModel : ViewModel
    {
        public UserProfile profile;
        public UserCharacter character;
        public PortraitRepresentation representation;
        public ICollection<GameBoostModel> boosts;
    }

    [SerializeField]
    private tk2dSprite _rarityIcon;

    [SerializeField]
    private tk2dSprite _rarityFrame;

    [SerializeField]
    private RemoteSpriteLoader _portrait;

    /// <summary>
    /// When true, UpdateModel's callback also waits for the portrait image, and UpdatePortrait
    /// skips the spinner while the view is still initializing.
    /// </summary>
    [SerializeField]
    private bool _waitOnPortrait;

    [SerializeField]
    private tk2dSprite _background;

    [SerializeField]
    private GameObject _foreground;

    [SerializeField]
    private tk2dTextMesh _level;

    [SerializeField]
    private tk2dTextMesh _hp;

    [SerializeField]
    private tk2dTextMesh _power;

    [SerializeField]
    private tk2dTextMesh _speed;

    [SerializeField]
    private tk2dSprite _highlight;

    [SerializeField]
    private tk2dSprite _selectedForSwap;

    [SerializeField]
    private tk2dSprite _highlightStats;

    [SerializeField]
    private BBStarController _stars;

    [SerializeField]
    private BBSpinner _spinner;

    [SerializeField]
    private GameObject _statsContainer;

    [SerializeField]
    private BBTriggerSpineAnimation _glow;

    [SerializeField]
    private tk2dSprite _classIcon;

    [SerializeField]
    private tk2dSprite _readyToEvolveIcon;

    /// <summary>
    /// Backs the highlighted property.
    /// </summary>
    private bool _selected;
    /// <summary>
    /// Backs selectedForSwap; its setter requires the _selectedForSwap sprite to be assigned.
    /// </summary>
    private bool _iSselectedForSwap;

    /// <summary>
    /// Leaves representation at its default value, Complete, so a model built here shows stats.
    /// </summary>
    public static DataModel CreateDataModel(
        UserProfile profile,
        UserCharacter character = null,
        ICollection<GameBoostModel> boosts = null)
    {
        DataModel viewModel = new DataModel();
        viewModel.profile = profile;
        viewModel.character = character;
        viewModel.boosts = boosts;
        return viewModel;
    }

    public static DataModel CreateDataModel(
        UserProfile profile,
        PortraitRepresentation pRepresentation,
        UserCharacter character = null,
        ICollection<GameBoostModel> boosts = null)
    {
        DataModel viewModel = new DataModel();
        viewModel.profile = profile;
        viewModel.character = character;
        viewModel.representation = pRepresentation;
        viewModel.boosts = boosts;
        return viewModel;
    }

    public DataModel model { get { return base.model; } }

    /// <summary>
    /// Exposes the rarity icon sprite; only this class can replace it.
    /// </summary>
    public tk2dSprite RaritySprite
    {
        get
        {
            return _rarityIcon;
        }
        private set
        {
            _rarityIcon = value;
        }
    }

    /// <summary>
    /// Set from the remote loader's callback, reattached when no reload starts, and cleared when
    /// the model has no character.
    /// </summary>
    public tk2dSprite portraitSprite
    {
        get;
        private set;
    }

    public bool highlighted
    {
        get
        {
            return _selected;
        }

        // _highlight is toggled in every representation, independently of the stats highlight
        // below.
        set
        {
            _selected = value;
            if (_highlight != null)
            {
                _highlight.gameObject.SetActive(_selected);
            }
            // Stat highlight belongs to the stats area, which only the Complete representation
            // shows.
            if (model.representation == PortraitRepresentation.Complete)
            {
                if (_highlightStats != null)
                {
                    _highlightStats.gameObject.SetActive(_selected);
                }
            }
        }
    }

    public bool selectedForSwap
    {
        get
        {
            return _iSselectedForSwap;
        }

        set
        {
            _iSselectedForSwap = value;
            _selectedForSwap.gameObject.SetActive(_iSselectedForSwap);
        }
    }

    /// <summary>
    /// Reads the model, so it needs a model to be assigned.
    /// </summary>
    public PortraitRepresentation CurrentRepresentation
    {
        get
        {
            return model.representation;
        }
    }

    protected override IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());
        bool starsDone = false;
        if (_stars != null)
        {
            _stars.Initialize(BBStarController.CreateDataModel(), () => {
                AddView(_stars);
                starsDone = true;
            });
        }
        else
        {
            starsDone = true;
        }

        while (!starsDone)
        {
            yield return null;
        }

        bool done = false;
        // The portrait sprite is hidden after the first update; visibility is restored by the
        // view's own renderer handling when it appears.
        UpdateModel((c) => {
            if (portraitSprite != null && portraitSprite.renderer != null)
            {
                portraitSprite.renderer.enabled = false;
            }
            done = true;
        });
        // Set after UpdateModel starts so the highlight sprites begin hidden; it reads
        // model.representation, so the model must already exist.
        highlighted = false;

        while (!done)
        {
            yield return null;
        }
    }

    public void UpdateModel(Action<BBCharacterPortraitController> callback = null)
    {
        StartCoroutine(UpdateModelCoroutine(callback));
    }

    /// <summary>
    /// Plays the glow animation directly, so _glow is expected to be assigned.
    /// </summary>
    public void Glow()
    {
        _glow.Play();
    }

    IEnumerator UpdateModelCoroutine(Action<BBCharacterPortraitController> callback = null)
    {
        // Portrait and stars are started first so their loading overlaps the synchronous work
        // below; their flags are checked only in the wait loop at the end.
        bool portraitDone = false;
        UpdatePortrait((c) => { portraitDone = true; });

        bool starsDone = false;
        UpdateStars((c) => { starsDone = true; });

        if (model.character != null)
        {
            if (_background != null)
            {
                _background.color = UnitConstants.GetClassColor(model.character.characterDM.UnitClass);
            }

            if (_foreground != null)
            {
                // Every tk2dSprite found under the foreground object gets the lighter class
                // colour, while the background gets the plain one.
                tk2dSprite[] allForegrounds = _foreground.GetComponentsInChildren<tk2dSprite>();
                foreach (tk2dSprite foreground in allForegrounds)
                {
                    foreground.color = UnitConstants.GetLightClassColor(model.character.characterDM.UnitClass);
                }
            }

            if (_rarityIcon != null)
            {
                // Rarity and class lookups index dictionaries directly, so a value with no entry
                // throws.
                _rarityIcon.SetSprite(GameCharacterUIDefinitions.RaritySprites[model.character.characterDM.UnitRarity]);
            }

            if (_rarityFrame != null)
            {
                _rarityFrame.SetSprite(GameCharacterUIDefinitions.RarityFrames[model.character.characterDM.UnitRarity]);
            }


            if (_level != null)
            {
                _level.text = model.character.level.ToString();
            }

            if (_classIcon != null)
            {
                // The character data's Type is cast to CharacterClass to pick the class token
                // sprite name.
                GameDataModel.EnumTypes.CharacterClass characterClass = (GameDataModel.EnumTypes.CharacterClass)model.character.characterDM.Type;
                _classIcon.SetSprite(GameCharacterUIDefinitions.ClassTokenSpriteName[characterClass]);
                _classIcon.gameObject.SetActive(true);
            }

            // The marker is shown only when IsEvolvable passes and the character's id is in the
            // profile's characterInventory; a character with a null id keeps the marker hidden.
            bool isEvolvable = false;
            if (model.character != null &&
                model.character.id != null)
            {
                isEvolvable = model.character.IsEvolvable(model.profile, false)
                    && model.profile.characterInventory.ContainsKey(model.character.id);
            }

            if (_readyToEvolveIcon != null)
            {
                if (isEvolvable)
                {
                    _readyToEvolveIcon.gameObject.SetActive(true);
                }
                else
                {
                    _readyToEvolveIcon.gameObject.SetActive(false);
                }
            }

            // Only reached with a character; in the no-character branch below, just the background
            // is reset to white and the other widgets keep what they showed before.
            UpdateCharacterStats();
        }
        else
        {
            if (_background != null)
            {
                _background.color = Color.white;
            }
        }

        // Stars are always awaited, but the portrait load only when _waitOnPortrait is set;
        // otherwise the callback may run before the image arrives.
        while (!starsDone || (_waitOnPortrait && !portraitDone))
        {
            yield return null;
        }

        if (callback != null)
        {
            callback(this);
        }
    }

    private void UpdateCharacterStats()
    {
        if (CurrentRepresentation == PortraitRepresentation.Complete)
        {
            // Stats are reset to white first, then each stat with a matching boost type turns
            // green; several boosts of one type give the same result.
            int movement, maxHp, power, critChance;
            // The helper fills four outputs from the character and model.boosts; only HP, power
            // and movement are shown here.
            BBCharacterInfoController.GetCharacterStats(model.character, out critChance, out maxHp, out movement, out power, model.boosts);
            if (_hp != null)
            {
                _hp.text = maxHp.ToString();
                _hp.color = Color.white;
            }
            if (_power != null)
            {
                _power.color = Color.white;
                _power.text = power.ToString();
            }
            if (_speed != null)
            {
                _speed.color = Color.white;
                _speed.text = movement.ToString();
            }

            // For example, boosts Health, Health and Speed leave HP and speed green and power
            // white; boost types other than these three change no colour.
            if (model.boosts != null)
            {
                foreach (GameBoostModel boost in model.boosts)
                {
                    if (boost.BoostType == ItemBoostType.Health)
                    {
                        if (_hp != null)
                        {
                            _hp.color = Color.green;
                        }
                    }
                    else if (boost.BoostType == ItemBoostType.Power)
                    {
                        if (_power != null)
                        {
                            _power.color = Color.green;
                        }
                    }
                    else if (boost.BoostType == ItemBoostType.Speed)
                    {
                        if (_speed != null)
                        {
                            _speed.color = Color.green;
                        }
                    }
                }
            }
        }
        else if (CurrentRepresentation == PortraitRepresentation.JustPortrait)
        {
            // The stats are not filled at all in this representation; only the container is
            // hidden.
            if (_statsContainer != null)
            {
                _statsContainer.SetActive(false);
            }
        }
    }

    private void UpdatePortrait(Action<BBCharacterPortraitController> callback = null)
    {
        // always show spinner when switching form portrait to hoard etc.
        if (_spinner != null  && (!_waitOnPortrait || state != ViewState.Initializing))
        {
            // The spinner runs the portrait coroutine itself, so it spins until the load finishes;
            // otherwise the coroutine runs without any spinner.
            _spinner.StartSpinning(UpdatePortraitCoroutine(callback));
        }
        else
        {
            StartCoroutine(UpdatePortraitCoroutine(callback));
        }
    }

    private IEnumerator UpdatePortraitCoroutine(Action<BBCharacterPortraitController> callback = null)
    {
        bool portraitDone = false;

        // The old sprite is hidden and its renderer detached before the load, so a failed or slow
        // load never leaves the previous character showing.
        if (portraitSprite != null && portraitSprite.renderer != null)
        {
            portraitSprite.renderer.enabled = false;
            RemoveRenderer(portraitSprite.renderer);
        }

        if (model.character != null)
        {
            // The remote loader looks up the image by the character data's numeric id.
            _portrait.id = model.character.characterDM.intId.ToString();
            bool reloading = _portrait.Reload((s) =>
            {
                // We don't need to turn off this portrait sprite since there will be another that appears on top
                // Also, we don't want to prevent additional stat container sprite calls from coming through while we're spinning
                portraitSprite = null;
                portraitSprite = s;
                // The renderer is registered with the view and then enabled only when state has no
                // flag outside Shown and Showing: state Shown gives Shown & (Shown | Showing) ==
                // Shown, so true, while any state carrying another flag fails the comparison.
                if (portraitSprite.renderer != null)
                {
                    AddRenderer(s.renderer);
                    SetRendererEnabled(portraitSprite.renderer, true);
                    // set visiblity based on current state
                    portraitSprite.renderer.enabled = state == (state & (ViewState.Shown | ViewState.Showing));
                }
                portraitDone = true;
            });

            // When no reload is started, the sprite already held is reattached, since its renderer
            // was removed above.
            if (!reloading)
            {
                // On the first pass with no earlier sprite, nothing is reattached, and the load
                // still counts as done.
                if (portraitSprite != null)
                {
                    if (portraitSprite.renderer != null)
                    {
                        AddRenderer(portraitSprite.renderer);
                        SetRendererEnabled(portraitSprite.renderer, true);
                        // set visiblity based on current state
                        portraitSprite.renderer.enabled = state == (state & (ViewState.Shown | ViewState.Showing));
                    }
                }
                portraitDone = true;
            }
        }
        else
        {
            // With no character, the previous sprite is detached and the reference cleared, so a
            // later reload starts with no sprite to hide.
            if (portraitSprite != null)
            {
                if (portraitSprite.renderer != null)
                {
                    portraitSprite.renderer.enabled = false;
                    RemoveRenderer(portraitSprite.renderer);
                }

                portraitSprite = null;
            }
            portraitDone = true;
        }

        // Holds the caller's callback until a loader callback or one of the direct paths above
        // sets portraitDone.
        while (!portraitDone)
        {
            yield return null;
        }

        if (callback != null)
        {
            callback(this);
        }
    }

    private void UpdateStars(Action<BBCharacterPortraitController> callback = null)
    {
        StartCoroutine(UpdateStarsCoroutine(callback));
    }

    IEnumerator UpdateStarsCoroutine(Action<BBCharacterPortraitController> callback = null)
    {
        bool starsDone = false;
        // _stars.model exists here because InitializePrimitive initializes the stars before the
        // first UpdateModel.
        if (_stars != null)
        {
            // With no character both values are 0, so the star row shows empty.
            _stars.model.value = model.character == null ? 0 : model.character.characterDM.Stars;
            _stars.model.maxValue = model.character == null ? 0 : model.character.characterDM.MaxStars;
            // The star row is redrawn from value and maxValue, for example 3 and 5 for a character
            // whose data defines Stars 3 and MaxStars 5.
            _stars.UpdateModel((c) => { starsDone = true; });
        }
        else
        {
            starsDone = true;
        }

        while (!starsDone)
        {
            yield return null;
        }

        if (callback != null)
        {
            callback(this);
        }
    }
}

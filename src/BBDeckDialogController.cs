/*
 * Runs the team-management dialog. It sets up a deck panel, a reserve panel and a character info
 * panel, waits until all three report done, and then fills the info panel from whichever panel has
 * a selection. Selection callbacks from the two panels drive the info panel. The info panel's
 * buttons open the info, training and evolution dialogs, whose hide actions refresh the panels
 * afterwards. Reorder and swap drops edit the local team list deckCharacterList and raise
 * _updateTeam. A swap sends the team to the server at once, while a raised flag makes OnInfo and
 * Back send it again first. An analytics log is opened during initialization, collects counters
 * and before/after team listings, and is closed in Back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LinqTools;
using UnityEngine;

using BridaFen.Common.Singleton;
using BridaFen.Common;


using Analytics;
using GameDataModel.Models;

public class BBDeckDialogController : DialogController
{
    /// <summary>
    /// Key of the analytics log that InitializePrimitive starts, BuildCharacterList and the
    /// counters write to, and BBAnalyticsManageDeckLog stops.
    /// </summary>
    private const string _log = "MANAGEDECK";
    
    #region serializedFields
    [SerializeField]
    private BBDeckPanelController _deck;
    [SerializeField]
    private BBReservePanelController _reserve;
    [SerializeField]
    private tk2dSprite _leftArrow;
    [SerializeField]
    private tk2dSprite _rightArrow;
    [SerializeField]
    private BBCharacterInfoPanelController _characterInfoPanel;
    [SerializeField]
    private BBTriggerSpineAnimation _trainingAnimation;
    [SerializeField]
    private BBButtonGroupHandler _buttonGroup;
    #endregion

    
    private TabViewController _tabController;
    /// <summary>
    /// Guard against overlapping info panel refreshes: it is set before each
    /// _characterInfoPanel.UpdateModel and cleared in that call's callback, and selection changes
    /// that arrive while it is set are dropped rather than queued.
    /// </summary>
    private bool _updatingInfoPanel;
    /// <summary>
    /// Raised by OnReorder and OnSwap; only OnInfo's server response clears it, and Back and OnInfo
    /// check it before they send the team.
    /// </summary>
    private bool _updateTeam = false;
    
    //Data logging
    private int _numTrain = 0;
    /// <summary>
    /// Counted in OnTrain's first training action, in OnEvolve when the character object changes,
    /// and in OnInfo when the dialog reports a dismissal; the counts are written to the log on
    /// Back.
    /// </summary>
    private int _numEvolve = 0;
    private int _numDismiss = 0;
    
    /// <summary>
    /// Copy of the team taken at initialization. OnReorder and OnSwap edit it in place, and its ids
    /// in list order are the team sent to SessionManager.UpdateTeam.
    /// </summary>
    private List<UserCharacter> deckCharacterList;
    
    #region DataModel
    /// <summary>
    /// profile supplies characterTeam for both panels, and selectedCharacter is the character
    /// passed to the deck, reserve and info panels at start.
    /// </summary>
    public class DataModel : DialogController.DataModel
    {
        public UserProfile profile;
        public UserCharacter selectedCharacter;
        public ICollection<UserCharacter> deck;
        
        public override DialogType type
        {
            get
            {
                return DialogType.BBDeckDialog;
            }
        }

        public override DialogSplitterType splitter
        {
            get
            {
                return DialogSplitterType.Solid;
            }
        }
    }
    /// <summary>
    /// selectedCharacter defaults to null, which is forwarded unchanged to both panels.
    /// </summary>
    public static BBDeckDialogController.DataModel CreateDataModel(UserProfile profile, UserCharacter selectedCharacter = null)
    {
        return new BBDeckDialogController.DataModel
        {
            profile = profile,
            selectedCharacter = selectedCharacter
        };
    }
    
    /// <summary>
    /// Because this uses an as-cast, it is null when the base model is some other DataModel type.
    /// </summary>
    public new BBDeckDialogController.DataModel model
    {
        get
        {
            return base.model as BBDeckDialogController.DataModel;
        }
    }
    #endregion
    
    /// <summary>
    /// Adds one log entry per team character, keyed prefix plus index (for example "pre_char0",
    /// "pre_char1"), with the value "id/rarity/class/level;". charList is overwritten on each pass,
    /// so the return value is the last character's entry, or empty for an empty team.
    /// </summary>
    private string BuildCharacterList(string prefix)
    {
        string charList = string.Empty;
        int i = 0;
        foreach (UserCharacter character in model.profile.characterTeam.Values)
        {
            charList = character.characterDM.Id + "/" + character.characterDM.Rarity + "/" + character.characterDM.UnitClass.ToString() + "/" + character.level + ";";
            AnalyticsController.AddLog(_log, prefix + (i++).ToString(), charList);
        }
        
        return charList;
    }

    
    /// <summary>
    /// Base initialization must finish first, because model is read right after it; the team
    /// snapshot and the "pre_char" listing are taken before any edit can happen.
    /// </summary>
    protected override IEnumerator InitializePrimitive()
    {
        CrittercismUtil.LeaveBreadcrumb ("BBDeckDialogController -- InitializePrimitive");
        yield return StartCoroutine(base.InitializePrimitive());
        // Replaces the serialized reference with the BBButtonGroupHandler on this same GameObject.
        _buttonGroup = gameObject.GetComponent<BBButtonGroupHandler>();
        
        //Data logging
        deckCharacterList = new List<UserCharacter>(model.profile.characterTeam.Values);

        AnalyticsController.StartLog(_log);
        BuildCharacterList("pre_char");
        _updatingInfoPanel = false;
        _numTrain = 0;
        _numEvolve = 0;
        _numDismiss = 0;
        
        _tabController = new TabViewController();
        
        if (model != null)
        {
            bool deckDone = false;
            // Deck selection goes to OnSelectedDeckItemChange, a drop onto another deck tile goes
            // to OnReorder, and the swap drop goes to OnSwap. Only once the panel is ready is it
            // added as a view and are its drag-drop raycasts enabled.
            _deck.Initialize(BBDeckPanelController.CreateDataModel(model.profile, (UserCharacter c, Action cb) => OnSelectedDeckItemChange(c, cb), model.selectedCharacter, (BBDeckItemController d, BBDeckItemController c) => OnReorder(d, c, () => { }), (BBDeckItemController d, BBDeckItemController c) => OnSwap(d, c, null), null),
                             () => { AddView(_deck); _deck.SetDragDropRaycastsActive(true); deckDone = true; });
            
            bool reserveDone = false;
            // The scroll value v controls the arrows: at v = 0 only the right arrow shows, at v =
            // 1 only the left arrow shows, and at v = 0.5 both show. Reserve selection goes to
            // OnSelectedReserveItemChange.
            _reserve.Initialize(BBReservePanelController.CreateDataModel(model.profile, (UserCharacter c) => OnSelectedReserveItemChange(c), (float v) => {_leftArrow.renderer.enabled = (v > 0.01f); _rightArrow.renderer.enabled = (v < 0.99f); }, model.selectedCharacter, UnitConstants.UnitClass.None, (BBDeckItemController d, BBDeckItemController c) => OnSwap(d, c, null)),
                             () => { AddView(_reserve); _reserve.SetDragDropRaycastsActive(true); reserveDone = true; });
            
            bool characterInfoPanelDone = false;
            // The info panel starts on the deck's selected character, with Info, Train, Swap and
            // Evolve permissions. Its four buttons route to OnInfo, OnTrain, SwitchToSwapViewAsync
            // and OnEvolve.
            _characterInfoPanel.Initialize(BBCharacterInfoPanelController.CreateDataModel(model.profile, _deck.selectedCharacter, null, BBCharacterInfoPanelController.DataModel.Permissions.Info | BBCharacterInfoPanelController.DataModel.Permissions.Train | BBCharacterInfoPanelController.DataModel.Permissions.Swap | BBCharacterInfoPanelController.DataModel.Permissions.Evolve, (c, cb) => OnInfo(c.model.character, cb), (c, cb) => OnTrain(c.model.character, cb), (c, cb) => SwitchToSwapViewAsync(cb), (c, cb) => OnEvolve(c.model.character, cb), null, null),
                                           () => { characterInfoPanelDone = true; });
            // The three panels finish in any order; each frame is yielded until every flag is set.
            while(!deckDone || !reserveDone || !characterInfoPanelDone)
            {
                yield return null;
            }
        }
    }
    
    /// <summary>
    /// Fills the info panel from the current selection and waits for it. currentPanel is set at
    /// once so that the selection handlers accept input, and the refresh callback sets it again
    /// when it completes.
    /// </summary>
    protected override IEnumerator ShowPrimitive(bool animate)
    {
        yield return StartCoroutine(base.ShowPrimitive(animate));
        
        bool done = false;
        SwitchToInfoViewAsync(() =>
        {
            done = true;
        });
        _tabController.currentPanel = _characterInfoPanel;
        while (!done)
        {
            yield return null;
        }
    }
    
    /// <summary>
    /// A deck selection shows the character with the four deck permissions and clears the reserve
    /// selection, so that only one panel holds a selection. The button group is started here and
    /// stopped in the refresh callback, after the optional callback has run.
    /// </summary>
    private void OnSelectedDeckItemChange(UserCharacter deckCharacter, Action callback = null)
    {
        if (_tabController.currentPanel == _characterInfoPanel && _updatingInfoPanel == false)
        {
            _updatingInfoPanel = true;
            _buttonGroup.StartHandler();
            _characterInfoPanel.model.character = deckCharacter;
            _characterInfoPanel.model.permissions = BBCharacterInfoPanelController.DataModel.Permissions.Info | BBCharacterInfoPanelController.DataModel.Permissions.Train | BBCharacterInfoPanelController.DataModel.Permissions.Swap | BBCharacterInfoPanelController.DataModel.Permissions.Evolve;
            if (deckCharacter != null)
            {
                _reserve.selectedCharacter = null;
            }
            _characterInfoPanel.UpdateModel((c) => { _updatingInfoPanel = false; if (callback != null) callback(); _buttonGroup.StopHandler();});
        }
    }
    
    /// <summary>
    /// Same as the deck handler, except that reserve characters get Permissions.All and that a
    /// non-null pick clears the deck selection instead.
    /// </summary>
    private void OnSelectedReserveItemChange(UserCharacter character)
    {
        if (_tabController.currentPanel == _characterInfoPanel && _updatingInfoPanel == false)
        {
            _updatingInfoPanel = true;
            _buttonGroup.StartHandler();
            _characterInfoPanel.model.character = character;
            _characterInfoPanel.model.permissions = BBCharacterInfoPanelController.DataModel.Permissions.All;
            if (character != null)
                _deck.selectedCharacter = null;
            _characterInfoPanel.UpdateModel((c) => { _updatingInfoPanel = false; _buttonGroup.StopHandler();});
        }
    }
    
    /// <summary>
    /// Opens the character info dialog for the given character. Its hide action refreshes the
    /// panels according to what the dialog reports (evolved, dismissed or neither).
    /// </summary>
    private void OnInfo(UserCharacter character, Action callback)
    {
        _buttonGroup.StartHandler();
        CrittercismUtil.LeaveBreadcrumb("BBDeckDialogController -- OnInfo");
        Action hideAction = delegate
        {
            _updatingInfoPanel = true;
            _characterInfoPanel.UpdateModel((c) => { _updatingInfoPanel = false; });
            
            // Passing the same character as both old and new leaves the slot's occupant unchanged;
            // only the panel whose selection matches is touched.
            if (character == _deck.selectedCharacter)
            {
                _deck.ReplaceCharacter(character, character);
            }
            else if (character == _reserve.selectedCharacter)
            {
                _reserve.ReplaceCharacter(character, character);
            }
        };
        
        BBCharacterInfoDialog.DataModel characterInfoModel = BBCharacterInfoDialog.CreateDataModel(model.profile, character, hideAction);
        characterInfoModel.hideAction = () =>
        {
            // After an evolution the selection moves to the deck, using the character the dialog
            // model now holds. The reserve is refreshed with DesactivateButtons before it and
            // ActivateButtons in its callback, and then the deck is refreshed.
            if (characterInfoModel.evolved)
            {
                _reserve.selectedCharacter = null;
                _deck.selectedCharacter = characterInfoModel.character;
                _reserve.model.selectedCharacter = null;
                DesactivateButtons();
                _reserve.UpdateModel(
                    (c2) => {
                    ActivateButtons();
                });
                _buttonGroup.StartHandler();
                _deck.UpdateModel();
            }
            // A dismissal clears the reserve selection and, if the deck has none, selects the
            // first team member. The callback is not called on this path. It is called when the
            // character was not dismissed, including right after the evolved branch.
            if (characterInfoModel.dismissed)
            {
                _numDismiss++;
                _reserve.selectedCharacter = null;
                if (_deck.selectedCharacter == null)
                    _deck.selectedCharacter = model.profile.characterTeam.Values.First();
                _reserve.model.selectedCharacter = null;
                DesactivateButtons();
                _reserve.UpdateModel(
                    (c2) => {
                        ActivateButtons();
                });
                _buttonGroup.StartHandler();
            }
            else if (callback != null)
            {
                callback();
            }
            _buttonGroup.StopHandler();
        };
        // Pending team edits are saved to the server first, and the dialog is pushed only in the
        // response, which also clears _updateTeam.
        if(_updateTeam)
            SessionManager.instance.UpdateTeam(new List<string>(deckCharacterList.Select(c => c.id)), 
                                               (response => { _updateTeam = false;
                                              HeavySingleton<BBFrontend>.instance.PushFrontendDialog(characterInfoModel, null);}));
        else
            HeavySingleton<BBFrontend>.instance.PushFrontendDialog(characterInfoModel, null);
    }
    
    /// <summary>
    /// Opens training toward the next level, for example from level 4 to level 5. The first action
    /// refreshes the info panel and the matching panel and counts one training; the second action
    /// only runs the callback. Both stop the button group started here.
    /// </summary>
    private void OnTrain(UserCharacter character, Action callback)
    {
        _buttonGroup.StartHandler();
        CrittercismUtil.LeaveBreadcrumb ("BBDeckDialogController -- OnTrain");
        HeavySingleton<BBFrontend>.instance.PushFrontendDialog
        (
             BBTrainingDialog.CreateDataModel(character,
                                              character.level + 1, 
                                              () => { 
                                                _updatingInfoPanel = true; 
                                                _characterInfoPanel.UpdateModel((c) => { _updatingInfoPanel = false; });
                                                if (character == _deck.selectedCharacter)
                                                {
                                                    _deck.ReplaceCharacter(character, character);
                                                }
                                                else if (character == _reserve.selectedCharacter)
                                                {
                                                    _reserve.ReplaceCharacter(character, character);
                                                }
                                                _numTrain++;
                                                if (callback != null)
                                                    callback();
                                                _buttonGroup.StopHandler();
                                        },
                                        () => { 
                                                if(callback != null)
                                                    callback();
                                                _buttonGroup.StopHandler();
                                        }
             ),
             null
        );
    }
    
    /// <summary>
    /// Swaps two team positions in the local list. For example, [A,B,C] with A dragged onto C
    /// becomes [C,B,A]. If either character is missing from the list (index -1), the list is
    /// unchanged, but the sound plays and _updateTeam is still raised. Nothing is sent to the
    /// server here.
    /// </summary>
    private void OnReorder(BBDeckItemController draggedController, BBDeckItemController collidedController, Action callback = null)
    {
        CrittercismUtil.LeaveBreadcrumb("BBDeckDialogController -- OnReorder");
        _updateTeam = true;
        AudioController.PlaySFX(SFXClipType.FireScrollHit);
        int draggedIndex = deckCharacterList.IndexOf(draggedController.model.character);
        int collidedIndex = deckCharacterList.IndexOf(collidedController.model.character);
        if(draggedIndex >= 0 && collidedIndex >= 0)
        {
            deckCharacterList[draggedIndex] = collidedController.model.character;
            deckCharacterList[collidedIndex] = draggedController.model.character;
            draggedController.Glow();
            collidedController.Glow();
            _deck.ReorderCharacters(draggedController, collidedController);
        }
    }
    
    /// <summary>
    /// Puts the reserve character into the deck character's position, for example [A,B,C] with B
    /// swapped for R gives [A,R,C], and sends the ids in that order. Only in the server response
    /// are the deck slot replaced, the reserve refreshed and both tiles glowed.
    /// </summary>
    private void OnSwap(BBDeckItemController deckCharacterController, BBDeckItemController reserveCharacterController, Action callback = null)
    {
        CrittercismUtil.LeaveBreadcrumb ("BBDeckDialogController -- OnSwap");
        _updateTeam = true;
        AudioController.PlaySFX(SFXClipType.FireScrollHit);
        UserCharacter deckCharacter = deckCharacterController.model.character;
        UserCharacter reserveCharacter = reserveCharacterController.model.character;
        
        int swapIndex = deckCharacterList.IndexOf(deckCharacterController.model.character);
        // When the deck character is not in the list, nothing is sent, but _updateTeam stays
        // raised from above.
        if (swapIndex >= 0)
        {
            deckCharacterList[swapIndex] = reserveCharacterController.model.character;
            SessionManager.instance.UpdateTeam(new List<string>(deckCharacterList.Select(c => c.id)), 
                                               (response => { Log.Info("EditTeam: Team updated on reserve swap"); 
                                                              _deck.ReplaceCharacter(deckCharacter, reserveCharacter);
                                                              _reserve.UpdateModel(c => { deckCharacterController.Glow();
                                                                                         reserveCharacterController.Glow();
                                                                                        }); }));
        }
    }
    
    /// <summary>
    /// After the evolution dialog hides, a different character object in its model is treated as an
    /// evolution. In that case the selection is cleared in whichever panel held the old character,
    /// that panel is refreshed, and then the info panel switches to the new character and opens its
    /// info dialog with callback as that dialog's hide action.
    /// </summary>
    private void OnEvolve(UserCharacter character, Action callback = null)
    {
        CrittercismUtil.LeaveBreadcrumb ("BBDeckDialogController -- OnEvolve");
        BBEvolutionDialogController.DataModel evolutionModel = BBEvolutionDialogController.CreateDataModel(model.profile, character);
        evolutionModel.hideAction = () =>
        {
            UserCharacter evolvedCharacter = evolutionModel.character;
            
            if (evolvedCharacter != character)
            {
                Action updateInfosAction = delegate
                {
                    _characterInfoPanel.model.character = evolvedCharacter;
                    _characterInfoPanel.UpdateModel((c) => { DialogController.DataModel dataModel = BBCharacterInfoDialog.CreateDataModel(model.profile, evolvedCharacter, null); dataModel.hideAction = callback; HeavySingleton<BBFrontend>.instance.PushFrontendDialog(dataModel, null); });
                };
                _numEvolve++;
                if (_deck.selectedCharacter == character)
                {
                    _deck.selectedCharacter = null;
                    _deck.UpdateModel(c => { updateInfosAction(); });
                }
                else if (_reserve.selectedCharacter == character)
                {
                    _reserve.selectedCharacter = null;
                    _reserve.UpdateModel(c => { updateInfosAction(); });
                }
                
                else
                {
                    Debug.LogError("That shouldn't happen!");
                    if (callback != null)
                        callback();
                }
            }
            else if (evolutionModel.trained)
            {
                _characterInfoPanel.UpdateModel((c) => { if (callback != null) callback(); });
            }
            else if (callback != null)
                callback();
        };
        
        HeavySingleton<BBFrontend>.instance.PushFrontendDialog(evolutionModel, null);
    }
    
#region ViewSwitchingMethods
    private void SwitchToSwapViewAsync(Action callback = null)
    {
        _updatingInfoPanel = true;
    }
    
    /// <summary>
    /// The deck selection takes precedence over the reserve selection. The deck case grants the
    /// four deck permissions and clears the reserve selection, and the reserve case grants
    /// Permissions.All.
    /// </summary>
    private void SwitchToInfoViewAsync(Action callback = null)
    {
        _updatingInfoPanel = true;
        if (_deck.selectedCharacter != null)
        {
            _characterInfoPanel.model.character = _deck.selectedCharacter;
            _characterInfoPanel.model.permissions = BBCharacterInfoPanelController.DataModel.Permissions.Info | BBCharacterInfoPanelController.DataModel.Permissions.Train | BBCharacterInfoPanelController.DataModel.Permissions.Swap | BBCharacterInfoPanelController.DataModel.Permissions.Evolve;
            _reserve.selectedCharacter = null;
        }
        else if (_reserve.selectedCharacter != null)
        {
            _characterInfoPanel.model.character = _reserve.selectedCharacter;
            _characterInfoPanel.model.permissions = BBCharacterInfoPanelController.DataModel.Permissions.All;
        }
        else
        {
            // With no selection anywhere, the first team member becomes the deck selection, but
            // the info panel keeps whatever character its model already had.
            Debug.LogError("That Shouldn't happen!");
            _deck.selectedCharacter = model.profile.characterTeam.Values.First();
        }
        // The refresh callback makes the refreshed panel current and clears the guard before the
        // caller's callback runs.
        _characterInfoPanel.UpdateModel((p) => {_tabController.currentPanel = p; _updatingInfoPanel = false; if (callback != null) callback();});
    }
#endregion


    /// <summary>
    /// Writes the three counters and the "post_char" listing, then closes the log with a
    /// player-state JSON from the UserProfileManager singleton.
    /// </summary>
    private void BBAnalyticsManageDeckLog()
    {
        AnalyticsController.AddLog(_log, "num_train", _numTrain);
        AnalyticsController.AddLog(_log, "num_evolve", _numEvolve);
        AnalyticsController.AddLog(_log, "num_dismiss", _numDismiss);
        BuildCharacterList("post_char");
        AnalyticsController.StopLog(_log, Singleton<UserProfileManager>.instance.UserProfile.GeneratePlayerStateJSON());
    }
    
    /// <summary>
    /// When edits are pending, the team is sent first, and logging, stopping the button group and
    /// popping the dialog all wait for the server response. Without pending edits they happen at
    /// once.
    /// </summary>
    public void Back ()
    {
        _buttonGroup.StartHandler();
        if(_updateTeam)
            SessionManager.instance.UpdateTeam(new List<string>(deckCharacterList.Select(c => c.id)), 
                                               (response => { Log.Info("EditTeam: Team updated on back");
                                                              BBAnalyticsManageDeckLog();
                                                              _buttonGroup.StopHandler();
                                                              HeavySingleton<BBFrontend>.instance.PopDialog(null);}));
        else
        {
            BBAnalyticsManageDeckLog();
            _buttonGroup.StopHandler();
            HeavySingleton<BBFrontend>.instance.PopDialog(null);
        }
    }
}

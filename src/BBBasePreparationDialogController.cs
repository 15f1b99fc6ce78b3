/*
 * Runs the shared pre-battle dialog: it keeps a local copy of the team order, swaps entries when
 * deck items are dropped on each other, opens the deck editor and character info dialogs, and
 * pushes the boost choice into the deck panel. deckCharacterList and the _updateTeam dirty flag
 * are shared by every action, and OnEdit, FightAsync and Back each upload the ids through
 * SessionManager.UpdateTeam before going on when the flag is set. Every user action is bracketed
 * by StartHandler and StopHandler on the button group. Fighting goes through a stamina
 * confirmation, then a gold confirmation for boosts, and ends in the subclass's StartPuzzle. The
 * stamina flags written along the way are read later by the prep-screen analytics log.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using BridaFen.Common.Singleton;
using GameDataModel;
using EnumTypes = GameDataModel.EnumTypes;
using GameDataModel.Models;
using LitJson;
using LinqTools;
using UnityEngine;

/// <summary>
/// Shared pre-battle screen: team ordering, boost choice, the stamina and gold confirmations, and
/// the prep-screen analytics.
/// </summary>
public abstract class BBBasePreparationDialogController : DialogController
{
    protected const BBCharacterInfoPanelController.DataModel.Permissions _allPermissions = BBCharacterInfoPanelController.DataModel.Permissions.All;

    /// <summary>
    /// Guards user actions: handlers call StartHandler on entry and StopHandler on their exit
    /// paths, including cancel paths and server replies; HidePrimitive detaches it from the HUD
    /// button group.
    /// </summary>
    [SerializeField] protected BBButtonGroupHandler _buttonGroup;
    /// <summary>
    /// Shows the team, hosts drag and drop for reordering, and holds the boost list shown with the
    /// party.
    /// </summary>
    [SerializeField] protected BBDeckPanelController _userDeckPanel;
    /// <summary>
    /// Source of the currently selected boosts and of their total gold cost.
    /// </summary>
    [SerializeField] protected BBEncounterAndBoostPanelController _encounterAndBoostPanel;
    [SerializeField] protected BBCostButton _fightButton;
    
    protected TabViewController           _tabController;

    protected bool                        _hasEnoughGold;
    /// <summary>
    /// Written in FightAsync and read by BBAnalyticsPrepscreenLog as stam_out; it keeps its last
    /// value for the life of this dialog.
    /// </summary>
    protected bool                        _outOfStamina;
    /// <summary>
    /// Written only on the stamina cancel path and sent as insuff_stam; it stays false until that
    /// path runs.
    /// </summary>
    protected bool                        _insufficientStamina;

    /// <summary>
    /// Set by every reorder drop and cleared only when the deck dialog closes; the uploads in
    /// FightAsync and Back leave it set.
    /// </summary>
    protected bool                        _updateTeam;
    /// <summary>
    /// Its order is what UpdateTeam receives, as the list of character ids.
    /// </summary>
    protected List<UserCharacter>         deckCharacterList;

    // DataModel    
    public class DataModel : DialogController.DataModel
    {
        public UserProfile                  profile;
        
        /// <summary>
        /// Every preparation dialog built from this model reports the multiple-encounter dialog
        /// type and a solid splitter.
        /// </summary>
        public override DialogType type { get { return DialogType.BBMultipleEncounterPreparationDialog; } }
        public override DialogSplitterType splitter { get { return DialogSplitterType.Solid; } }
    }

    /// <summary>
    /// Sets only the profile; all other base model fields keep their defaults.
    /// </summary>
    public static DataModel CreateDataModel(UserProfile profile)
    {
        return new DataModel {
            profile        = profile,
        };
    }
    
    /// <summary>
    /// The as cast yields null when the base model is of another type, so members that read
    /// model.profile need a model built from this DataModel.
    /// </summary>
    public new DataModel model { get { return base.model as DataModel; } }

    public BBButtonGroupHandler buttonGroup { get { return _buttonGroup; } }

    protected override IEnumerator InitializePrimitive()
    {
        // The base initialization runs first because model.profile is read right after it.
        yield return StartCoroutine(base.InitializePrimitive());

        // Working copy of the team order; swaps change only this list until UpdateTeam sends it to
        // the server.
        deckCharacterList = new List<UserCharacter>(model.profile.characterTeam.Values);
    }

    protected override IEnumerator HidePrimitive(bool animate)
    {
        // The button group leaves the HUD group before the base hide runs.
        HeavySingleton<BBFrontend>.instance.hud.buttonGroup.RemoveSibling(_buttonGroup);
        
        yield return StartCoroutine(base.HidePrimitive(animate));
    }

    /// <summary>
    /// Reached only after both confirmations are accepted, with the boosts selected at that moment
    /// and the caller's original callback.
    /// </summary>
    protected abstract void StartPuzzle(IList<GameItemModel> boosts, Action callback);

    // Handlers
    protected void OnReorder(BBDeckItemController draggedController, BBDeckItemController collidedController, Action callback = null)
    {
        // Marked dirty before checking the indices, so a drop on a character outside the list
        // still causes a team upload later.
        _updateTeam = true;
        AudioController.PlaySFX(SFXClipType.FireScrollHit);
        int draggedIndex = deckCharacterList.IndexOf(draggedController.model.character);
        int collidedIndex = deckCharacterList.IndexOf(collidedController.model.character);
        // Swaps only when both characters are in the team list; IndexOf returns -1 otherwise.
        if (draggedIndex >= 0 && collidedIndex >= 0)
        {
            // For a list [A, B, C] with A dropped on C, indices 0 and 2 give [C, B, A].
            deckCharacterList[draggedIndex] = collidedController.model.character;
            deckCharacterList[collidedIndex] = draggedController.model.character;
            draggedController.Glow();
            collidedController.Glow();
            // The item views are reordered separately from the list, so both must be swapped to
            // stay in step.
            _userDeckPanel.ReorderCharacters(draggedController, collidedController);
        }
    }

    /// <summary>
    /// Selecting a deck item opens the same info dialog as OnInfo, with the same completion
    /// handling.
    /// </summary>
    protected void OnSelectedDeckItemChange(UserCharacter character, Action callback)
    {
        OnInfo(character, callback);
    }
    
    protected void unselectDeck()
    {
        _userDeckPanel.UnhiglightAll();
    }

    protected void updateCharacters()
    {
        _userDeckPanel.UpdateModel();
    }

    // Interface
    public void EditTeam()
    {
        // Form without a completion callback for UI bindings.
        EditTeamAsync();
    }

    public void EditTeamAsync(Action callback = null)
    {
        OnEdit(_userDeckPanel.selectedCharacter, callback);
    }

    protected virtual void OnEdit(UserCharacter character, Action callback)
    {
        // Held until the deck dialog's completion delegate runs, in either branch below.
        _buttonGroup.StartHandler();

        UserCharacter editableCharacter = null;

        // Drag and drop stays off while the deck dialog is up; hideAction turns it back on.
        _userDeckPanel.SetDragDropRaycastsActive(false);

        DialogController.DataModel data = BBDeckDialogController.CreateDataModel(
                                                   Singleton<UserProfileManager>.instance.UserProfile, editableCharacter);

        // After the deck dialog closes, the local order is rebuilt from the profile and the dirty
        // flag is cleared, discarding any unsent order.
        data.hideAction = delegate {
            deckCharacterList = new List<UserCharacter>(model.profile.characterTeam.Values);
            _updateTeam = false;
            _userDeckPanel.SetDragDropRaycastsActive(true);
            updateCharacters();
        };

        // Pending reorders are saved before the deck editor opens so it sees the current team.
        if (_updateTeam)
        {
            // The deck dialog is pushed only inside the server reply, after the upload has
            // answered.
            Singleton<SessionManager>.instance.UpdateTeam(new List<string>(deckCharacterList.Select(c => c.id)),
                (r) => 
                {
                    HeavySingleton<BBFrontend>.instance.PushFrontendDialog(data, delegate {
                        _buttonGroup.StopHandler();
                        if (callback != null)
                        {
                            callback();
                        }
                    });    
                });    
        }
        else
        {
            HeavySingleton<BBFrontend>.instance.PushFrontendDialog(data, delegate {
                _buttonGroup.StopHandler();
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }

    protected void OnInfo(UserCharacter character, Action callback = null)
    {
        _buttonGroup.StartHandler();
        // With nothing to show, the handler is released at once and the callback still runs, so
        // callers always get their completion.
        if (character == null || character.characterDM == null)
        {
            _buttonGroup.StopHandler();
            if (callback != null)
            {
                callback();
            }
            return;
        }

        // updateCharacters is handed to the info dialog so it can refresh the deck panel while it
        // is open.
        BBCharacterInfoDialog.DataModel data = BBCharacterInfoDialog.CreateDataModel(model.profile, character, updateCharacters);

        data.hideAction = delegate {
            // On hide the deck panel is refreshed only when the info dialog reports an evolution.
            if (data.evolved)
            {
                _userDeckPanel.UpdateModel();  
            }
        };

        HeavySingleton<BBFrontend>.instance.PushFrontendDialog(data, delegate {
            _buttonGroup.StopHandler();
            if (callback != null)
            {
                callback();
            }
        });
    }

    protected void OnBoostSelectionChange(Action callback = null)
    {
        StartCoroutine(OnBoostSelectionChangeCoroutine(callback));
    }

    protected IEnumerator OnBoostSelectionChangeCoroutine(Action callback = null)
    {
        bool userPartyDone = false;

        // The deck panel model takes the current boost selection before its refresh is requested.
        _userDeckPanel.model.boosts = _encounterAndBoostPanel.GetSelectedBoostModelList();
        _userDeckPanel.UpdateModel(delegate (BBDeckPanelController c) {
                userPartyDone = true;
            });

        // Waits frame by frame until the deck panel reports its update is done.
        while (!userPartyDone)
        {
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
    }

    public void Fight()
    {
        FightAsync();
    }

    /// <summary>
    /// Two-step confirm: stamina is confirmed first, and only if it is not out of stamina does
    /// StartFight confirm the gold for boosts.
    /// </summary>
    public void FightAsync(Action callback = null)
    {
        // Crash-report breadcrumb marking entry into the fight flow.
        CrittercismUtil.LeaveBreadcrumb("FightAsync");

        // Each path out of the stamina confirmation calls StopHandler before finishing or handing
        // over to StartFight.
        _buttonGroup.StartHandler();

        // Sampled before the dialog opens, so the value used in the callback reflects stamina from
        // before any purchase.
        _outOfStamina = (model.profile.LocalStaminaCount < StaminaCost);
        Action<JsonData> purchaseCallback = delegate(JsonData json){
            Analytics.AnalyticsController.AddLog("PURCHASE", "completed", true);
            Analytics.AnalyticsController.StopLog("PURCHASE", Singleton<UserProfileManager>.instance.UserProfile.GeneratePlayerStateJSON());
            HeavySingleton<BBFrontend>.instance.hud.UpdateView();

            // When stamina was short at sampling time the accepted purchase only completes: the
            // callback runs and no fight starts from here.
            if (!_outOfStamina)
            {
                if (_updateTeam)
                {
                    // StartFight runs only inside the server reply, once the pending order is
                    // uploaded.
                    Singleton<SessionManager>.instance.UpdateTeam(new List<string>(deckCharacterList.Select(c => c.id)),
                        (r) => 
                        {
                            Log.Info("NormaDungeon: Team updated on fight");
                            _buttonGroup.StopHandler();
                            StartFight(callback);
                        });
                }
                else
                {
                    _buttonGroup.StopHandler();
                    StartFight(callback);
                }
            }
            else
            {
                if (callback != null)
                {
                    callback();
                }
                _buttonGroup.StopHandler();
            }
        };

        // Cancel runs the caller's callback first and then releases the button group and logs the
        // declined purchase.
        Action cancelCallback = delegate (){
            if (callback != null)
            {
                callback();
            }

            _buttonGroup.StopHandler();
            // Records whether the maximum energy itself is below the cost, for the prep-screen
            // analytics.
            _insufficientStamina = (Singleton<UserProfileManager>.instance.UserProfile.stats.maxEnergy < StaminaCost);

            Analytics.AnalyticsController.AddLog("PURCHASE", "completed", false);
            Analytics.AnalyticsController.StopLog("PURCHASE", Singleton<UserProfileManager>.instance.UserProfile.GeneratePlayerStateJSON());
        };

        // The stamina confirmation shows StaminaCost with the continue and cancel label keys; its
        // purchase callback leads to the gold confirmation.
        HeavySingleton<BBFrontend>.instance.ShowPurchaseConfirmDialog(new BBPurchaseModel(
            StaminaCost,
            purchaseCallback,
            cancelCallback,
            EnumTypes.CurrencyType.STAMINA,
            BBPurchaseModel.PurchaseType.STAMINA),
            Singleton<LocalizationManager>.instance.Get("ui_confirm_fight"),
            null,
            false,
            "ui_continue",
            "ui_button_cancel");
    }

    protected virtual void StartFight(Action callback)
    {
        CrittercismUtil.LeaveBreadcrumb("StartFight");

        // Used both for the gold check and as the amount shown in the boost confirmation.
        int boostTotalCost = _encounterAndBoostPanel.GetBoostTotalCost();
        
        // _hasEnoughGold is set here but the confirmation is shown either way; the purchase dialog
        // handles the shortfall.
        _hasEnoughGold = (model.profile.gold >= boostTotalCost);
        Action<JsonData> purchaseCallback = delegate(JsonData json){
            Analytics.AnalyticsController.AddLog("PURCHASE", "completed", true);
            Analytics.AnalyticsController.StopLog("PURCHASE", Singleton<UserProfileManager>.instance.UserProfile.GeneratePlayerStateJSON());
            _buttonGroup.StopHandler();
            // Boosts are read when the purchase is accepted, so StartPuzzle gets the selection as
            // it stands then.
            StartPuzzle(_encounterAndBoostPanel.GetSelectedBoost(), callback);
        };
        // Cancel logs the declined purchase before running the callback and releasing the button
        // group.
        Action cancelCallback = delegate (){
            Analytics.AnalyticsController.AddLog("PURCHASE", "completed", false);
            Analytics.AnalyticsController.StopLog("PURCHASE", Singleton<UserProfileManager>.instance.UserProfile.GeneratePlayerStateJSON());
            if (callback != null)
            {
                callback();
            }
            _buttonGroup.StopHandler();
        };
        
        // Gold is the second confirmation, charged as a boost purchase.
        HeavySingleton<BBFrontend>.instance.ShowPurchaseConfirmDialog(new BBPurchaseModel(
            boostTotalCost,
            purchaseCallback,
            cancelCallback,
            EnumTypes.CurrencyType.GOLD,
            BBPurchaseModel.PurchaseType.BOOST),
            Singleton<LocalizationManager>.instance.Get("ui_confirm_boost"),
            null,
            false,
            "ui_continue",
            "ui_button_cancel");
        
    }

    /// <summary>
    /// Leaving is bracketed by the button group like the other actions.
    /// </summary>
    public void Back()
    {
        _buttonGroup.StartHandler();

        // Unsaved reorders are uploaded before leaving; the dialog is only popped once the server
        // has answered.
        if (_updateTeam)
        {
            Singleton<SessionManager>.instance.UpdateTeam(new List<string>(deckCharacterList.Select(c => c.id)),
            (r) => 
            {
                Log.Info("BattleArena: Team updated on back");
                // Leaving through Back always logs to_battle 0 and de_id -1.
                BBAnalyticsPrepscreenLog(false);
                buttonGroup.StopHandler();
                // The dialog is popped only after the log is written and the group released.
                HeavySingleton<BBFrontend>.instance.PopDialog();
            });
        }
        else
        {
            BBAnalyticsPrepscreenLog(false);
            buttonGroup.StopHandler();
            HeavySingleton<BBFrontend>.instance.PopDialog();    
        }
    }

    protected void BBAnalyticsPrepscreenLog(bool toBattle)
    {
        StringJSONHelper strJSON = new StringJSONHelper();

        // epid comes from this dialog's profile, while battle_id is read from the profile
        // manager's current profile.
        strJSON["epid"] = model.profile.mapLevelState.eventPointId;
        strJSON["battle_id"] = Singleton<UserProfileManager>.instance.UserProfile.battleId;
        strJSON["to_battle"] = toBattle? 1: 0;
        // The dungeon event id is sent only when going to battle; otherwise the fixed string -1 is
        // logged.
        strJSON["de_id"] = toBattle? model.profile.mapLevelState.DungeonEventId: "-1";
        // Both stamina flags carry whatever the last FightAsync left, false if it never ran in
        // this dialog.
        strJSON["insuff_stam"] = _insufficientStamina;
        strJSON["stam_out"] = _outOfStamina;
        // Boost keys start at boost1; each value is "id:owned", for example "1011:True".
        int count = 1;
        foreach (var i in _userDeckPanel.model.boosts)
        {
            // Owned is true when itemsQuantity has the boost id as a key, whatever quantity is
            // stored.
            strJSON["boost"+count++] = i.Id + ":" + model.profile.itemsQuantity.ContainsKey(i.Id);
        }

        Singleton<UserProfileManager>.instance.UserProfile.BBAnalyticsLog( "PREPSCREEN", strJSON );

        if (toBattle)
        {
            // Going to battle starts the load-time timer after the log is sent.
            Singleton<UserProfileManager>.instance.UserProfile.loadtimeTimer.Start();
        }
    }

    /// <summary>
    /// Stamina charged to start this fight; it is compared with LocalStaminaCount.
    /// </summary>
    protected abstract int StaminaCost { get; }
}

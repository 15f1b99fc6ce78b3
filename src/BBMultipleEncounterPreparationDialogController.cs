/*
 * Builds and runs a preparation dialog in which the player picks one of several dungeon
 * encounters, chooses boosts and a party, and starts the fight. One of two CreateDataModel
 * overloads turns either dungeon events or daily dungeons into an ordered list of encounter
 * models, optionally marking one as preselected. InitializePrimitive sets up the
 * encounter-and-boost panel first, because the deck panel needs its selected boosts, then the deck
 * and encounter panels side by side, waiting on their completion flags. Selecting an encounter
 * updates the shared model.selectedEncounter and the Fight button's enabled state and cost, and
 * StartPuzzle reads that selection to start the matching dungeon type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LinqTools;
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;
using static ServerUtilities;

public class BBMultipleEncounterPreparationDialogController : BBBasePreparationDialogController
{
    /// <summary>
    /// Extends the base dialog model with the encounter list, the title shown above it and the
    /// current selection, which OnEncounterSelected overwrites and StaminaCost and StartPuzzle
    /// read.
    /// </summary>
    new public class DataModel : BBBasePreparationDialogController.DataModel
    {
        public IList<BBEncounterInfoController.DataModel> encounters;
        public string encountersTitle;
        public BBEncounterInfoController.DataModel selectedEncounter;

        public override DialogType type { get { return DialogType.BBMultipleEncounterPreparationDialog; } }
    }

    [SerializeField]
    tk2dTextMesh _encountersTitle;
    [SerializeField]
    BBEncounterPanelController _encounterPanel;

    /// <summary>
    /// Dungeon-event overload: entries with EventOrder 0 are dropped and the rest are sorted by
    /// EventOrder, highest first, so orders 3, 0 and 1 give the list 3 then 1. selectedDungeonEvent
    /// is matched by reference.
    /// </summary>
    public static DataModel CreateDataModel(
        UserProfile profile,
        IList<GameDataModel.Models.GameDungeonEventModel> normalDungeons,
        string encountersTitle,
        GameDataModel.Models.GameDungeonEventModel selectedDungeonEvent = null)
    {
        List<BBEncounterInfoController.DataModel> encounters = new List<BBEncounterInfoController.DataModel>(normalDungeons.Count);
        BBEncounterInfoController.DataModel selectedEncounter = null;
        var allNormalDungeons = from r in normalDungeons.Where(r => r.EventOrder != 0) orderby r.EventOrder descending select r;

        foreach (GameDataModel.Models.GameDungeonEventModel dngEvent in allNormalDungeons)
        {
            int timesCompleted = 0;
            // timesCompleted is -1 when there is no profile or the profile has no progression
            // entry for this event, and OnEncounterSelected keeps the Fight button disabled for
            // such entries.
            if (profile == null || !profile.dungeonEventProgression.TryGetValue(dngEvent.Id, out timesCompleted))
            {
                timesCompleted = -1;
            }
            // The uber-fight flag compares against the profile held by UserProfileManager, not the
            // profile argument.
            bool isUberFight = (dngEvent.Id == Singleton<UserProfileManager>.instance.UserProfile.completedDungeonEventID);
            BBEncounterInfoController.DataModel encounter = BBEncounterInfoController.CreateDataModel(dngEvent, timesCompleted, isUberFight);
            encounters.Add(encounter);

            // Preselection happens only if that manager profile's unlockedDungeonEventID is empty;
            // otherwise selectedEncounter stays null.
            if (dngEvent == selectedDungeonEvent && Singleton<UserProfileManager>.instance.UserProfile.unlockedDungeonEventID == string.Empty)
            {
                selectedEncounter = encounter;
            }

        }

        return new DataModel
        {
            profile = profile,
            encounters = encounters,
            encountersTitle = encountersTitle,
            selectedEncounter = selectedEncounter
        };
    }

    /// <summary>
    /// Daily-dungeon overload: zero-cost entries are dropped, and non-wild dungeons come first with
    /// wild ones after, each group sorted by StaminaCost, highest first. Non-wild costs 5 and 10
    /// with a wild cost of 8 give the order 10, 5, 8.
    /// </summary>
    public static DataModel CreateDataModel(
        UserProfile profile,
        IList<GameDataModel.Models.GameDailyDungeonModel> dailyDungeons,
        string encountersTitle,
        GameDataModel.Models.GameDailyDungeonModel selectedDailyDungeon = null)
    {
        List<BBEncounterInfoController.DataModel> encounters = new List<BBEncounterInfoController.DataModel>(dailyDungeons.Count);
        BBEncounterInfoController.DataModel selectedEncounter = null;
        var allNormalDailyDungeons = from r in dailyDungeons.Where(r => r.StaminaCost != 0 && r.IsWild == false) orderby r.StaminaCost descending select r;
        var allWildDailyDungeons = from r in dailyDungeons.Where(r => r.StaminaCost != 0 && r.IsWild == true) orderby r.StaminaCost descending select r;
        var allValidDailyDungeons = allNormalDailyDungeons.Concat(allWildDailyDungeons);
        foreach (GameDataModel.Models.GameDailyDungeonModel dngEvent in allValidDailyDungeons)
        {
            // No completion count is passed here, and the wild flag goes in the argument position
            // the other overload uses for the uber-fight flag.
            BBEncounterInfoController.DataModel encounter = BBEncounterInfoController.CreateDataModel(dngEvent, null, dngEvent.IsWild);
            encounters.Add(encounter);

            if (dngEvent == selectedDailyDungeon)
            {
                selectedEncounter = encounter;
            }
        }

        return new DataModel
        {
            profile = profile,
            encounters = encounters,
            encountersTitle = encountersTitle,
            selectedEncounter = selectedEncounter
        };
    }

    /// <summary>
    /// Typed view of the base model; the as-cast yields null if the base model is of another type.
    /// </summary>
    new public DataModel model { get { return base.model as DataModel; } }

    protected override IEnumerator InitializePrimitive()
    {
        CrittercismUtil.LeaveBreadcrumb("BBMultipleEncounterPreparationDialogController -- InitializePrimitive");

        yield return StartCoroutine(base.InitializePrimitive());

        //Clear Cache of buy buttons cache
        _hasEnoughGold = false;
        _outOfStamina = false;
        _insufficientStamina = false;

        // A fresh tab controller is made on each initialization, and OnEncounterSelected switches
        // panels through it.
        this._tabController = new TabViewController();

        if (this._fightButton != null)
        {
            // Zero out the button's cost when setting up as we don't know the selected dialog yet.
            this._fightButton.cost = 0;

            this._fightButton.currency = CurrencyType.STAMINA;
        }

        // The encounter-and-boost panel must finish before the deck panel is built, since the deck
        // model takes its selected boosts; the wait below polls once per frame.
        bool encounterAndBoostDone = false;
        _encounterAndBoostPanel.Initialize(
            BBEncounterAndBoostPanelController.CreateDataModel(
                BBEncounterInfoController.CreateDataModel(),
                BBNewBoostsSelectorController.CreateDataModel(
                    model.profile, onBoostClickedAction: () => { OnBoostSelectionChange(); })
            ),
            c => { AddView(c); encounterAndBoostDone = true; }
        );
        while (!encounterAndBoostDone) { yield return null; }

        bool userPartyDone = false;
        this._userDeckPanel.Initialize(
            BBDeckPanelController.CreateDataModel(
                model.profile,
                selectedCharacterChangeAction: (UserCharacter c, Action cb) => { OnSelectedDeckItemChange(c, cb); },
                deckReorderAction: (BBDeckItemController d, BBDeckItemController c) => { OnReorder(d, c); },
                boosts: this._encounterAndBoostPanel.GetSelectedBoostModelList()
            ),
            callback: () =>
            {
                this._userDeckPanel.Show(null);
                userPartyDone = true;
            }
        );

        // The encounter panel starts while the deck panel may still be loading, and both
        // completion flags are awaited together below.
        bool encountersDone = false;
        this._encounterPanel.Initialize(
            BBEncounterPanelController.CreateDataModel(
                model.encounters,
                (BBEncounterInfoController.DataModel e, Action cb) => { OnEncounterSelected(e, cb); }
            ),
            c => { AddView(c); encountersDone = true; }
        );

        if (this._encountersTitle != null)
        {
            this._encountersTitle.text = this.model.encountersTitle;
        }

        while (!userPartyDone || !encountersDone) { yield return null; }

        if (this._fightButton != null)
        {
            // Enabled only with a preselected encounter and either enough stamina in the profile
            // or the bank not disabled in BBPurchaseController; without a profile only the bank
            // condition counts.
            bool enableFightButton = model.selectedEncounter != null
                && ((model.profile != null && model.profile.staminaCount >= model.selectedEncounter.cost) || !BBPurchaseController.isBankDisabled);
            this.SetButtonEnabled(this._fightButton, enableFightButton);
        }
    }

    protected override IEnumerator ShowPrimitive(bool animate)
    {
        yield return StartCoroutine(base.ShowPrimitive(animate));

        // The dialog's button group joins the HUD's button group after the base show finishes, and
        // HidePrimitive detaches it before the base hide, keeping the two steps paired.
        HeavySingleton<BBFrontend>.instance.hud.buttonGroup.AddSibling(this._buttonGroup);

        // The first encounter is selected every time the dialog is shown.
        this._encounterPanel.SelectFirstEncounter();
    }

    protected override IEnumerator HidePrimitive(bool animate)
    {
        HeavySingleton<BBFrontend>.instance.hud.buttonGroup.RemoveSibling(this._buttonGroup);

        yield return StartCoroutine(base.HidePrimitive(animate));
    }

    /// <summary>
    /// Handles a pick from the encounter panel. A non-null encounter becomes the model's selection,
    /// the Fight button is set by the completion and stamina rule, and the encounter-and-boost
    /// panel is updated and made current before callback runs. With null the selection is kept and
    /// callback runs directly or after the panel is set as current again.
    /// </summary>
    private void OnEncounterSelected(BBEncounterInfoController.DataModel encounter, Action callback = null)
    {
        if (encounter != null)
        {
            model.selectedEncounter = encounter;

            // With timesCompleted -1 this is false whatever the stamina; with timesCompleted 2,
            // cost 6 and 4 stamina it is true only when the bank is not disabled.
            bool enableFightButton = encounter != null
                                    && encounter.timesCompleted >= 0
                                    && ((model.profile.staminaCount >= encounter.cost || !BBPurchaseController.isBankDisabled));
            this.SetButtonEnabled(this._fightButton, enableFightButton);

            this._encounterAndBoostPanel.model.encounterInfoModel = encounter;
            this._encounterAndBoostPanel.UpdateModel(
                (BBEncounterAndBoostPanelController c) =>
                {
                    this._tabController.SetCurrentPanel(this._encounterAndBoostPanel, () =>
                    {
                        // Ensure the Fight button is not left in a disabled state.
                        if (this._fightButton != null)
                        {
                            // Recomputed with the same rule once the panel switch completes, so
                            // this enabled state is applied after the one set above.
                            enableFightButton = encounter != null
                                                    && encounter.timesCompleted >= 0
                                                    && ((model.profile.staminaCount >= encounter.cost || !BBPurchaseController.isBankDisabled));
                            this.SetButtonEnabled(this._fightButton, enableFightButton);
                        }

                        if (callback != null)
                        {
                            callback();
                        }
                    });
                }
            );
        }
        else if (this._tabController.currentPanel == this._encounterAndBoostPanel)
        {
            this._tabController.SetCurrentPanel(this._encounterAndBoostPanel, () => callback());
        }
        else if (callback != null)
        {
            callback();
        }

        if (this._fightButton != null)
        {
            // Runs after every branch: the button's cost mirrors the current selection, or 0 when
            // nothing has been selected.
            this._fightButton.cost = model.selectedEncounter == null ? 0 : model.selectedEncounter.cost;
        }
    }

    protected override int StaminaCost
    {
        get
        {
            // No bounds/null check on selectedEncounter
            return model.selectedEncounter.cost;
        }
    }

    /// <summary>
    /// Starts the selected encounter on the server. Null boosts are dropped and the rest are sent
    /// by id, and the branch is chosen by the runtime type of the encounter's data.
    /// </summary>
    protected override void StartPuzzle(IList<GameItemModel> boosts, Action callback)
    {
        object encounterData = model.selectedEncounter.data;
        List<string> selectedBoostsList = boosts.Where(boost => boost != null).Select(boost => boost.Id).ToList();

        if (encounterData is GameDataModel.Models.GameDungeonEventModel)
        {
            GameDataModel.Models.GameDungeonEventModel dungeonEvent = encounterData as GameDataModel.Models.GameDungeonEventModel;
            Singleton<SessionManager>.instance.DungeonEventPointStart(
                dungeonEvent.Id,
                selectedBoostsList,
                (PuzzleStartResponse resp) =>
                {
                    // On error HandlePurchaseError may rerun the whole start with the same boosts
                    // and callback through onComplete, or hand control back through onContinue;
                    // the profile is not changed on this path.
                    if (resp.error != null)
                    {
                        Log.Warning("BBMultipleEncounterPreparationDialogController: dungeonEvent StartPuzzle Error");
                        BBPurchaseController.HandlePurchaseError(
                            resp.error,
                            onComplete: () => StartPuzzle(boosts, callback),
                            onContinue: callback
                        );
                        return;
                    }

                    // On success the profile records which dungeon is being played, and its
                    // rewards list is replaced by the response's rewards before the HUD refresh.
                    model.profile.mapLevelState.DungeonEventId = dungeonEvent.Id;
                    model.profile.mapLevelState.type = MapLevelState.Type.DungeonEvent;
                    model.profile.encounterRewards.Clear();
                    model.profile.encounterRewards.AddRange(resp.rewards);

                    HeavySingleton<BBFrontend>.instance.hud.UpdateView();
                    if (callback != null)
                    {
                        callback();
                    }

                    BBAnalyticsPrepscreenLog(true);
                    // The puzzle battle scene is pushed only once this dialog has been popped.
                    HeavySingleton<BBFrontend>.instance.PopDialog((DialogController c) =>
                    {
                        SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.BBPuzzleBattle);
                    });
                }
            );
        }
        // for Daily Dungeons
        else if (encounterData is GameDataModel.Models.GameDailyDungeonModel)
        {
            GameDataModel.Models.GameDailyDungeonModel dailyDungeon = encounterData as GameDataModel.Models.GameDailyDungeonModel;
            Singleton<SessionManager>.instance.DailyDungeonStart(
                dailyDungeon.Id,
                selectedBoostsList,
                (PuzzleStartResponse resp) =>
                {
                    if (resp.error != null)
                    {
                        Log.Warning("BBMultipleEncounterPreparationDialogController: dailyDungeon StartPuzzle Error : {0}", resp.error.id);
                        BBPurchaseController.HandlePurchaseError(
                            resp.error,
                            onComplete: () => StartPuzzle(boosts, callback),
                            onContinue: callback
                        );
                        return;
                    }

                    // Daily dungeons reuse DungeonEventId for their id, and the type field tells
                    // the two kinds apart.
                    model.profile.mapLevelState.type = MapLevelState.Type.DailyDungeon;
                    model.profile.mapLevelState.DungeonEventId = dailyDungeon.Id;

                    model.profile.encounterRewards.Clear();
                    model.profile.encounterRewards.AddRange(resp.rewards);

                    HeavySingleton<BBFrontend>.instance.hud.UpdateView();
                    if (callback != null)
                    {
                        callback();
                    }

                    BBAnalyticsPrepscreenLog(true);
                    HeavySingleton<BBFrontend>.instance.PopDialog((DialogController c) =>
                    {
                        SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.BBPuzzleBattle);
                    });
                }
            );
        }
        else
        {
            // An unknown data type still invokes callback so the caller is not left waiting.
            UnityEngine.Debug.LogError("That shouldn't happen!");
            if (callback != null)
            {
                callback();
            }
        }
    }
}

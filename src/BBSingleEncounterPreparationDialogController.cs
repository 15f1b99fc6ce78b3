/*
 * Drives the preparation dialog for a single battle arena encounter. It builds its model from the
 * profile's latest lost arena log and shows the encounter info and boost selector, the player's
 * deck and the enemy party. Panels initialize in sequence where one depends on another. The fight
 * path sends only the chosen boost ids to the server before switching to the puzzle battle scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;
using LinqTools;

public class BBSingleEncounterPreparationDialogController : BBBasePreparationDialogController
{
    [SerializeField]
    private tk2dTextMesh _encountersTitle;

    [SerializeField]
    private BBPartyController _enemyParty;

    public new BBSingleEncounterPreparationDialogController.DataModel model
    {
        get
        {
            return base.model as BBSingleEncounterPreparationDialogController.DataModel;
        }
    }

    protected override int StaminaCost
    {
        get
        {
            return this.model.staminaCost;
        }
    }

    public static BBSingleEncounterPreparationDialogController.DataModel CreateDataModel(UserProfile profile, GameBattleArenaModel battleArena, int staminaCost)
    {
        // The event point comes from the arena id, and the enemy party is looked up by the
        // opponent id of the latest lost arena log.
        GameEventPointModel model = GameDataModelController.EventPoint.GetModel(battleArena.intId);
        BattleArenaLogModel latestBattleArenaLogLost = profile.GetLatestBattleArenaLogLost();
        ICollection<UserCharacter> userCharacters = GameDataModelController.EnemyParty[latestBattleArenaLogLost.opponentId].UserCharacters;
        List<GameRewardBundleModel> allModelsByBundleId = GameDataModelController.RewardBundle.GetAllModelsByBundleId(GameDataModelController.Constant.BattleArenaOwnershipRewardBundle);
        // Only the first GOLD entry of the ownership reward bundle feeds the displayed reward.
        GameRewardBundleModel gameRewardBundleModel = allModelsByBundleId.Find((GameRewardBundleModel reward) => 
        {
            return reward.RewardType == BundleRewardType.GOLD;
        });
        // The gold amount is scaled by 60 divided by the generation rate and floored; e.g. an
        // amount of 5 with a rate of 30 gives 5 * 2 = 10.
        int amount = Mathf.FloorToInt((float)(gameRewardBundleModel.Amount * (60 / GameDataModelController.Constant.BattleArenaOwnershipGenerationRate)));
        return new BBSingleEncounterPreparationDialogController.DataModel
        {
            profile = profile,
            eventPoint = model,
            enemyParty = userCharacters,
            rewardBundle = BBRewardBundleController.CreateDataModel(amount),
            staminaCost = staminaCost,
            battleArenaLog = latestBattleArenaLogLost
        };
    }

    protected override IEnumerator InitializePrimitive()
    {
        yield return base.StartCoroutine(base.InitializePrimitive());
        // Base dialog flags are reset and a fresh tab controller is created before any panel is
        // built.
        this._hasEnoughGold = false;
        this._outOfStamina = false;
        this._tabController = new TabViewController();
        this._insufficientStamina = false;
        if (this._fightButton != null)
        {
            this._fightButton.cost = this.model.staminaCost;
            this._fightButton.currency = CurrencyType.STAMINA;
        }
        bool encounterAndBoostDone = false;
        // This panel must finish first, because the user deck panel below is seeded with its
        // selected boost list; boost selection changes go to OnBoostSelectionChange.
        this._encounterAndBoostPanel.Initialize(BBEncounterAndBoostPanelController.CreateDataModel(BBEncounterInfoController.CreateDataModel(this.model.battleArenaLog, this.model.rewardBundle), BBNewBoostsSelectorController.CreateDataModel(this.model.profile, 0, delegate()
        {
            this.OnBoostSelectionChange(null);
        })), delegate(AbstractViewController<BBEncounterAndBoostPanelController.DataModel> c)
        {
            encounterAndBoostDone = true;
        });
        while (!encounterAndBoostDone)
        {
            yield return null;
        }
        bool userPartyDone = false;
        // User deck and enemy party then initialize concurrently; the user deck panel is shown as
        // soon as it is ready, and the wait ends when both flags are set.
        this._userDeckPanel.Initialize(BBDeckPanelController.CreateDataModel(this.model.profile, delegate(UserCharacter c, Action cb)
        {
            this.OnSelectedDeckItemChange(c, cb);
        }, null, delegate(BBDeckItemController d, BBDeckItemController c)
        {
            this.OnReorder(d, c, null);
        }, null, this._encounterAndBoostPanel.GetSelectedBoostModelList()), delegate
        {
            this._userDeckPanel.Show(null, true);
            userPartyDone = true;
        });
        bool enemyPartyDone = false;
        // The enemy party gets no profile or boosts, and selecting one of its characters uses the
        // same handler as the user's deck.
        this._enemyParty.Initialize(BBPartyController.CreateDataModel(null, this.model.enemyParty, null, delegate(UserCharacter c, Action cb)
        {
            this.OnSelectedDeckItemChange(c, cb);
        }, null, null), delegate(AbstractViewController<BBPartyController.DataModel> c)
        {
            this.AddView(c);
            enemyPartyDone = true;
        });
        while (!userPartyDone || !enemyPartyDone)
        {
            yield return null;
        }
        yield break;
    }

    protected override IEnumerator ShowPrimitive(bool animate)
    {
        yield return base.StartCoroutine(base.ShowPrimitive(animate));
        // The dialog's button group joins the HUD's group as a sibling, and the encounter panel
        // becomes the active tab.
        HeavySingleton<BBFrontend>.instance.hud.buttonGroup.AddSibling(this._buttonGroup);
        this._tabController.currentPanel = this._encounterAndBoostPanel;
        yield break;
    }

    protected override void StartPuzzle(IList<GameItemModel> boosts, Action callback)
    {
        // Empty slots arrive as null entries and are dropped, so only the ids of chosen boosts are
        // sent.
        List<string> boostIds = Enumerable.ToList<string>(Enumerable.Select<GameItemModel, string>(Enumerable.Where<GameItemModel>(boosts, (GameItemModel boost) => 
        {
            return boost != null;
        }), (GameItemModel boost) => 
        {
            return boost.Id;
        }));
        Singleton<SessionManager>.instance.BattleArenaStart(this.model.eventPoint.Id, boostIds, delegate(RestResponse r)
        {
            // On success the profile switches to a battle arena map state for this event point and
            // earlier encounter rewards are cleared before the callback runs; the dialog is popped
            // and the puzzle battle scene pushed only after that.
            if (r.Error == null)
            {
                this.model.profile.mapLevelState.type = MapLevelState.Type.BattleArena;
                this.model.profile.mapLevelState.DungeonEventId = this.model.eventPoint.Id;
                this.model.profile.encounterRewards.Clear();
                if (callback != null)
                {
                    callback();
                }
                this.BBAnalyticsPrepscreenLog(true);
                HeavySingleton<BBFrontend>.instance.PopDialog(delegate(DialogController c)
                {
                    SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.BBPuzzleBattle);
                });
            }
            else
            {
                Debug.LogError("TODO: Handle server error!");
                // On an error response the profile is left as it was, but the callback still runs
                // so the caller is not left waiting.
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    public new class DataModel : BBBasePreparationDialogController.DataModel
    {
        public GameEventPointModel eventPoint;
        public ICollection<UserCharacter> enemyParty;
        public BBRewardBundleController.DataModel rewardBundle;
        /// <summary>
        /// Also what StaminaCost reports to the base dialog.
        /// </summary>
        public int staminaCost;
        public BattleArenaLogModel battleArenaLog;

        public override DialogType type
        {
            get
            {
                return DialogType.BBSingleEncounterPreparationDialog;
            }
        }
    }
}

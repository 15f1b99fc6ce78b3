/*
 * Displays a list of rewards, such as those from a battle or event, inside a reward bundle view.
 * Both factories store the rewards, the battle type and a dungeon id. Initialization builds the
 * bundle and waits for its callback before finishing.
 */
using System.Collections;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using GameDataModel.EnumTypes;
using LinqTools;
using UnityEngine;

public class BBItemsDialogController : DialogController
{
    [SerializeField]
    private tk2dTextMesh _headerTitle;
    [SerializeField]
    private GameObject _rewardLabel;
    [SerializeField]
    private BBRewardBundleController _rewardBundle;

    public static BBItemsDialogController.DataModel CreateDataModel(IList<UnitData> userParty, IList<BaseReward> rewards, BattleType eventType,string dungeonId="")
    {
        return new BBItemsDialogController.DataModel() {userParty = userParty, rewards = rewards, eventType = eventType,dungeonIdString=dungeonId };
    }

    /// <summary>
    /// This overload leaves userParty null, so code reading the party must handle that.
    /// </summary>
    public static BBItemsDialogController.DataModel CreateDataModel(IList<BaseReward> rewards, BattleType eventType, string dungeonId = "")
    {
        return new BBItemsDialogController.DataModel() {  rewards = rewards, eventType = eventType,dungeonIdString=dungeonId};
    }

    public new BBItemsDialogController.DataModel model
    {
        get { return base.model as BBItemsDialogController.DataModel; }
    }

    protected override IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());

        bool rewardsDone = false;
        // Initialize the reward bundle after everything else
        if (this._rewardBundle != null)
        {
            // A null rewards list is passed on as null; otherwise LEVEL_UP rewards are removed and
            // the rest are combined before display.
            this._rewardBundle.Initialize(BBRewardBundleController.CreateDataModel(this.model.rewards == null ? null : BBRewardBundleController.CombineRewards((from r in this.model.rewards where r.source != BundleRewardSource.LEVEL_UP select r).ToList())), delegate
            {
                this.AddView(this._rewardBundle);
                rewardsDone = true;
            });
        }
        else
        {
            rewardsDone = true;
        }

        // The coroutine waits for the bundle callback, or finishes at once when there is no bundle
        // component.
        while (!rewardsDone)
        {
            yield return null;
        }
    }

    void Close()
    {
        BBFrontend.instance.PopDialog();
    }

    public class DataModel : DialogController.DataModel
    {
        public IList<UnitData> userParty;
        public IList<BaseReward> rewards;
        public BattleType eventType;
        /// <summary>
        /// Neither factory sets this field, so it stays null unless assigned elsewhere.
        /// </summary>
        public GameDataModel.Models.GameDungeonEventModel eventPoint;
        public string dungeonIdString;

        public override DialogType type
        {
            get { return DialogType.BBItemsDialog; }
        }

        public override DialogSplitterType splitter
        {
            get { return DialogSplitterType.SemiTransparent; }
        }
    }
}

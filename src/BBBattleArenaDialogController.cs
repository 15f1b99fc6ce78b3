/*
 * Shows the result of a battle arena: a history list of recent attacks, either the owner buttons
 * or the revenge buttons, and the rewards gained or lost. InitializePrimitive first builds the
 * history from the user profile's arena logs, which also sets the static defense count. It then
 * waits for the reward bundle view to initialize, logs an analytics event when gold was lost on a
 * not-owned arena, and prepares the reward animator with every reward in the model. ShowPrimitive
 * plays that animator and moves the HUD gold and gem panels as each matching reward is reached.
 * GoToPrepScene and Close both pop this dialog; GoToPrepScene then pushes the encounter
 * preparation dialog for the same arena.
 */
using System.Collections;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.EnumTypes;
using UnityEngine;

public class BBBattleArenaDialogController : DialogController
{
    [SerializeField] BBRewardBundleAnimator _rewardBundleAnimator;
    [SerializeField] BBRewardBundleController _rewards;
    [SerializeField] GameObject _historyElement;
    [SerializeField] GameObject _ownedButtons;
    [SerializeField] GameObject _revengeButtons;
    [SerializeField] GameObject _noRewardsLabel;

    [SerializeField] Transform _historyContainer;

    /// <summary>
    /// Count of defended logs across all arena logs, including ones not listed in the history. It
    /// is static, so every instance shares it; setBattleArenaContent resets it before
    /// AnalyticsLogBattleArenaLost reads it.
    /// </summary>
    static int numDefense = 0;

    /// <summary>
    /// Packs the arena id, its state and the rewards keyed by reward type into this dialog's
    /// DataModel.
    /// </summary>
    public static DataModel CreateDataModel(string battleArenaID, BattleArenaStates battleArenaState, Dictionary<BundleRewardType, BaseReward> rewardsDict, int goldLost = 0)
    {
        return new DataModel
        {
            battleArenaID         = battleArenaID,
            battleArenaState      = battleArenaState,
            rewardsDict           = rewardsDict
        };
    }

    /// <summary>
    /// Typed view over the base model; 'as' yields null when the base model is of another type.
    /// </summary>
    new public DataModel model
    {
        get
        {
            return base.model as DataModel;
        }
    }

    protected override IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());

        // Runs first so that numDefense is counted before the analytics call below reads it.
        setBattleArenaContent();

        //get rewards
        bool rewardsDone = false;
        // With rewards, the bundle view initializes asynchronously, and its callback registers the
        // view and releases the wait loop below. With none, the empty label is shown and the wait
        // ends at once.
        if (model.rewardsDict.Count > 0)
        {
            _noRewardsLabel.SetActive(false);
            _rewards.Initialize( BBRewardBundleController.CreateDataModel(0),
                                 delegate{
                                    AddView(_rewards);
                                    rewardsDone = true;
                                 });
        }
        else
        {
            _noRewardsLabel.SetActive(true);
            rewardsDone = true;
        }
        // Polls once per frame until the reward view's callback fires, so the animator setup never
        // runs before the view has been added.
        while(!rewardsDone){
            yield return null;
        }

        // A not-owned arena whose rewards contain a gold entry is logged as a gold loss.
        if (model.battleArenaState == BattleArenaStates.NOT_OWNED && model.rewardsDict.ContainsKey(BundleRewardType.GOLD))
        {
            AnalyticsLogBattleArenaLost();
        }

        // Copies all reward values, in the dictionary's enumeration order, as the list the
        // animator steps through.
        List<BaseReward> rewardToShow = new List<BaseReward>(model.rewardsDict.Values);
        yield return StartCoroutine(_rewardBundleAnimator.Setup(rewardToShow));
    }

    protected override IEnumerator ShowPrimitive(bool animate)
    {
        yield return StartCoroutine(base.ShowPrimitive(animate));
        // Nothing is played when there are no rewards, which matches the label shown during
        // initialization.
        if (model.rewardsDict.Count > 0)
        {
            yield return StartCoroutine( _rewardBundleAnimator.Play(delegate(BaseReward r)
            {
                // Called for each reward as the animator reaches it; only gold and gems move a HUD
                // panel, and the other types change nothing here.
                switch(r.type)
                {
                    case BundleRewardType.ITEM:
                        break;
                    case BundleRewardType.CHARACTER:
                        break;
                    case BundleRewardType.GOLD:
                        // Passes the panel's current value plus the reward amount, then the
                        // current value, then 500. For example, 1200 gold with a 300 reward passes
                        // 1500 and 1200.
                        BBFrontend.instance.hud.goldPanel.AnimateValuePanel(BBFrontend.instance.hud.goldPanel.value + r.amount, BBFrontend.instance.hud.goldPanel.value, 500);
                        break;
                    case BundleRewardType.GEMS:
                        BBFrontend.instance.hud.gemsPanel.AnimateValuePanel(BBFrontend.instance.hud.gemsPanel.value + r.amount, BBFrontend.instance.hud.gemsPanel.value, 500);
                        break;
                    case BundleRewardType.XP:
                        break;
                    case BundleRewardType.POOL:
                        break;
                }
            }));
        }
    }

    private void AnalyticsLogBattleArenaLost()
    {
        // Analytics log
        StringJSONHelper logdata = new StringJSONHelper();
        logdata["defense_num"] = numDefense;

        // The GOLD key is present here because the caller checks it before calling.
        logdata["lost_gold"] = model.rewardsDict[GameDataModel.EnumTypes.BundleRewardType.GOLD].amount;
        UserProfileManager.instance.UserProfile.BBAnalyticsLog("BALOSS", logdata);
    }

    private void setBattleArenaContent()
    {
        // Copies the profile's logs, which the loop below walks from last to first.
        List<BattleArenaLogModel> logs = new List<BattleArenaLogModel>(UserProfileManager.instance.UserProfile.battleArenaLogs.Values);

        // Stays true only while no log has passed the availability check; if it is still true
        // after the loop, a single "no battle" row is added.
        bool hasAttackers = true;
        // Set when any listed log was not defended, which decides between the revenge and the
        // owned buttons.
        bool attackedToDefend = false;

        numDefense = 0;
        int count = logs.Count;
        for(int idx = count - 1; idx >= 0; --idx)
        {
            BattleArenaLogModel log = logs[idx];

            // Counted before the availability check, so defended logs that are not listed still
            // count.
            numDefense += log.defended ? 1 : 0;

            if(TimeUtility.CheckBattleArenaAvalability(log.availableAt))
            {
                GameObject item = Instantiate(_historyElement) as GameObject;
                BattleArenaElementController controller = item.GetComponent<BattleArenaElementController>();
                controller.SetStatus(log);
                // The parent is set before AddItem, which then zeroes the row's local z relative
                // to this container.
                item.transform.parent = _historyContainer;
                _historyContainer.GetComponent<BBHistoryElementContainer>().AddItem(controller);
                hasAttackers = false;

                if (!log.defended)
                {
                    attackedToDefend = true;
                }
            }
        }

        if(hasAttackers)
        {
            GameObject item = Instantiate(_historyElement) as GameObject;
            BattleArenaElementController controller = item.GetComponent<BattleArenaElementController>();
            controller.setNoBattle();
            item.transform.parent = _historyContainer;
            _historyContainer.GetComponent<BBHistoryElementContainer>().AddItem(controller);
        }

        // For example, an owned arena always hides revenge, while a not-owned arena with one
        // listed undefended attack hides the owned buttons and keeps revenge.
        if(model.battleArenaState == BattleArenaStates.OWNED || !attackedToDefend)
        {
            _revengeButtons.SetActive(false);
        }
        else
        {
            _ownedButtons.SetActive(false);
        }
    }

    public void GoToPrepScene()
    {
        // Reads this dialog's arena id before the pop below, taking the arena model and its
        // stamina cost from GameDataModelController.
        DialogController.DataModel dm = BBSingleEncounterPreparationDialogController.CreateDataModel(UserProfileManager.instance.UserProfile,
                                                                                                    GameDataModelController.BattleArena.GetModel(model.battleArenaID),
                                                                                                    GameDataModelController.BattleArena[model.battleArenaID].StaminaCost);


        BBFrontend.instance.PopDialog();
       
      
        BBFrontend.instance.PushFrontendDialog(dm);


    }

    public void Close()
    {
        BBFrontend.instance.PopDialog();
    }

    new public class DataModel : DialogController.DataModel
    {
        public string log;
        public string battleArenaID;
        public BattleArenaStates battleArenaState;
        public Dictionary<BundleRewardType, BaseReward> rewardsDict;
        public override DialogType type { get { return DialogType.BBBattleArenaDialog; } }
        public override DialogSplitterType splitter { get { return DialogSplitterType.SemiTransparent; } }
    }
}

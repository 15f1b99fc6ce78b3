/*
 * Announces a new player level, describing which limit grew compared with the previous level and
 * animating any rewards. Initialization reads the level tables, prepares the reward bundle and
 * then the animator, in that order. Showing plays the level-up sound and, when rewards exist,
 * feeds each animated reward into the matching HUD panel.
 */
using System.Collections;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;
using UnityEngine;

public class LevelUpOverlay : DialogController
{
    [SerializeField]
    private tk2dTextMesh _level;
    [SerializeField]
    private tk2dTextMesh _message;
    [SerializeField]
    private BBRewardBundleController _rewardBundle;
    [SerializeField]
    private BBRewardBundleAnimator _rewardBundleAnimator;

    public static DataModel CreateDataModel(UserStats stats, IList<BaseReward> rewards = null)
    {
        return new DataModel() { stats = stats, rewards = rewards };
    }

    public new DataModel model
    {
        get { return base.model as DataModel; }
    }

    protected override IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());

        // Both this and the previous level's entry are read so the message can report how much a
        // limit increased.
        GameUserLevelModel userLevelData = GameDataModelController.UserLevel[model.stats.level];

        this._level.text = model.stats.level.ToString();
        GameUserLevelModel prevUserLevelData = GameDataModelController.UserLevel[model.stats.level - 1];
        if (userLevelData.MaxReserveAvailable > prevUserLevelData.MaxReserveAvailable)
        {
            // The text gets the difference, e.g. a reserve limit going from 30 to 35 passes 5.
            this._message.text = LocalizationManager.instance.Get("ui_level_up_maxDeck", userLevelData.MaxReserveAvailable - prevUserLevelData.MaxReserveAvailable);
        }
        if (userLevelData.MaxStamina > prevUserLevelData.MaxStamina)
        {
            // Checked after the reserve case, so when both limits grew the stamina message
            // replaces the reserve one.
            this._message.text = LocalizationManager.instance.Get("ui_level_up_maxStamina", userLevelData.MaxStamina - prevUserLevelData.MaxStamina);
        }

        bool rewardsDone = false;
        // Initialize the reward bundle after everything else
        if (this._rewardBundle != null)
        {
            // The bundle is created empty here; the actual rewards are handled by the animator
            // afterwards.
            this._rewardBundle.Initialize(BBRewardBundleController.CreateDataModel(0), delegate
            {
                this.AddView(this._rewardBundle);
                rewardsDone = true;
            });
        }
        else
        {
            rewardsDone = true;
        }

        while (!rewardsDone)
        {
            yield return null;
        }

        // Setup runs after the bundle is ready and is given the rewards list even when it is null.
        yield return StartCoroutine(this._rewardBundleAnimator.Setup(this.model.rewards));
    }

    protected override IEnumerator ShowPrimitive(bool animate)
    {
        // The sound starts before the base show so it plays along with the opening transition.
        AudioController.PlaySFX(SFXClipType.LevelUp);

        yield return StartCoroutine(base.ShowPrimitive(animate));

        if (this.model.rewards != null)
        {
            // The callback runs once for each reward the animator plays; only gold, gems and XP
            // update the HUD, and other types do nothing.
            yield return StartCoroutine(this._rewardBundleAnimator.Play(delegate(BaseReward r)
            {
                switch (r.type)
                {
                    case BundleRewardType.ITEM:
                        break;
                    case BundleRewardType.CHARACTER:
                        break;
                    case BundleRewardType.GOLD:
                        // Passes the panel's current gold raised by the reward amount together
                        // with the current value, so the HUD counts toward the new total.
                        BBFrontend.instance.hud.goldPanel.AnimateValuePanel(BBFrontend.instance.hud.goldPanel.value + r.amount, BBFrontend.instance.hud.goldPanel.value, 500, null);
                        break;
                    case BundleRewardType.GEMS:
                        BBFrontend.instance.hud.gemsPanel.AnimateValuePanel(BBFrontend.instance.hud.gemsPanel.value + r.amount, BBFrontend.instance.hud.gemsPanel.value, 500, null);
                        break;
                    case BundleRewardType.XP:
                        // XP rewards refresh the level bar instead of animating a number.
                        BBFrontend.instance.hud.levelPanel.SetLevelProgression();
                        break;
                    case BundleRewardType.POOL:
                        break;
                }
            }));
        }
    }

    void Close()
    {
        BBFrontend.instance.PopDialog();
    }

    public class DataModel : DialogController.DataModel
    {
        public UserStats stats;
        public IList<BaseReward> rewards;

        public override DialogType type
        {
            get { return DialogType.BBLevelUpDialog; }
        }

        public override DialogSplitterType splitter
        {
            get { return DialogSplitterType.SemiTransparent; }
        }
    }
}

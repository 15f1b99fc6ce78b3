/*
 * Asks the player to confirm using an item, showing its icon, how many they own, a message and any
 * rewards. Initialization fills the labels and waits for the optional reward bundle to build.
 * Confirm and Cancel pop the dialog and run the matching action from the data model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using GameDataModel.EnumTypes;
using GameDataModel.Models;
using LinqTools;
using UnityEngine;

public class BBItemUseOverlay : DialogController
{
    [SerializeField]
    private BBItemDisplay _item;
    [SerializeField]
    private tk2dTextMesh _inventoryCount;
    [SerializeField]
    private tk2dTextMesh _centeredText;
    [SerializeField]
    private tk2dTextMesh _rewardsText;
    [SerializeField]
    private BBButton _useButton;
    [SerializeField]
    private BBButton _cancelButton;
    [SerializeField]
    private BBRewardBundleController _rewardBundle;
    /// <summary>
    /// The label arguments are localization keys resolved during initialization, not display text.
    /// </summary>
    public static BBItemUseOverlay.DataModel CreateDataModel(GameItemModel item, string message, IList<BaseReward> rewards, Action confirmAction, Action cancelAction, string confirmLabel = "ui_button_use_item", string cancelLabel = "ui_button_cancel")
    {
        return new BBItemUseOverlay.DataModel() { item = item, message = message, rewards = rewards, confirmAction = confirmAction, confirmLabel = confirmLabel, cancelAction = cancelAction, cancelLabel = cancelLabel };
    }

    public new BBItemUseOverlay.DataModel model
    {
        get { return base.model as BBItemUseOverlay.DataModel; }
    }

    protected override IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());

        _item.SetIcon(this.model.item);
        // An item id missing from the profile's quantity table is shown as 0 rather than causing a
        // lookup error.
        int inventoryCount = 0;
        if (UserProfileManager.instance.UserProfile.itemsQuantity.ContainsKey(this.model.item.Id))
        {
            inventoryCount = UserProfileManager.instance.UserProfile.itemsQuantity[this.model.item.Id];
        }
        
        this._inventoryCount.text = inventoryCount.ToString();

        this._inventoryCount.Commit();

        this._centeredText.text = this.model.message;
        this._centeredText.Commit();

        // Each button is optional; a null button keeps its label untouched.
        if (this._useButton != null)
        {
            this._useButton.text = LocalizationManager.instance.Get(this.model.confirmLabel);
        }

        if (this._cancelButton != null)
        {
            this._cancelButton.text = LocalizationManager.instance.Get(this.model.cancelLabel);
        }

        bool rewardsDone = false;
        // Initialize the reward bundle after everything else
        if (this._rewardBundle != null && this.model.rewards != null)
        {
            // Rewards from the LEVEL_UP source are dropped before CombineRewards, so a list of two
            // gold rewards and one level-up reward shows only the combined gold.
            this._rewardBundle.Initialize(BBRewardBundleController.CreateDataModel(this.model.rewards == null ? null : BBRewardBundleController.CombineRewards((from r in this.model.rewards
                                                                                                                       where r.source != BundleRewardSource.LEVEL_UP
                                                                                                                       select r).ToList())), delegate
            {
                this.AddView(this._rewardBundle);
                // The rewards caption is turned on only here, so it stays in its prefab state when
                // there are no rewards to show.
                this._rewardsText.gameObject.SetActive(true);
                rewardsDone = true;
            });
        }
        else
        {
            rewardsDone = true;
        }

        // Initialization does not finish until the bundle callback has run, so callers never see a
        // half-built reward list.
        while (!rewardsDone)
        {
            yield return null;
        }
    }

    public void Confirm()
    {
        // The confirm action is handed to PopDialog as its callback, so it runs when the frontend
        // invokes that callback, not inside this method.
        BBFrontend.instance.PopDialog(delegate(DialogController c)
        {
            if (this.model.confirmAction != null)
            {
                this.model.confirmAction();
            }
        });
    }

    public void Cancel()
    {
        // Same pattern as Confirm, with the cancel action; a null action just closes the dialog.
        BBFrontend.instance.PopDialog(delegate(DialogController c)
        {
            if (this.model.cancelAction != null)
            {
                this.model.cancelAction();
            }
        });
    }

    void Close()
    {
        BBFrontend.instance.PopDialog();
    }

    public class DataModel : DialogController.DataModel
    {
        public GameDataModel.Models.GameItemModel item;
        public string message;
        public IList<BaseReward> rewards;
        public Action confirmAction;
        public string confirmLabel;
        public Action cancelAction;
        public string cancelLabel;

        public override DialogType type
        {
            get { return DialogType.BBItemUseDialog; }
        }

        public override DialogSplitterType splitter
        {
            get { return DialogSplitterType.SemiTransparent; }
        }
    }
}

/*
 * Shows the selected boosts in a fixed row of slots with their animated total gold cost, and lets
 * a locked slot be unlocked through a gem purchase. Slot clicks are wired once during
 * initialization. UpdateModel then fills the slots from the model and animates the gold total from
 * the last shown value to the new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BridaFen.Common;
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;
using LitJson;

public class BBUserBoostController : AbstractViewController<BBUserBoostController.DataModel>
{
    [SerializeField]
    private BBSelectedBoostSlot[] _slots;

    [SerializeField]
    private NumberTextAnimation _goldAmount;

    /// <summary>
    /// Last total shown by the gold animation; starts at 0 and becomes the next animation's start
    /// value.
    /// </summary>
    private int startGoldCost;

    public new BBUserBoostController.DataModel model
    {
        get
        {
            return base.model;
        }
    }

    public static BBUserBoostController.DataModel CreateDataModel(IList<GameItemModel> boosts = null, int totalCost = 0, Action<GameItemModel> boostClickedAction = null, Action boostSlotUnlockAction = null)
    {
        return new BBUserBoostController.DataModel
        {
            boosts = boosts,
            totalCost = totalCost,
            boostClickedAction = boostClickedAction,
            boostSlotUnlockAction = boostSlotUnlockAction
        };
    }

    protected override IEnumerator InitializePrimitive()
    {
        yield return base.StartCoroutine(base.InitializePrimitive());
        BBSelectedBoostSlot[] array = this._slots;
        for (int i = 0; i < array.Length; i++)
        {
            BBSelectedBoostSlot slot = array[i];
            // A click on a locked slot starts the unlock purchase, and the click action is
            // reported with the slot's boost whether or not the slot was locked.
            slot.OnClick += delegate(BBBaseBoostSlot s)
            {
                if ((s as BBSelectedBoostSlot).locked)
                {
                    this.UnlockSlotFlow(s as BBSelectedBoostSlot);
                }
                if (this.model.boostClickedAction != null)
                {
                    this.model.boostClickedAction(s.boostModel);
                }
            };
        }
        yield return base.StartCoroutine(this.UpdateModelCoroutine(null));
        yield break;
    }

    public void UpdateModel(Action<BBUserBoostController> callback = null)
    {
        base.StartCoroutine(this.UpdateModelCoroutine(callback));
    }

    private IEnumerator UpdateModelCoroutine(Action<BBUserBoostController> callback = null)
    {
        if (this.model.boosts != null)
        {
            // Fills up to the smaller of the boost and slot counts; e.g. 3 boosts and 4 slots
            // update the first three and leave the fourth untouched. Each filled slot is also
            // unlocked.
            for (int i = 0; i < this.model.boosts.Count && i < this._slots.Length; i++)
            {
                this._slots[i].locked = false;
                // A null boost marks an empty slot, which is faded out rather than skipped.
                if (this.model.boosts[i] == null)
                {
                    this._slots[i].SetUIFadeOut();
                }
                else
                {
                    this._slots[i].SetUIFadeIn(this, this.model.boosts[i]);
                }
            }
        }
        // Waits one frame before starting the gold animation.
        yield return null;
        if (this._goldAmount != null)
        {
            // Animates from the previously shown total to the new one, then records it; e.g. 100
            // to 250 now, and from 250 next time.
            this._goldAmount.AnimateParams(this.model.totalCost, new int?(this.startGoldCost), 500, null, null);
            this.startGoldCost = this.model.totalCost;
        }
        if (callback != null)
        {
            callback(this);
        }
        yield break;
    }

    private void UnlockSlotFlow(BBSelectedBoostSlot slot)
    {
        // The gem price comes from the gem store entry for the fourth slot id and is put into the
        // confirmation message.
        GameInGameGemStoreModel model = GameDataModelController.InGameGemStore.GetModel(GameDataModelController.Constant.FourthSlotID);
        int gemCost = model.GemCost;
        string message = Singleton<LocalizationManager>.instance.Get("ui_confirm_unlock_boost_slot", new object[]
        {
            gemCost
        });
        // After a successful purchase: unlocks the slot, refreshes the HUD and notifies the
        // model's unlock action. No failure action is given.
        Action<JsonData> successAction = delegate(JsonData json)
        {
            slot.locked = false;
            HeavySingleton<BBFrontend>.instance.hud.UpdateView();
            if (this.model.boostSlotUnlockAction != null)
            {
                this.model.boostSlotUnlockAction();
            }
        };
        Action failureAction = null;
        BBPurchaseModel purchaseModel = new BBPurchaseModel(gemCost, successAction, failureAction, CurrencyType.GEMS, BBPurchaseModel.PurchaseType.STORE, GameDataModelController.Constant.FourthSlotID);
        // The delegate passed here pops the top dialog.
        HeavySingleton<BBFrontend>.instance.ShowPurchaseConfirmDialog(purchaseModel, message, delegate
        {
            HeavySingleton<BBFrontend>.instance.PopDialog(null);
        }, true, "ui_continue", "ui_button_cancel");
    }

    public class DataModel : ViewModel
    {
        public IList<GameItemModel> boosts;
        public int totalCost;
        public Action<GameItemModel> boostClickedAction;
        public Action boostSlotUnlockAction;
    }
}

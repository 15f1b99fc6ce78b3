/*
 * Runs the defeat panel of the defeat dialog. It shows the rewards that would be discarded, or a
 * no-reward marker, and offers a gem-priced revive or giving up. Initialization looks up the
 * instant-continue store item to price the revive button, initializes the reward bundle and then
 * fills it through UpdateModel, which merges, sorts and converts discardedRewards. Revive and give
 * up hand control to actions the owning state supplies through the model, and each pops the dialog
 * once its action reports back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using GameDataModel;
using EnumTypes = GameDataModel.EnumTypes;
using GameDataModel.Models;
using LinqTools;
using LitJson;
using static ServerUtilities;
using UnityEngine;


public class DefeatDialogDefeatController : AbstractViewController<DefeatDialogDefeatController.DataModel>
{
	public class DataModel : ViewModel
	{
		public int currentWave;

		public int waveCount;

		public IList<BaseReward> discardedRewards;

		/// <summary>
		/// The give-up action receives a completion callback that takes the server's
		/// PuzzleEndResponse; reviveAction receives a plain completion callback.
		/// </summary>
		public Action<Action<PuzzleEndResponse>> giveUpAction;

		public Action<Action> reviveAction;
	}

	[SerializeField]
	private BBRewardBundleController _rewardBundle;

	[SerializeField]
	private BBCostButton _reviveButton;

	[SerializeField]
	private GameObject _noReward;

	/// <summary>
	/// This is null when the store has no instant-continue entry. That disables the revive button
	/// and makes ReviveAsync only run its callback.
	/// </summary>
	private GameInGameGemStoreModel _reviveItem;

	public static DefeatDialogDefeatController.DataModel CreateDataModel(int currentWave = 0, int waveCount = 0, IList<BaseReward> discardedRewards = null, Action<Action<PuzzleEndResponse>> giveUpAction = null, Action<Action> reviveAction = null)
	{
		return new DefeatDialogDefeatController.DataModel
		{
			currentWave = currentWave,
			waveCount = waveCount,
			discardedRewards = discardedRewards,
			giveUpAction = giveUpAction,
			reviveAction = reviveAction
		};
	}

	public new DefeatDialogDefeatController.DataModel model
	{
		get
		{
			// This is a direct cast, so it throws if the base model is of another type.
			return (DefeatDialogDefeatController.DataModel)base.model;
		}
	}

	protected override IEnumerator InitializePrimitive()
	{
		yield return base.StartCoroutine(base.InitializePrimitive());
		this._reviveItem = GameDataModelController.InGameGemStore.GetModel(GameDataModelController.Constant.InstantContinue);
		this._reviveButton.currency = EnumTypes.CurrencyType.GEMS;
		if (this._reviveItem != null)
		{
			this.SetButtonEnabled(this._reviveButton, true);
			this._reviveButton.cost = this._reviveItem.GemCost;
		}
		else
		{
			this.SetButtonEnabled(this._reviveButton, false);
		}
		bool rewardsDone = false;
		if (this._rewardBundle != null)
		{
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
		bool rewardBundleDone = false;
		this.UpdateModel(delegate
		{
			rewardBundleDone = true;
		});
		while (!rewardBundleDone)
		{
			yield return null;
		}
	}

	public void UpdateModel(Action callback = null)
	{
		// The no-reward marker shows when the list is null or empty.
		this._noReward.gameObject.SetActive(this.model.discardedRewards == null || this.model.discardedRewards.Count == 0);
		IList<BaseReward> combinedRewards = BBRewardBundleController.CombineRewards(this.model.discardedRewards);
		// A displayOrder of 0 is mapped to int.MaxValue so it sorts last. For example, orders 3, 0
		// and 1 come out as 1, 3, 0.
		IOrderedEnumerable<BaseReward, int> orderedRewards = (combinedRewards == null) ? null : Enumerable.OrderBy<BaseReward, int>(combinedRewards, (BaseReward r) => (r.displayOrder != 0) ? r.displayOrder : int.MaxValue);
		List<BBRewardController.DataModel> rewardModels = new List<BBRewardController.DataModel>((combinedRewards != null) ? Enumerable.Count<BaseReward>(orderedRewards) : 0);
		if (orderedRewards != null)
		{
			foreach (BaseReward reward in orderedRewards)
			{
				rewardModels.Add(BBRewardController.CreateDataModel(reward));
			}
		}
		// Without a bundle the callback still runs, so the initialization wait can finish.
		if (this._rewardBundle == null)
		{
			if (callback != null)
			{
				callback();
			}
			return;
		}
		this._rewardBundle.model.rewards = rewardModels;
		this._rewardBundle.UpdateModel(delegate(BBRewardBundleController c)
		{
			if (callback != null)
			{
				callback();
			}
		});
	}

	protected override IEnumerator ShowPrimitive(bool animate)
	{
		// The defeat music starts before the base show animation.
		AudioController.PlayBGM(BGMClipType.Defeat);
		yield return base.StartCoroutine(base.ShowPrimitive(animate));
	}

	private void Revive()
	{
		this.ReviveAsync(null);
	}

	private void ReviveAsync(Action callback)
	{
		if (this._reviveItem != null)
		{
			// After the gem purchase is confirmed, the HUD is refreshed and the revive action
			// runs. Only when that action reports back do the callback and the dialog pop happen.
			Action<JsonData> confirmAction = delegate(JsonData json)
			{
				HeavySingleton<BBFrontend>.instance.hud.UpdateView();
				if (this.model.reviveAction != null)
				{
					this.model.reviveAction(delegate
					{
						if (callback != null)
						{
							callback();
						}
						HeavySingleton<BBFrontend>.instance.PopDialog(null);
					});
				}
			};
			Action cancelAction = delegate
			{
				if (callback != null)
				{
					callback();
				}
			};
			BBPurchaseModel purchaseModel = new BBPurchaseModel(this._reviveItem.GemCost, confirmAction, cancelAction, EnumTypes.CurrencyType.GEMS, BBPurchaseModel.PurchaseType.STORE, this._reviveItem.intId);
			// The confirmation text is formatted with the current wave and the wave count.
			HeavySingleton<BBFrontend>.instance.ShowPurchaseConfirmDialog(purchaseModel, Singleton<LocalizationManager>.instance.Get("ui_out_of_health_confirmation", new object[]
			{
				this.model.currentWave,
				this.model.waveCount
			}), null, true, "ui_continue", "ui_button_cancel");
		}
		else if (callback != null)
		{
			callback();
		}
	}

	private void GiveUp()
	{
		this.GiveUpAsync(null);
	}

	private void GiveUpAsync(Action callback)
	{
		Action giveUp = null;
		// The delegate is declared first so it can reference itself. The error popup then offers
		// it as retry, or runs the callback as quit, and the dialog stays open.
		giveUp = delegate
		{
			if (this.model.giveUpAction != null)
			{
				this.model.giveUpAction(delegate(PuzzleEndResponse r)
				{
					if (r.error != null)
					{
						HeavySingleton<BBFrontend>.instance.PushFrontendDialog(BBPopupDialogController.CreateErrorCancelRetryDataModel(r.error, giveUp, callback, "ui_popup_try_again", "ui_quit"), null);
						return;
					}
					if (callback != null)
					{
						callback();
					}
					HeavySingleton<BBFrontend>.instance.PopDialog(null);
				});
			}
			else
			{
				// With no give-up action, the callback runs and the dialog pops immediately.
				if (callback != null)
				{
					callback();
				}
				HeavySingleton<BBFrontend>.instance.PopDialog(null);
			}
		};
		giveUp();
	}
}

using System;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using Billing;

/// <summary>
/// The gem store paid with money (ASC), over the platform's billing: the packs on sale, the paid
/// balance, and purchases, which the server credits once the billing reports them paid.
/// </summary>
public class IAPManager : Singleton<IAPManager>
{
	private IList<ItemData> _storeItems;

	public void GetCurrencyBalance(Action<int> callback) {
		Bank.GetBalance((amount, error) => {
			if (error != null) {
				Log.WarningNoTrace(">>>IAPManager.GetCurrencyBalance:: {0}", error);
			}
			if (callback != null) {
				callback(amount);
			}
		});
	}

	/// <summary>
	/// Answers the packs kept by SetASCStoreItems, else asks the billing; null when it fails, and
	/// the gem bank counts as disabled until a list arrives.
	/// </summary>
	public void GetStoreItemList(Action<IList<ItemData>> callback) {
		if (_storeItems != null) {
			callback(_storeItems);
			return;
		}
		Bank.GetItems((items, error) => {
			BBPurchaseController.isGemBankDisabled = error != null;
			if (error != null) {
				Log.WarningNoTrace(">>>IAPManager.GetStoreItemList:: {0}", error);
				callback(null);
			} else {
				callback(items);
			}
		});
	}

	/// <summary>
	/// Asks the billing for the packs again and keeps them for the next GetStoreItemList.
	/// </summary>
	public void SetASCStoreItems() {
		_storeItems = null;
		GetStoreItemList((items) => _storeItems = items);
	}

	public void PurchaseASC(ItemData item, Action<bool> callback) {
		Bank.Purchase(item.sku, (paid, error) => {
			if (!paid) {
				Log.WarningNoTrace(">>>IAPManager.PurchaseASC:: {0} not bought: {1}", item.sku, error);
				callback(false);
				return;
			}
			Singleton<SessionManager>.instance.Gems(item.sku, (response) => callback(response.Error == null));
		});
	}
}

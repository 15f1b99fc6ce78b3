using System;
using LitJson;
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;

/// <summary>
/// Carries out confirmed purchases: checks the player's funds, sends store and gacha purchases to
/// the server, and handles the errors of purchase requests. The other purchase types (stamina,
/// training, evolution, boosts) are bought by the request their continue action sends.
/// </summary>
public static class BBPurchaseController
{
	/// <summary>
	/// Set when the server answers that the bank is disabled; nothing is bought with gems then.
	/// </summary>
	public static bool isBankDisabled = false;

	/// <summary>
	/// Set while the billing cannot list its gem packs, so no gems can be bought with money.
	/// </summary>
	public static bool isGemBankDisabled = false;

	/// <summary>
	/// ITEM purchases are paid with gacha keys. MONEY is paid through the billing, not from the
	/// profile, so it is never covered here.
	/// </summary>
	public static bool CheckFundsByCurrency(CurrencyType currency, int cost)
	{
		UserProfile profile = Singleton<UserProfileManager>.instance.UserProfile;
		if (profile == null) {
			return false;
		}
		switch (currency) {
		case CurrencyType.GOLD:
			return profile.gold >= cost;
		case CurrencyType.GEMS:
			return profile.gems >= cost;
		case CurrencyType.STAMINA:
			return profile.LocalStaminaCount >= cost;
		case CurrencyType.ITEM:
			GameItemModel key = GameDataModelController.Item.GetModel(GameDataModelController.Constant.GachaKey);
			return key != null && profile.GetItemQuantity(key.Id) >= cost;
		default:
			return false;
		}
	}

	public static void BuyWithCurrency(BBPurchaseModel purchaseModel, Action onSuccess)
	{
		switch (purchaseModel.Type) {
		case BBPurchaseModel.PurchaseType.GACHA:
			BuyGacha(purchaseModel, onSuccess);
			break;
		case BBPurchaseModel.PurchaseType.STORE:
			Singleton<SessionManager>.instance.StorePurchase(purchaseModel.StoreID, Answer(purchaseModel, () => BuyWithCurrency(purchaseModel, onSuccess), onSuccess));
			break;
		default:
			Succeed(purchaseModel, null, onSuccess);
			break;
		}
	}

	/// <summary>
	/// Buys the left side of the offer: GachaID, or StoreID when one is set (the tutorial sets its
	/// own offer there). ITEM purchases pay with keys.
	/// </summary>
	public static void BuyGacha(BBPurchaseModel purchaseModel, Action onSuccess)
	{
		int offerId = purchaseModel.StoreID != 0 ? purchaseModel.StoreID : purchaseModel.GachaID;
		bool buyWithItem = purchaseModel.CurrencyType == CurrencyType.ITEM;
		Singleton<SessionManager>.instance.PurchaseGacha(offerId, 0, buyWithItem, Answer(purchaseModel, () => BuyGacha(purchaseModel, onSuccess), onSuccess));
	}

	/// <summary>
	/// Shows the error with a retry (onComplete) and a cancel (onContinue) button. A disabled bank
	/// is remembered, so later gem purchases stop before reaching the server.
	/// </summary>
	public static void HandlePurchaseError(ServerUtilities.GameError error, Action onComplete, Action onContinue)
	{
		if (error == null) {
			if (onContinue != null) {
				onContinue();
			}
			return;
		}
		Log.WarningNoTrace(">>>BBPurchaseController.HandlePurchaseError:: {0}", error.id);
		if (error.id == ErrorId.BankError_Disabled) {
			isBankDisabled = true;
		}
		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(BBPopupDialogController.CreateErrorCancelRetryDataModel(error, onComplete, onContinue));
	}

	private static void Succeed(BBPurchaseModel purchaseModel, JsonData result, Action onSuccess)
	{
		if (purchaseModel.ContinueCallBack != null) {
			purchaseModel.ContinueCallBack(result);
		}
		if (onSuccess != null) {
			onSuccess();
		}
	}

	/// <summary>
	/// The server's answer to a purchase request: an error offers the retry, else the purchase
	/// goes through with the answer's result.
	/// </summary>
	private static Action<RestResponse, JsonData> Answer(BBPurchaseModel purchaseModel, Action retry, Action onSuccess)
	{
		return (response, json) => {
			if (response.Error != null) {
				HandlePurchaseError(response.Error as ServerUtilities.GameError, retry, purchaseModel.CancelCallBack);
				return;
			}
			Succeed(purchaseModel, json != null && json.ContainsAndNotNull("result") ? json["result"] : null, onSuccess);
		};
	}
}

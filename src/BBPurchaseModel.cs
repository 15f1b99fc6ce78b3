using System;
using LitJson;
using GameDataModel.EnumTypes;

/// <summary>
/// One purchase waiting for the player's confirmation: what it costs and in which currency, what
/// it buys, and what to run when it goes through (with the server's answer, or null when the
/// buying is done by the continue action itself) or is cancelled.
/// </summary>
public class BBPurchaseModel
{
	public enum PurchaseType {
		STORE,
		GACHA,
		STAMINA,
		TRAIN,
		EVOLUTION,
		BOOST
	}

	public int Cost;
	public CurrencyType CurrencyType;
	public PurchaseType Type;
	/// <summary>
	/// The in-game store entry bought (STORE), or for a GACHA the offer to buy instead of GachaID.
	/// </summary>
	public int StoreID;
	/// <summary>
	/// The gacha offer bought (GACHA).
	/// </summary>
	public int GachaID;
	public Action<JsonData> ContinueCallBack;
	public Action CancelCallBack;

	public BBPurchaseModel(int cost, Action<JsonData> successResponse, Action cancelResponse, CurrencyType currencyType, PurchaseType purchaseType, int storeID = 0, int gachaID = 0)
	{
		Cost = cost;
		ContinueCallBack = successResponse;
		CancelCallBack = cancelResponse;
		CurrencyType = currencyType;
		Type = purchaseType;
		StoreID = storeID;
		GachaID = gachaID;
	}
}

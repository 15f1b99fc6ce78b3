/*
 * Shows a purchase button's price in one of five currency layouts, picked by the current currency
 * value. Each of the three public setters stores its value and then calls Refresh from BBButton.
 * RefreshPrimitive runs the base refresh first. It then activates the layout that matches the
 * currency, deactivates the other four, and writes the button text and the price into that
 * layout's labels.
 */
using UnityEngine;
using BridaFen.Common.Singleton;


/**
 * Button with BB button look designed to be used exclusively with
 * Ralvodex GameDataModels.
 */
public class BBCostButton : BBButton
{
	[SerializeField]
	private Transform _gemLayout = null;
	[SerializeField]
	private tk2dTextMesh _gemLabel = null;
	[SerializeField]
	private tk2dTextMesh _gemCostLabel = null;

	[SerializeField]
	private Transform _goldLayout = null;
	[SerializeField]
	private tk2dTextMesh _goldLabel = null;
	[SerializeField]
	private tk2dTextMesh _goldCostLabel = null;

	[SerializeField]
	private Transform _moneyLayout = null;
	[SerializeField]
	private tk2dTextMesh _moneyLabel = null;
	[SerializeField]
	private tk2dTextMesh _moneyCostLabel = null;

	[SerializeField]
	private Transform _staminaLayout = null;
	[SerializeField]
	private tk2dTextMesh _staminaLabel = null;
	[SerializeField]
	private tk2dTextMesh _staminaCostLabel = null;

	[SerializeField]
	private Transform _gachaKeyLayout = null;
	[SerializeField]
	private tk2dTextMesh _gachaKeyLabel = null;
	[SerializeField]
	private tk2dTextMesh _gachaKeyCostLabel = null;

	/// <summary>
	/// Every currency except MONEY shows this value floored to a whole number, so 12.9 displays
	/// "12" and -0.5 displays "-1".
	/// </summary>
	private float _cost = 0;
	private GameDataModel.EnumTypes.CurrencyType _currency;
	/// <summary>
	/// Only the MONEY layout reads this, and it replaces the numeric cost there; left at its
	/// default, the MONEY cost label shows empty text.
	/// </summary>
	private string _localizedCost = string.Empty;

	/**
	 * Cost to be displayed on the button.
	 */
	public float cost
	{
		get { return _cost; }
		// Each assignment refreshes at once, so setting cost and then currency renders twice.
		set { _cost = value; Refresh(); }
	}

	/**
	 * The currency to use for cost display
	 * @see GameDataModel.EnumTypes.CurrencyType
	 */
	public GameDataModel.EnumTypes.CurrencyType currency
	{
		get { return _currency; }
		set { _currency = value; Refresh(); }
	}

	/**
	 * Localized cost to display if a value of type CurrencyType.MONEY is to
	 * be rendered.
	 */
	public string localizedCost
	{
		get { return _localizedCost; }
		set { _localizedCost = value; Refresh(); }
	}

	protected override void RefreshPrimitive()
	{
		base.RefreshPrimitive();

		// All five layouts must be assigned; if any is missing, no layout is toggled and every
		// label keeps its previous text.
		if (_gemLayout == null ||
		    _goldLayout == null || 
		    _moneyLayout == null ||
		    _staminaLayout == null ||
			_gachaKeyLayout == null)
		{
			return;
		}

		switch (_currency)
		{
		// MONEY displays the localized string rather than _cost, so the numeric cost has no effect
		// while this currency is set.
		case GameDataModel.EnumTypes.CurrencyType.MONEY:
			_gemLayout.gameObject.SetActive(false);
			_goldLayout.gameObject.SetActive(false);
			_moneyLayout.gameObject.SetActive(true);
			_staminaLayout.gameObject.SetActive(false);
			_gachaKeyLayout.gameObject.SetActive(false);
			// A null button text leaves this label's old text in place instead of clearing it.
			if (_moneyLabel != null && _text != null) {
				_moneyLabel.text = _text;
			}
			if (_moneyCostLabel != null) {
				_moneyCostLabel.text = _localizedCost;
			}
			break;
		case GameDataModel.EnumTypes.CurrencyType.GOLD:
			_gemLayout.gameObject.SetActive(false);
			_goldLayout.gameObject.SetActive(true);
			_moneyLayout.gameObject.SetActive(false);
			_staminaLayout.gameObject.SetActive(false);
			_gachaKeyLayout.gameObject.SetActive(false);
			if (_goldLabel != null && _text != null) {
				_goldLabel.text = _text;
			}
			if (_goldCostLabel != null) {
				// FloorToInt drops the fraction before formatting, for example 250.7 becomes
				// "250".
				_goldCostLabel.text = Mathf.FloorToInt(_cost).ToString();
			}
			break;
		case GameDataModel.EnumTypes.CurrencyType.GEMS:
			_gemLayout.gameObject.SetActive(true);
			_goldLayout.gameObject.SetActive(false);
			_moneyLayout.gameObject.SetActive(false);
			_staminaLayout.gameObject.SetActive(false);
			_gachaKeyLayout.gameObject.SetActive(false);
			if (_gemLabel != null && _text != null) {
				_gemLabel.text = _text;
			}
			if (_gemCostLabel != null) {
				_gemCostLabel.text = Mathf.FloorToInt(_cost).ToString();
			}
			break;
		case GameDataModel.EnumTypes.CurrencyType.STAMINA:
			_gemLayout.gameObject.SetActive(false);
			_goldLayout.gameObject.SetActive(false);
			_moneyLayout.gameObject.SetActive(false);
			_staminaLayout.gameObject.SetActive(true);
			_gachaKeyLayout.gameObject.SetActive(false);
			if (_staminaLabel != null && _text != null) {
				_staminaLabel.text = _text;
			}
			if (_staminaCostLabel != null) {
				_staminaCostLabel.text = Mathf.FloorToInt(_cost).ToString();
			}
			break;
		// The ITEM currency is drawn with the gacha key layout and its labels.
		case GameDataModel.EnumTypes.CurrencyType.ITEM:
			_gemLayout.gameObject.SetActive(false);
			_goldLayout.gameObject.SetActive(false);
			_moneyLayout.gameObject.SetActive(false);
			_staminaLayout.gameObject.SetActive(false);
			_gachaKeyLayout.gameObject.SetActive(true);
			if (_gachaKeyLabel != null && _text != null) {
				_gachaKeyLabel.text = _text;
			}
			if (_gachaKeyCostLabel != null) {
				_gachaKeyCostLabel.text = Mathf.FloorToInt(_cost).ToString();
			}
			break;
		// An unmatched currency hides all five layouts but leaves their label text unchanged.
		default:
			_gemLayout.gameObject.SetActive(false);
			_goldLayout.gameObject.SetActive(false);
			_moneyLayout.gameObject.SetActive(false);
			_staminaLayout.gameObject.SetActive(false);
			_gachaKeyLayout.gameObject.SetActive(false);
			break;
		}
	}
}

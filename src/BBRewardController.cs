/*
 * Shows one reward as an icon plus optional amount, rate and probability labels. The static
 * factories turn several reward sources into one DataModel; the source object is kept in data so
 * that item rewards can later be looked up by objectId. InitializePrimitive picks the icon sprite
 * and tint through GetIconSprite, GetItemSprite and GetRequirementSprite, and sets which
 * containers are visible. ShowPrimitive fills the amount text, animating it when a
 * NumberTextAnimation is present. A nonzero rate turns off the percentage display during
 * initialization, so it must be set in the model before initialization runs.
 */
using UnityEngine;
using System.Collections;

public class BBRewardController : AbstractViewController<BBRewardController.DataModel> {
	#region Variables

	[SerializeField]
	private tk2dUILayout _layout;
	[SerializeField]
	private tk2dBaseSprite _icon;
	[SerializeField]
	private tk2dBaseSprite _iconWhiteLayer;

	/// <summary>
	/// Sprite name used for every character reward.
	/// </summary>
	[SerializeField]
	private string _defaultCharacterSprite;

	[SerializeField]
	private string _goldSprite;
	[SerializeField]
	private string _gemSprite;
	[SerializeField]
	private string _xpSprite;

	[SerializeField]
	private string _shardASprite;
	[SerializeField]
	private string _shardBSprite;
	[SerializeField]
	private string _shardCSprite;
	/// <summary>
	/// A suffix appended to the shard sprite name to build the name of the white overlay sprite.
	/// </summary>
	[SerializeField]
	private string _shardWhiteLayer;

	[SerializeField]
	private string _totemASprite;
	[SerializeField]
	private string _totemBSprite;
	[SerializeField]
	private string _totemCSprite;

	[SerializeField]
	private string _powerSprite;
	[SerializeField]
	private string _speedSprite;
	[SerializeField]
	private string _healthSprite;

	[SerializeField]
	private string _gachaKeySprite;

	[SerializeField]
	private GameObject _amountContainer;
	[SerializeField]
	private tk2dTextMesh _amount;
	private NumberTextAnimation _amountAnimation;

	[SerializeField]
	private GameObject _rateContainer;
	[SerializeField]
	private tk2dTextMesh _rate;

	[SerializeField]
	private GameObject _probabilityContainer;
	[SerializeField]
	private tk2dTextMesh _probability;

	[SerializeField]
	private tk2dTextMesh _description;

	/// <summary>
	/// Controls whether the probability container may show. Initialization forces it to false when
	/// the model has a nonzero rate.
	/// </summary>
	private bool _showPercentage = true;

	#endregion

	#region Static Methods
	
	public static DataModel CreateDataModel(GameDataModel.Models.GameRewardBundleModel reward) {
		// Bundle entries display their own probability. They do not force the amount to show when
		// it equals 1.
		return CreateDataModel(reward.RewardType, reward.Amount, 0, reward.Probability, reward, false);
	}
	
	public static DataModel CreateDataModel(BaseReward reward) {
		// Granted rewards show no probability. forceRewardMode makes an amount of 1 still appear.
		return CreateDataModel(reward.type, reward.amount, 0, 0, reward, true);
	}


	public static DataModel CreateDataModel(GameDataModel.Models.GameRewardBundleModel pool, GameDataModel.Models.GameRewardPoolModel reward) {
		// Shows the chance that at least one of pool.Amount draws at reward.Probability succeeds,
		// scaled by the pool's own chance. For example, with a pool probability of 0.5, an amount
		// of 3 and a reward probability of 0.2: 0.8 cubed is 0.512, one minus that is 0.488, and
		// times 0.5 gives 0.244, shown as 24%.
		return CreateDataModel(reward.RewardType, reward.Amount, 0, pool.Probability * (1 - Mathf.Pow((1 - reward.Probability), pool.Amount)), reward, false);

	}

	/// <summary>
	/// probability is a fraction where 1 means certain. The defaults give a single guaranteed
	/// reward with no rate.
	/// </summary>
	public static DataModel CreateDataModel(GameDataModel.EnumTypes.BundleRewardType type, int amount = 1, int rate = 0, float probability = 1f, object data = null, bool forceRewardMode = false) {
		return new DataModel {
			type = type,
			amount = amount,
			rate = rate,
			probability = probability,
			data = data,
			forceRewardMode = forceRewardMode
		};
	}
	#endregion

	#region Public Methods

	public new DataModel model {
		get {
			return base.model as DataModel;
		}
	}

	public tk2dUILayout layout {
		get {
			return _layout;
		}
	}

	public Color IconColor {
		get {
			return _icon.color;
		}
	}

	public bool ShowPercentage {
		get {
			return _showPercentage;
		}
		set {
			_showPercentage = value;
		}
	}
	#endregion

	#region Private Methods

	protected override IEnumerator InitializePrimitive() {
		yield return StartCoroutine(base.InitializePrimitive());
		
		if( _icon != null ) {
			Color color = Color.white;
			bool hasWhiteLayer = false;
			// GetIconSprite only ever sets hasWhiteLayer to true, so the false set here is the
			// default for non-shard icons.
			string spriteName = GetIconSprite(ref color, ref hasWhiteLayer);
			_icon.SetSprite(spriteName);
			_icon.color = color;
			if (_iconWhiteLayer != null)
			{
				if (hasWhiteLayer)
				{
					// The overlay takes the icon's sprite name plus the suffix. It stays untinted
					// while the base icon receives the class color.
					_iconWhiteLayer.SetSprite(spriteName + _shardWhiteLayer);
					_iconWhiteLayer.gameObject.SetActive(true);
				}
				else
				{
					_iconWhiteLayer.gameObject.SetActive(false);
				}
			}
		}

		if (_amountContainer != null)
		{
			if (model.amount != 0)
			{
				_amountContainer.SetActive(true);
			} 
			else
			{
				_amountContainer.SetActive(false);
			}
		}

		if (_rateContainer != null)
		{
			if (model.rate != 0)
			{
				// This must run before the probability container check below. A rate display
				// therefore always hides the percentage, even if ShowPercentage was set.
				_showPercentage = false;
				_rateContainer.SetActive(true);
			}
			else
			{
				_rateContainer.SetActive(false);
			}
		}

		if (_rate != null) {

			if (model.rate != 0) {
				_rate.text = model.rate.ToString();
			} else {
				_rate.text = string.Empty;
			}
		}

		if (_probabilityContainer != null) {
			if( model.probability != 0 && _showPercentage) {
				_probabilityContainer.SetActive(true);
			} else {
				_probabilityContainer.SetActive(false);
			}
		}


		if(_probability != null ) {
			if( model.probability != 0 ) {
				// The percentage is floored, so a probability of 0.999 shows as 99%.
				_probability.text = string.Format("{0}%", Mathf.FloorToInt(model.probability * 100));
			} else {
				_probability.text = string.Empty;
			}
		}
	}

	protected override IEnumerator ShowPrimitive(bool animate) {
		
		if( _amount != null ) {
			_amountAnimation = _amount.GetComponent<NumberTextAnimation>();
			// An amount of exactly 1 is hidden unless forceRewardMode is set, as it is for granted
			// BaseReward models.
			if( model.amount != 1 || model.forceRewardMode ) {
				if( _amountAnimation != null && animate ) {
					// Negative amounts are animated with an explicit start value of 0.
					if (model.amount < 0) 
					{ 
						_amountAnimation.AnimateParams( 0, model.amount);

					} else 
					{
						_amountAnimation.AnimateParams( model.amount);
					}
				} else {
					_amount.text = model.amount.ToString();
				}
			} else {
				_amount.text = string.Empty;	
				_amountContainer.SetActive(false);
			}
		}

		// This method has no yield, so it is not an iterator. The label work above therefore runs
		// as soon as it is called, before the base coroutine is returned.
		return base.ShowPrimitive(animate);
	}
	
	/// <summary>
	/// Resets color to white and picks a sprite by reward type. ITEM rewards are resolved through
	/// the item table, while GOLD, GEMS and XP use fixed sprites. Any type without a sprite returns
	/// null and logs an error.
	/// </summary>
	private string GetIconSprite(ref Color color, ref bool hasWhiteLayer) {
		string result = null;

		color = Color.white;
		switch(model.type) {
			case GameDataModel.EnumTypes.BundleRewardType.ITEM:
				string objectId = GetObjectID();
				
				if( objectId != null ) {
					result = GetItemSprite(GameDataModel.GameDataModelController.Item[objectId], ref color, ref hasWhiteLayer);
				}
				break;
			case GameDataModel.EnumTypes.BundleRewardType.CHARACTER:
				if( result == null ) {
					result = _defaultCharacterSprite;
				}
				break;
			case GameDataModel.EnumTypes.BundleRewardType.GOLD:
				result = _goldSprite;
				break;
			case GameDataModel.EnumTypes.BundleRewardType.GEMS:
				result = _gemSprite;
				break;
			case GameDataModel.EnumTypes.BundleRewardType.XP:	
				result = _xpSprite;
				break;
		}

		if( result == null ) {
			Debug.LogError("sprite not set", this);
		}
		return result;
	}
	
	/// <summary>
	/// Reads the objectId from whichever of the three known reward types is stored in data. Any
	/// other data, including null, gives null.
	/// </summary>
	public string GetObjectID() {
		string result = null;

		if (model.data is BaseReward)
        {
            result = (model.data as BaseReward).objectId.ToString();
        }
        else if (model.data is GameDataModel.Models.GameRewardBundleModel)
        {
            result = (model.data as GameDataModel.Models.GameRewardBundleModel).ObjectId.ToString();
        }
        else if (model.data is GameDataModel.Models.GameRewardPoolModel)
        {
            result = (model.data as GameDataModel.Models.GameRewardPoolModel).ObjectId.ToString();
        }

		return result;
	}

	public GameDataModel.EnumTypes.ItemType GetItemType(string objectId) {
		GameDataModel.Models.GameItemModel itemModel = GameDataModel.GameDataModelController.Item[objectId];
		return itemModel.ItemCategory;
	}

	/// <summary>
	/// Shards are recognised by category, are tinted with the class color derived from their
	/// subcategory, and use the white overlay. Totems and keys are recognised by subcategory but
	/// map their sprite through the category. Power, health and speed use fixed sprites. Everything
	/// else returns null.
	/// </summary>
	public string GetItemSprite(GameDataModel.Models.GameItemModel item, ref Color color, ref bool hasWhiteLayer) {
		if (item.ItemCategory == GameDataModel.EnumTypes.ItemType.SHARD_A ||
			item.ItemCategory == GameDataModel.EnumTypes.ItemType.SHARD_B ||
			item.ItemCategory == GameDataModel.EnumTypes.ItemType.SHARD_C)
		{
			color = UnitConstants.GetClassColor(UnitConstants.ConvertShardTypeToUnitClass(item.ItemSubCategory));
			hasWhiteLayer = true;
			return GetRequirementSprite(item.ItemCategory);
			
		} else if (item.ItemSubCategory == GameDataModel.EnumTypes.ItemSubType.TOTEM) {
			color = Color.white;
			
			return GetRequirementSprite(item.ItemCategory);
		} else if (item.ItemSubCategory == GameDataModel.EnumTypes.ItemSubType.KEY) {
			color = Color.white;
			
			return GetRequirementSprite(item.ItemCategory);
		} else if (item.ItemSubCategory == GameDataModel.EnumTypes.ItemSubType.POWER) {
			color = Color.white;
			
			return _powerSprite;
		} else if (item.ItemSubCategory == GameDataModel.EnumTypes.ItemSubType.HEALTH) {
			color = Color.white;
			
			return _healthSprite;
		} else if (item.ItemSubCategory == GameDataModel.EnumTypes.ItemSubType.SPEED) {
			color = Color.white;
			
			return _speedSprite;
		}
		
		return null;
	}
	
	/// <summary>
	/// Any category not listed here returns null. That includes a key or totem item whose category
	/// does not match.
	/// </summary>
	public string GetRequirementSprite(GameDataModel.EnumTypes.ItemType itemType) {
		switch(itemType) {
			case GameDataModel.EnumTypes.ItemType.SHARD_A:	return _shardASprite;
			case GameDataModel.EnumTypes.ItemType.SHARD_B:	return _shardBSprite;	
			case GameDataModel.EnumTypes.ItemType.SHARD_C:	return _shardCSprite;
			
			case GameDataModel.EnumTypes.ItemType.TOTEM_A:	return _totemASprite;
			case GameDataModel.EnumTypes.ItemType.TOTEM_B:	return _totemBSprite;
			case GameDataModel.EnumTypes.ItemType.TOTEM_C:	return _totemCSprite;	

			case GameDataModel.EnumTypes.ItemType.GACHA_KEY:  return _gachaKeySprite;

			default:										return null;		 
		}
	}
	#endregion

	#region Inner Types

	public class DataModel : ViewModel {
		public object data;
		public GameDataModel.EnumTypes.BundleRewardType type;
		public int amount;
		public int rate;
		public float probability;
		public bool forceRewardMode;
	}
	#endregion
}

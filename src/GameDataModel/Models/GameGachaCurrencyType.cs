namespace GameDataModel.Models
{
	/// <summary>
	/// Values of a gacha's currency type field (GameBaseGachaModel.CurrencyType): Gem marks the
	/// premium gachas bought with gems, any other value a gacha bought with gold or a gacha key.
	/// </summary>
	public static class GameGachaCurrencyType
	{
		public const int Gem = (int)EnumTypes.CurrencyType.GEMS;
	}
}

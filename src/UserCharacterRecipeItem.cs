/*
 * Pairs an item model with the count held and the count a recipe needs.
 */
using GameDataModel;
using GameDataModel.Models;

public class UserCharacterRecipeItem
{
	public GameItemModel Item;
	public int CurrentCount;
	public int TotalRequired;
}

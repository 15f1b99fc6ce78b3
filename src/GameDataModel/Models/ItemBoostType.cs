/*
 * Boost stats with explicit values 1 to 3, so zero names no member.
 */
namespace GameDataModel.Models
{
	public enum ItemBoostType {
		Power = 1,
		Health = 2, 
		Speed = 3
	}
}

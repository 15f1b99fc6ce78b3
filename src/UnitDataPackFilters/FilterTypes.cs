/*
 * Twelve filter kinds numbered 0 to 11; ByPass is zero and the default.
 */
namespace UnitDataPackFilters
{
	public enum FilterTypes
	{
		ByPass,
		Normalize,
		HPOutputBoost,
		HPInputBoost,
		PowerBoost,
		SpeedBoost,
		PowerBuff,
		SpeedBuff,
		DeadOutput,
		DeadInput,
		CurseInput,
		CurseOutput
	}
}

	/// <summary>
	/// Exposes one read-only UnitData Model.
	/// </summary>
	public interface IUnitMessageController
	{
		UnitData Model { get; }
	}

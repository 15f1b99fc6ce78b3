	/// <summary>
	/// Exposes a read-only float health for a unit shield.
	/// </summary>
	public interface IUnitShieldReference
	{
		float health { get; }
	}

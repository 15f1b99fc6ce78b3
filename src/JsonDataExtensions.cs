using LitJson;

/// <summary>
/// Key lookups on a LitJson object that the game makes on server answers and game data.
/// </summary>
public static class JsonDataExtensions
{
	/// <summary>
	/// True when the data is an object holding the key, whatever its value.
	/// </summary>
	public static bool Contains(this JsonData data, string key)
	{
		return data.IsObject && data.ContainsKey(key);
	}

	/// <summary>
	/// True when the data is an object holding the key with a value other than null.
	/// </summary>
	public static bool ContainsAndNotNull(this JsonData data, string key)
	{
		return data.Contains(key) && data[key] != null;
	}
}

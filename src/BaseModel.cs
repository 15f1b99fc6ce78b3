/// <summary>
/// Serializable base model that carries only a string identifier.
/// </summary>
[System.Serializable]
public class BaseModel
{
	public string id;
}

using GameDataModel.EnumTypes;

/// <summary>
/// An error the player can be shown: its id, and the title and message of its popup.
/// </summary>
public interface IError
	{
	ErrorId id { get; }
	string title { get; }
	string message { get; }
	}

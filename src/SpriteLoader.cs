using System;
using UnityEngine;

/// <summary>
/// Base of the components that show a character's (or a tutorial's) picture, named by its id and
/// the kind of picture.
/// </summary>
public abstract class SpriteLoader : MonoBehaviour
{
	public enum Type {
		Face,
		FaceBig,
		Pedestal,
		TutorialInstruction
	}

	[SerializeField]
	protected Type _type;

	[SerializeField]
	protected string _id;

	public string id {
		get { return _id; }
		set { _id = value; }
	}

	/// <summary>
	/// Shows the picture of the current id and type; true if a new one is being loaded, in which
	/// case callback gets its sprite, false if nothing changes and callback is not called.
	/// </summary>
	public abstract bool Reload(Action<tk2dSprite> callback);

	public void LoadAsset(Type type, string id, Action<tk2dSprite> callback = null)
	{
		_type = type;
		_id = id;
		Reload(callback);
	}
}

using UnityEngine;

/// <summary>
/// Base of the controller of a scene (the map, the puzzle battle). It makes itself the current
/// scene of SceneTransitionManager, which calls the transition hooks around the scene change.
/// </summary>
public abstract class SceneController : MonoBehaviour
{
	protected virtual void Awake()
	{
		SceneTransitionManager.SetSceneController(this);
	}

	public virtual void OnBeginTransitionIn()
	{
	}

	public virtual void OnEndTransitionIn()
	{
	}

	public virtual void OnBeginTransitionOut()
	{
	}
}

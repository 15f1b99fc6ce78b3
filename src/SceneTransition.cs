using UnityEngine;

/// <summary>
/// One part of the scene change effect. SceneTransitionManager prepares every transition that is
/// alive, drives UpdateTransition from 0 to 1 while the old scene goes out and from 1 to 0 while
/// the new one comes in, then ends them.
/// </summary>
public abstract class SceneTransition : MonoBehaviour
{
	protected virtual void Awake()
	{
		SceneTransitionManager.AddTransition(this);
	}

	protected virtual void OnDestroy()
	{
		SceneTransitionManager.RemoveTransition(this);
	}

	public virtual void PrepareTransition()
	{
	}

	public virtual void UpdateTransition(float t)
	{
	}

	public virtual void EndTransition()
	{
	}
}

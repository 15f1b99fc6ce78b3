/*
 * A generic base for effect spawners that maps FX keys to prefabs through a serialized dictionary.
 * playDamageOnTarget instantiates the mapped prefab as a child and hands it to the subclass's
 * doPlayVFX. A missing key logs a warning, and the caller's callback runs at once so it never
 * waits.
 */
using UnityEngine;
using System;

public abstract class BaseVFXController<FXType, DictType> : MonoBehaviour
	where DictType : EditorFriendlyDictionary<FXType, GameObject>
{
	[SerializeField]
	protected DictType defs;
	[SerializeField]
	protected Vector3 defaultScale;

	public abstract void PlayDamage(FXType type, float damage, Action callback = null);

	protected abstract void doPlayVFX(GameObject fxObj, float damage, Action callback = null);

	/// <summary>
	/// By default this drops finalPosition and forwards to the three-argument version. Subclasses
	/// override it to use the position.
	/// </summary>
	protected virtual void doPlayVFX(GameObject fxObj, float damage, Vector3 finalPosition, Action callback = null)
	{
		doPlayVFX(fxObj, damage, callback);
	}

	protected GameObject playDamageOnTarget(FXType type, float damage, Vector3 target, Action callback = null)
	{
		GameObject fxObj = getPrefab(type, target);
		if (fxObj != null)
		{
			doPlayVFX(fxObj, damage, callback);
		}
		else if (callback != null)
		{
			callback();
		}
		return fxObj;
	}

	protected GameObject playDamageOnTarget(FXType type, float damage, Vector3 target, Vector3 finalPosition, Action callback)
	{
		GameObject fxObj = getPrefab(type, target);
		if (fxObj != null)
		{
			doPlayVFX(fxObj, damage, finalPosition, callback);
		}
		else if (callback != null)
		{
			callback();
		}
		return fxObj;
	}

	/// <summary>
	/// Reads the sound from the prefab itself without instantiating it. Returns None when the key
	/// is missing or the prefab has no BaseDamageFX.
	/// </summary>
	protected SFXClipType getSFXFromPrefab(FXType type)
	{
		if (defs.ContainsKey(type))
		{
			var fx = defs[type].GetComponent<BaseDamageFX>();
			if (fx != null)
			{
				return fx.SFX;
			}
		}
		return SFXClipType.None;
	}
	
	protected GameObject getPrefab(FXType type, Vector3 target)
	{
		if (defs.ContainsKey(type))
		{
			// The instance is parented to this controller, so target is a local offset from it.
			GameObject fxObj = gameObject.InstantiateAsChild(defs[type]);
			fxObj.transform.localPosition = target;
			return fxObj;
		}

		Log.Warning(">>>BaseVFXController.getPrefab:: Couldn't find FXType={0} inside Dictionary", type);
		return null;
	}
}

/*
 * Spawns VFX instances from VFXFactory and parents them under one of two target transforms.
 * PlaySelf plays an effect at once and keeps one instance per name in _selfFXs, destroying any
 * earlier one with the same name; GetSelf, ClearSelf and ClearSelfAll read or destroy those
 * tracked instances. PlayDamage plays an untracked effect one frame later through a coroutine. It
 * still runs its callback when the name is empty or the instance has no BaseDamageFX.
 */
using UnityEngine;
using BridaFen.Common.Singleton;
using System.Collections;
using System.Collections.Generic;
using System;

public class SingleVFXController : MonoBehaviour 
{
	[SerializeField]
	protected Vector3 defaultScale;
	
	[SerializeField]
	private Transform target;

	[SerializeField]
	private Transform rootTarget;
	
	// vfx will be stored by name of FX
	private Dictionary<string, GameObject> _selfFXs = new Dictionary<string, GameObject>();
	
	public BaseDamageFX PlaySelf(string fxName)
	{
		//Play vfx with caster skill
		if(string.IsNullOrEmpty(fxName))
		{
			return null;
		}
		
		// Clearing first keeps at most one live instance per name.
		ClearSelf(fxName);
		
		BaseDamageFX fx = this.playVFXNow(fxName);
		// player may die during some action which controlls VFX spawn, null might be passed
		if(null != fx)
		{
			if(!_selfFXs.ContainsKey(fxName))
			{
				_selfFXs.Add(fxName, null);
			}
			
			_selfFXs[fxName] = fx.gameObject;
		}
		
		return fx;
	}
	
	public void ClearSelfAll() 
	{
		// The loop only reads the dictionary; emptying it afterwards avoids changing the
		// collection while enumerating it.
		foreach(string key in _selfFXs.Keys)
		{
			UnityEngine.Object.Destroy(_selfFXs[key]);
		}
		
		_selfFXs.Clear();
	}

	public void ClearSelf(string fxName)
	{
		if(string.IsNullOrEmpty(fxName))
		{
			return ;
		}
		
		if(_selfFXs.ContainsKey(fxName))
		{
			UnityEngine.Object.Destroy(_selfFXs[fxName]);
			_selfFXs.Remove(fxName);
		}
	}
	
	public GameObject GetSelf(string fxName)
	{
		if(_selfFXs.ContainsKey(fxName))
		{
			return _selfFXs[fxName];
		}
		
		return null;
	}
	
	public void PlayDamage(string fxName, System.Action callback = null)
	{
		//play vfx with monster skill
		if (string.IsNullOrEmpty(fxName))
        {
            // Running the callback even with nothing to play lets callers that wait on it carry
            // on.
            if(callback != null)
            {
                callback();
            }
			
			return;
		}
		
		StartCoroutine(this.playVFXDelayed(fxName, callback));
	}
	#region Utility
	
	// wait for another frame before calculating collider bounds	
	private IEnumerator playVFXDelayed(string fxName, System.Action callback = null)
	{
		yield return CommonWaitForSeconds.waitZero;
		GameObject go = this.getInstance(fxName);
		if(null != go)
		{
			BaseDamageFX fx = go.GetComponent<BaseDamageFX>();
			if(null != fx)
			{
				fx.ShowDamage(callback);
				fx.ApplyScale(defaultScale);
			}
			else
			{
				// Without a BaseDamageFX nothing will call back, so the callback runs now and the
				// object is destroyed after 2 seconds.
				if(callback != null)
				{
					callback();
				}
				
				UnityEngine.Object.Destroy(go, 2f);
			}
		}
		
		yield return CommonWaitForSeconds.waitZero;
	}

	private BaseDamageFX playVFXNow(string fxName)
	{
		GameObject go = this.getInstance(fxName);
		if(null != go)
		{
			BaseDamageFX fx = go.GetComponent<BaseDamageFX>();
			fx.ShowDamage();
			fx.ApplyScale(defaultScale);
			return fx;
		}
		return null;
	}
	
	protected GameObject getInstance(string fxName)
	{
		GameObject newInstance = VFXFactory.instance.GetTargetVFXInstance(fxName);
		// Only the exact name "target_vfx/root" goes under rootTarget; every other name goes under
		// target.
		newInstance.transform.parent = (fxName == "target_vfx/root" ? this.rootTarget.transform : this.target.transform);
		newInstance.transform.Zero();
		return newInstance;
	}
	#endregion
}

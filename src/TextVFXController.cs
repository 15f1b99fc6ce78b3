/*
 * Spawns floating damage numbers and skill energy counters. Damage requests convert their points
 * into camera space and hand them to the base class's playDamageOnTarget, and the doPlayVFX
 * overrides configure whichever effect component a spawned object carries. Energy counters are
 * taken from getPrefab by the unit's class and moved directly. For a None type, and in PlaySkillFX
 * when no SkillEnergyFX is found, the callback is invoked at once.
 */
using System;
using UnityEngine;

public class TextVFXController : BaseVFXController<TextVFXType, TextVFXDefinitions> 
{
	[SerializeField] 
	private Transform finalPosition;
	[SerializeField] 
	private Camera myCamera;
	
	#region implemented abstract members of BaseVFXController
	
	/// <summary>
	/// Uses zero for both points and discards the returned component.
	/// </summary>
	public override void PlayDamage(TextVFXType type, float damage, Action callback = null)
	{
		PlayDamage(type, damage, Vector3.zero, Vector3.zero, callback);
	}
	
	public virtual TextDamageFX PlayDamage(TextVFXType type, float damage, Vector3 origin, Vector3 destiny, Action callback = null)
	{
		if(type == TextVFXType.None) 
		{
			if(callback != null)
			{
				callback.Invoke();
			}
			return null;
		}

		// MultiplyVector treats both points as directions, applying rotation only, and z is then
		// set to 0. E.g. with an unrotated camera, origin (3, 2, 10) becomes (3, 2, -10) and then
		// (3, 2, 0).
		GameObject fxObj = playDamageOnTarget(type, damage, myCamera.worldToCameraMatrix.MultiplyVector(origin).NewZ(0f), myCamera.worldToCameraMatrix.MultiplyVector(destiny).NewZ(0f), callback);
		
		if(fxObj != null) 
		{
			return fxObj.GetComponent<TextDamageFX>();
		}
		
		return null;
	}
	
	public SkillEnergyFX PlaySkillFX(UnitData unit, int energy, Vector3 startPosition, Vector3 finalPosition, Action callback = null) 
	{
		// The prefab is chosen by the unit class converted to an energy type, spawned at this
		// controller's position, then moved to startPosition.
		GameObject fxObj = getPrefab(UnitConstants.ConvertUnitClassToEnergy(unit.UnitClass), transform.position);
		SkillEnergyFX textFx = fxObj.GetComponent<SkillEnergyFX>();
		if(textFx != null)
		{
			textFx.transform.position = startPosition;
			textFx.SetPosition(finalPosition);
			textFx.SetText(energy.ToString());
			textFx.Move(callback);
		}
		else if(callback != null)
		{
			callback.Invoke();
		}
		
		return textFx;
	}
	
	/// <summary>
	/// A TextDamageFX is scaled by defaultScale and shows the number; otherwise a SkillEnergyFX
	/// only travels to finalPosition.
	/// </summary>
	protected override void doPlayVFX(GameObject fxObj, float damage, Vector3 finalPosition, Action callback = null)
	{
		TextDamageFX textFx = fxObj.GetComponent<TextDamageFX>();
		if(textFx != null)
		{
			textFx.SetPositions(finalPosition);
			textFx.ApplyScale(defaultScale);
			
			textFx.ShowDamage(damage, callback);
		}
		else 
		{
			SkillEnergyFX skillFx = fxObj.GetComponent<SkillEnergyFX>();
			if(skillFx != null) 
			{
				skillFx.SetPosition(finalPosition);
				skillFx.Move(callback);
			}
		}
	}
	
	/// <summary>
	/// Overload with no destination: the serialized finalPosition transform's local position is
	/// used.
	/// </summary>
	protected override void doPlayVFX(GameObject fxObj, float damage, Action callback = null)
	{
		doPlayVFX(fxObj, damage, finalPosition.localPosition, null);
	}
	
	#endregion
}

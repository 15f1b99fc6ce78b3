/*
 * Builds a skill-cast banner for one unit. Setup takes the class entry from defs, loads the
 * pedestal sprite, writes the skill name, shows or hides the text clouds, sets up the banner by
 * rarity and starts the text animation. With no defs, or no entry for the unit's class, it
 * destroys the object instead. Completion is signalled through destruction: OnDestroy runs any
 * action set by SetOnFinishCallback.
 */
using System;
using System.Collections;
using BridaFen.Animations.Player;
using UnityEngine;

public class SkillCasterAnimationController : MonoBehaviour 
{
	[SerializeField] 
	private RemoteSpriteLoader pedestal;
	[SerializeField] 
	private GenericSpineAnimationPlayer textClouds;
	[SerializeField] 
	private GenericUnityAnimationPlayer textAnimation;
	[SerializeField] 
	private tk2dTextMesh textMesh;
	[SerializeField] 
	private GenericSpineAnimationPlayer rarityChains;
	[SerializeField] 
	private GenericSpineAnimationPlayer rarityClouds;
	[SerializeField] 
	private Vector2 deltaCloudPosition;
	
	public CasterClassDefinitions defs;

	/// <summary>
	/// Entry of defs for the unit's class, set in Setup; selectRarity, setRarityColor and the cloud
	/// text read it, so they depend on Setup having passed its checks.
	/// </summary>
	private CasterClassDefinition currentDefinition;
	
	private UnitData _unitData;
	private GameDataModel.Models.GameSkillModel _skill;

	private ActionCBC finishCallback;

	#region MonoBehaviour Methods
	void OnDestroy() 
	{
		// Runs on any destruction, including the early exits in Setup, so a caller with a callback
		// hears back whether the banner played or failed.
		if(finishCallback != null)
		{
			finishCallback.ExecuteCallback();
		}
	}
	#endregion

	public void Setup(UnitData unit, GameDataModel.Models.GameSkillModel skill) 
	{
		if(defs == null) 
		{
			Log.Error(">>>SkillCasterAnimationController.Setup:: Definitions Set");
			onAnimationFinish();
			return;
		}
		
		if(!defs.ContainsKey(unit.UnitClass)) 
		{
			Log.Error(">>>SkillCasterAnimationController.Setup:: No class definition for {0}", unit.UnitClass);
			onAnimationFinish();
			return;
		}
		
		_unitData = unit;
		_skill = skill;
		
		currentDefinition = defs[unit.UnitClass];

		pedestal.LoadAsset(SpriteLoader.Type.Pedestal, unit.ID);
		textMesh.text = _skill.Name;

		// A reference comparison: the unit's plain attack skill gets no text clouds, and any other
		// skill plays the class cloud animation.
		if(_skill == _unitData.AttackSkill)
		{
			textClouds.gameObject.SetActive(false);
		}
		else
		{
			textClouds.PlayByName(currentDefinition.CloudTextAnimationName);
		}

		selectRarity(unit.Rarity);
		textAnimation.PlayFirst();
	}
	
	/// <summary>
	/// Maps rarity to flags: COMMON shows neither clouds nor chains, UNCOMMON shows shifted toned
	/// clouds, RARE shows plain clouds, and EPIC shows clouds and chains. A rarity not listed keeps
	/// every flag false, like COMMON.
	/// </summary>
	private void selectRarity(GameDataModel.EnumTypes.CharacterRarity rarity)
	{
		bool useClouds = false;
		bool cloudWithTone = false;
		bool usechains = false;
		
		switch(rarity)
		{
		case GameDataModel.EnumTypes.CharacterRarity.COMMON:
			useClouds = false;
			usechains = false;
			cloudWithTone = false;
			break;
		case GameDataModel.EnumTypes.CharacterRarity.UNCOMMON:
			useClouds = true;
			cloudWithTone = true;
			usechains = false;
			break;
		case GameDataModel.EnumTypes.CharacterRarity.RARE:
			useClouds = true;
			cloudWithTone = false;
			usechains = false;
			break;
		case GameDataModel.EnumTypes.CharacterRarity.EPIC:
			useClouds = true;
			cloudWithTone = false;
			usechains = true;
			break;
		}
		
		rarityClouds.gameObject.SetActive(useClouds);
		if(useClouds)
		{
			if(cloudWithTone)
			{
				// The offset is added to the current position, e.g. clouds at (0, 10, z) with
				// delta (2, -3) end at (2, 7, z).
				rarityClouds.transform.localPosition = rarityClouds.transform.localPosition.Add(deltaCloudPosition.x, deltaCloudPosition.y, 0f);
			}
			
			// The colour is applied by a coroutine that waits frame by frame until the clouds have
			// a shared material.
			StartCoroutine(setRarityColor());
		}
		
		rarityChains.gameObject.SetActive(usechains);
		if(usechains)
		{
			rarityChains.PlayByName(currentDefinition.RarityChainsAnimationName);
		}
	}

	/// <summary>
	/// Acts only when the skill names a caster effect. It parents the instance beside the pedestal,
	/// resets it with Zero, moves it 5 units toward negative local z, and plays its first animation
	/// if it has an animator player.
	/// </summary>
	protected void triggerSkillAnimation()
	{
		if(!string.IsNullOrEmpty(_skill.CasterVfx))
		{
			GameObject displayCaster = VFXFactory.instance.GetCasterVFXInstance(_skill.CasterVfx);
			displayCaster.transform.parent = pedestal.transform.parent;
			displayCaster.transform.Zero();
			displayCaster.transform.localPosition = displayCaster.transform.localPosition.AddZ(-5f);
			
			BridaFen.Animations.Player.Base.BaseAnimatorPlayer anim = displayCaster.FindComponent<BridaFen.Animations.Player.Base.BaseAnimatorPlayer>();
			if(anim != null)
			{
				anim.PlayFirst();
			}
		}
	}

	private IEnumerator setRarityColor() 
	{
		yield return CommonWaitForSeconds.waitZero;
		MeshRenderer meshRenderer = rarityClouds.gameObject.FindComponent<MeshRenderer>();

		// Loops each frame until a material exists and its _Color equals the class cloud colour.
		// Because sharedMaterial is written, every renderer using that material takes the colour.
		while(meshRenderer.renderer.sharedMaterial == null || meshRenderer.renderer.sharedMaterial.GetColor("_Color") != currentDefinition.RarityCloudColor)
		{
			if(meshRenderer.renderer.sharedMaterial != null)
			{
				meshRenderer.renderer.sharedMaterial.SetColor("_Color", currentDefinition.RarityCloudColor);
			}
			yield return CommonWaitForSeconds.waitZero;
		}
	}

	/// <summary>
	/// Repeated calls reuse the one ActionCBC component and pass it the new action.
	/// </summary>
	public void SetOnFinishCallback(Action callback)
	{
		if(finishCallback == null)
		{
			finishCallback = gameObject.AddComponent<ActionCBC>();
		}
		finishCallback.SetAction(callback);
	}
	
	private void onAnimationFinish() 
	{
		Destroy(gameObject);
	}
	
}

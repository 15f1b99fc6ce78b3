/*
 * Plays at most one caster animation at a time. It creates an instance, then hands its
 * SkillCasterAnimationController the callback, the class definitions, the unit and the skill. If
 * an animation is already held or none can be created, the callback runs at once.
 */
using System;
using UnityEngine;
using LinqTools;
using BridaFen.FiniteStateMachine.Simple;
using GameDataModel.Models;

public class NewSkillAnimationController : MonoBehaviour
{
	[SerializeField]CasterClassDefinitions classDefinitions;
	[SerializeField]GameObjectInstantiator mainAnimationData;
	
	GameObject currentCasterAnimation;
	
	public bool IsPlaying {
		// Unity's overloaded null check makes this false once the instance has been destroyed.
		get { return this.currentCasterAnimation != null; }
	}

	public void PlayAnimation(UnitData unitData, GameSkillModel skill, Action callback = null) {
		if (this.currentCasterAnimation == null && this.mainAnimationData.CanInstantiate()) {
			this.currentCasterAnimation = this.mainAnimationData.GetInstance();
			SkillCasterAnimationController controller = this.currentCasterAnimation.GetComponent<SkillCasterAnimationController>();
			controller.SetOnFinishCallback(callback);
			controller.defs = this.classDefinitions;
			controller.Setup(unitData, skill);
		} else {
			if (callback != null) {
				callback();
			}
		}
	}
	
	public void CancelAnimation() {
		if (this.currentCasterAnimation != null) {
			GameObject.Destroy(this.currentCasterAnimation);
		}
	}
}

/*
 * Shows a class-themed speed banner: SetText writes and commits the label, SetClass picks the
 * background animation by unit class, and StartAnimate switches both objects on.
 */
using UnityEngine;

public class SpeedTextController : MonoBehaviour 
{
	[SerializeField] 
	protected SkeletonAnimation backgroundAnimation;
	[SerializeField] 
	protected tk2dTextMesh textMesh;
	[SerializeField] 
	protected Animation currentAnimation;
	
	public void SetText(string text)
	{
		textMesh.text = text;
		// Commit rebuilds the tk2d mesh so the new text is displayed.
		textMesh.Commit();
	}
	
	/// <summary>
	/// Wizard maps to the "Mage" animation, and any class not listed falls back to "BnW". Only the
	/// animation name is set here, not played.
	/// </summary>
	public virtual void SetClass(UnitConstants.UnitClass myclass) 
	{
		switch(myclass)
		{
		case UnitConstants.UnitClass.Guardian:
			backgroundAnimation.AnimationName = "Guardian";
			break;
		case UnitConstants.UnitClass.Wizard:
			backgroundAnimation.AnimationName = "Mage";
			break;
		case UnitConstants.UnitClass.Ranger:
			backgroundAnimation.AnimationName = "Ranger";
			break;
		case UnitConstants.UnitClass.Rogue:
			backgroundAnimation.AnimationName = "Rogue";
			break;
		case UnitConstants.UnitClass.Warrior:
			backgroundAnimation.AnimationName = "Warrior";
			break;
		default:
			backgroundAnimation.AnimationName = "BnW";
			break;
		}
	}
	
	public void StartAnimate() 
	{
		backgroundAnimation.gameObject.SetActive(true);
		textMesh.gameObject.SetActive(true);
	}
}

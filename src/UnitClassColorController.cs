/*
 * Tints a list of sprites by unit class. Setting ClassType looks the color up in the definitions,
 * or uses white for None, then applies it to every sprite and stores it as ClassColor.
 */
using UnityEngine;
using LinqTools;
using System.Collections.Generic;

public class UnitClassColorController : MonoBehaviour
{
	[SerializeField]SkillCasterColorDefinitions colorDefs;
	[SerializeField]List<tk2dBaseSprite> spriteList;

	UnitConstants.UnitClass currentClass;
	Color currentColor;
	
	public UnitConstants.UnitClass ClassType {
		get { return currentClass; }
		set { currentClass = value; updateColor(); }
	}
	
	public Color ClassColor {
		get { return currentColor; }
	}
	
	void updateColor() {
		if (currentClass != UnitConstants.UnitClass.None) {
			changeColor(colorDefs[currentClass]);
		} else {
			changeColor(Color.white);						
		}
	}
	
	void changeColor(Color targetColor) {
		for (int i = 0; i < spriteList.Count; ++i) {
			spriteList[i].color = targetColor;
		}
		currentColor = targetColor;
	}	
}

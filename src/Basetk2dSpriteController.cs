using UnityEngine;

/// <summary>
/// Sizes a tk2d sprite from the width and height ranges: a sliced sprite through its dimensions,
/// any other sprite through its scale. Only the enabled sides are written.
/// </summary>
public class Basetk2dSpriteController : BaseSpriteSizeController {
	[SerializeField]
	protected tk2dBaseSprite sprite;

	public Color CurrentColor{
		get {
			return sprite.color;
		}

		set {
			sprite.color = value;
		}
	}

	protected override void updateView(){
		// Same gating as the setters: width follows enableHorizontal, height enableVertical.
		tk2dSlicedSprite sliced = sprite as tk2dSlicedSprite;
		if(sliced != null){
			Vector2 dimensions = sliced.dimensions;
			if(enableHorizontal) dimensions.x = width.Current;
			if(enableVertical) dimensions.y = height.Current;
			sliced.dimensions = dimensions;
		}else{
			Vector3 scale = sprite.scale;
			if(enableHorizontal) scale.x = width.Current;
			if(enableVertical) scale.y = height.Current;
			sprite.scale = scale;
		}
	}
}

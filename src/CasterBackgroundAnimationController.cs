/*
 * Tints the background sprite and the speed-line particles with a colour's RGB, replacing its
 * alpha with serialized values on a 0 to 255 scale.
 */
using UnityEngine;


public class CasterBackgroundAnimationController : MonoBehaviour
{
	[SerializeField]
	private tk2dSprite background;
	[SerializeField]
	private ParticleSystem speedLines; 
	
	[SerializeField]
	private float alphaBackground;
	
	[SerializeField]
	private float alphaSpeedline;
	
	public void ChangeColor(Color color)
    {
		// Dividing by 255 maps the inspector value to 0 to 1; for example, 128 gives about 0.5.
		background.color = new Color(color.r, color.g, color.b, alphaBackground/255f);
		speedLines.startColor = new Color(color.r, color.g, color.b, alphaSpeedline/255f);
	
	}
}

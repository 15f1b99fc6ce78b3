/*
 * Shows a damage number through an animator. SetDamage writes the number, Play reveals the
 * container and starts the set animation, and onAnimationFinish hides the container and disables
 * the animator again.
 */
using UnityEngine;


public class KillingBlowTextComponent : MonoBehaviour {

	[SerializeField] private Animator animator;
	[SerializeField] private GameObject container;
	[SerializeField] private tk2dTextMesh damageText;
	[SerializeField] private string currentAnimation;

	public void Play()
	{
		animator.enabled = true;
		container.SetActive(true);
		animator.Play(currentAnimation);
	}

	public void SetDamage(float damage)
	{
		// Rounds down, so 123.9 shows 123 and -0.5 shows -1; Commit applies the new text to the
		// mesh.
		damageText.text = string.Empty + Mathf.FloorToInt(damage);
		damageText.Commit();
	}

	void onAnimationFinish()
	{
		animator.enabled = false;
		container.SetActive(false);
	}


}

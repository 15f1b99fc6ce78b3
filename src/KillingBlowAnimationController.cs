/*
 * Plays a killing-blow sequence between two units. Setup loads both pedestal sprites and rarity
 * icons, picks the chain, cloud and background colours for the left unit's class, and stores the
 * damage, hit type and finish callback; Play then starts the sequence. Setup must come before
 * Play, because Play reads the definition that Setup selected. The onAnimation methods play a
 * sound for each stage. The hit stage also shows the explosion and a damage text chosen by hit
 * type, and the finish stage runs the callback once and hides the whole object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using BridaFen.Animations.Player.Base;

public class KillingBlowAnimationController : MonoBehaviour {

	[System.Serializable]
	private class SpineDefinitions
	{
		public UnitConstants.UnitClass unitClass;
		public string spineAnimationName;
		public Color spineAnimationColor;
		public Color[] backgroundColors;
	}


	[SerializeField] private BaseAnimatorPlayer player;
	[SerializeField] private RemoteSpriteLoader characterLeft;
	[SerializeField] private tk2dSprite leftRarityIcon;
	[SerializeField] private tk2dSprite leftRarityIconBackground;
	[SerializeField] private RemoteSpriteLoader characterRight;
	[SerializeField] private tk2dSprite rightRarityIcon;
	[SerializeField] private tk2dSprite rightRarityIconBackground;
	[SerializeField] private SpineAnimationPlayer explosion;
	[SerializeField] private SpineAnimationPlayer chainAnimation;
	[SerializeField] private MeshRenderer cloudRender;
	[SerializeField] private tk2dBaseSprite[] backgroundSprites;
	[SerializeField] private List<SpineDefinitions> animationList;
	[SerializeField] private GameObjectInstantiator normalTextEffect;
	[SerializeField] private GameObjectInstantiator criticalTextEffect;
	[SerializeField] private GameObjectInstantiator resistTextEffect;

	private SpineDefinitions selectedDefinition;
	private float currentDamage;
	private GameDataModel.EnumTypes.RPSType currentRPS;
	private System.Action callback;
	private KillingBlowTextComponent currentText;


	void Awake()
	{
		// The explosion stays hidden until the hit stage turns it on.
		explosion.gameObject.SetActive(false);
	}

	public void Play()
	{
		gameObject.SetActive(true);
		// The coroutine applies the cloud colour over several yields, so it may land after the
		// chain animation has started.
		StartCoroutine(applyCloudColor());
		chainAnimation.PlayByName(selectedDefinition.spineAnimationName);
		player.PlayFirst(null);
	}


	public void Setup(UnitData charLeft, UnitData charRight, float damage, GameDataModel.EnumTypes.RPSType damageType, System.Action callback = null)
	{
		setupCharacters(charLeft, charRight);
		setupCloudsAndChains(charLeft.UnitClass);
		setupBackgroundColor();
		currentDamage = damage;
		currentRPS = damageType;
		this.callback = callback;
	}


	#region Setup Methods

	private void setupCharacters(UnitData charLeft, UnitData charRight)
	{
		characterLeft.LoadAsset(SpriteLoader.Type.Pedestal, charLeft.ID, null);
		leftRarityIcon.SetSprite(GameDataModel.EnumTypes.CharacterRarityExtendedMethods.FullName(charLeft.Rarity));
		// The background icon uses the same rarity sprite name with a "Base_" prefix.
		leftRarityIconBackground.SetSprite("Base_" + GameDataModel.EnumTypes.CharacterRarityExtendedMethods.FullName(charLeft.Rarity));

		characterRight.LoadAsset(SpriteLoader.Type.Pedestal, charRight.ID, null);
		rightRarityIcon.SetSprite(GameDataModel.EnumTypes.CharacterRarityExtendedMethods.FullName(charRight.Rarity));
		rightRarityIconBackground.SetSprite("Base_" + GameDataModel.EnumTypes.CharacterRarityExtendedMethods.FullName(charRight.Rarity));
	}


	private void setupCloudsAndChains(UnitConstants.UnitClass casterClass)
	{
		// Takes the first entry whose class matches. With no match, selectedDefinition keeps
		// whatever an earlier Setup chose, or stays null.
		for(int i = 0; i < animationList.Count; i++)
		{
			if(animationList[i].unitClass == casterClass)
			{
				selectedDefinition = animationList[i];
				break;
			}
		}

	}

	private void setupBackgroundColor()
	{
		// Colours pair with sprites by index, so the counts must match; otherwise the error is
		// logged and the sprites keep their previous colours.
		if(backgroundSprites.Length != selectedDefinition.backgroundColors.Length)
		{
			Log.ErrorNoTrace(">>>KillingBlowAnimationController.setupBackgroundColor:: Different Sprite and Color Count");
			return;
		}

		for(int i = 0; i < backgroundSprites.Length; i++)
		{
			backgroundSprites[i].color = selectedDefinition.backgroundColors[i];
		}
	}

	private IEnumerator applyCloudColor()
	{
		// Waits until the renderer has a material to copy.
		while(cloudRender.renderer.sharedMaterial == null)
		{
			yield return CommonWaitForSeconds.waitZero;
		}

		// The copy is coloured instead of the shared material, so other renderers that use the
		// original keep their colour.
		Material sharedClone = Instantiate(cloudRender.renderer.sharedMaterial) as Material;

		yield return CommonWaitForSeconds.waitZero;
		cloudRender.renderer.sharedMaterial = sharedClone;

		yield return CommonWaitForSeconds.waitZero;
		// Keeps setting _Color after each yield until reading it back gives the target colour.
		while(cloudRender.renderer.sharedMaterial.GetColor("_Color") != selectedDefinition.spineAnimationColor)
		{
			cloudRender.renderer.sharedMaterial.SetColor("_Color", selectedDefinition.spineAnimationColor);
			yield return CommonWaitForSeconds.waitZero;
		}
	}

	#endregion

	#region Animation Methods

	void onAnimationStart()
	{
		AudioController.PlaySFX(SFXClipType.KillingBlowStart);
	}

	void onAnimationCharge()
	{
		AudioController.PlaySFX(SFXClipType.KillingBlowCharge);
	}

	void onAnimationHit()
	{
		AudioController.PlaySFX(SFXClipType.KillingBlowHit);
		explosion.gameObject.SetActive(true);
		explosion.PlayFirst();

		// None uses the normal text, Stronger the critical text and Weaker the resist text. Any
		// other hit type leaves currentText as the previous hit set it.
		switch(currentRPS)
		{
			case GameDataModel.EnumTypes.RPSType.None:
				currentText = normalTextEffect.GetInstanceComponent<KillingBlowTextComponent>();
			break;
			case GameDataModel.EnumTypes.RPSType.Stronger:
				currentText = criticalTextEffect.GetInstanceComponent<KillingBlowTextComponent>();
			break;
			case GameDataModel.EnumTypes.RPSType.Weaker:
				currentText =resistTextEffect.GetInstanceComponent<KillingBlowTextComponent>();
			break;
		}

		if(currentText != null)
		{
			currentText.SetDamage(currentDamage);
			currentText.Play();
		}
	}

	void onAnimationFinish()
	{
		AudioController.PlaySFX(SFXClipType.KillingBlowFrame);
		if(callback != null)
		{
			callback();
		}

		// Cleared after use, so a later finish without a new Setup does not run the callback
		// again.
		callback = null;


		gameObject.SetActive(false);
	}
	#endregion


}

/*
 * Drives a level progress bar by tweening the ClipRect of a clipped sprite from the last drawn XP
 * fraction to a new one, and shows the level number. SetLevelProgression compares the new XP with
 * prevXP: a rise animates the bar, otherwise the bar and text are set at once. On a level rise,
 * the bar first tweens to full, then LevelUp empties it, plays particles and tweens to the new
 * level's fraction. The callback gets true only after that level-up sequence, and false otherwise.
 */
using UnityEngine;
using System;
using BridaFen.Common.Singleton;

public class BBUILevelProgressController : MonoBehaviour 
{
	[SerializeField] private tk2dClippedSprite lvlIndicatorSprite;
	[SerializeField] private tk2dTextMesh lvlText;
	[SerializeField] private ParticleSystem particles;
    [SerializeField] private GameObject levelUpPrefab;
    [SerializeField] private tk2dSpriteAnimator xpGlow;
	private int prevLevel;
	private int currentLevel;
	private int prevXP;
	private int currentXP;
	private Rect clippingRect;
	private Holoville.HOTween.TweenParms tParams = new Holoville.HOTween.TweenParms();
	private Vector2 clippingVector = new Vector2();
	private bool isLevelup = true;

	public void SetLevelProgression(Action<bool> callback = null)
	{
		SetLevelProgression(Singleton<UserProfileManager>.instance.UserProfile.stats.level, Singleton<UserProfileManager>.instance.UserProfile.stats.xp, callback);
	}

	public void SetLevelProgression(int level, int xp, Action<bool> callback = null)
	{
		currentLevel = level;
		// A prevLevel of 0 means no level has been shown yet, so the first call adopts the current
		// level and cannot trigger the level-up branch.
		if(prevLevel == 0)
			prevLevel = currentLevel;

		// Equal or lower XP skips the animation and redraws from prevXP, the last value passed to
		// ReturnClipping, not from xp.
		if(prevXP < xp)
		{
			AnimateClippedSprite(level, xp, callback);	
		}
		else
		{	
			SetText();			
			clippingRect = ReturnClipping(level, prevXP);
			lvlIndicatorSprite.ClipRect = clippingRect;

			if (callback != null)
			{
				callback(false);
			}
		}
	}

	private void AnimateClippedSprite(int level, int xp, Action<bool> callback)
	{
		xpGlow.Play();

		// isLevelup is cleared here and set again only in AnimationCompleteWithLevelUp, so a call
		// made during the level-up tweens takes the plain branch instead.
		if(prevLevel < currentLevel && isLevelup)
		{
			isLevelup = false;
			clippingRect = new Rect(0, 0, 1, 1);
			tParams.NewProp("ClipRect", clippingRect)
				.OnComplete(()=>{
					LevelUp(level, xp, callback);
				});
			Holoville.HOTween.HOTween.To(lvlIndicatorSprite, 0.5f, tParams);
		}
		else 
		{
			clippingRect = ReturnClipping(level, xp);
			tParams.NewProp("ClipRect", clippingRect)
				.OnComplete(()=>{
					AnimationComplete(level, xp, callback);
				});
			Holoville.HOTween.HOTween.To(lvlIndicatorSprite, 1, tParams);  
		}
	}

	private Rect ReturnClipping(int level, int xp)
	{
		// Storing xp here makes it the baseline that the next SetLevelProgression call compares
		// against.
		prevXP = xp;
		int currentLevelExp = GameDataModel.GameDataModelController.UserLevel[level].Exp;
		int nextLevelExp;

		if(level < GameDataModel.GameDataModelController.UserLevel.UserMaxLevel)
			nextLevelExp = GameDataModel.GameDataModelController.UserLevel[level+1].Exp;
		else
			nextLevelExp = currentLevelExp;

		// Fraction of the way through the current level, e.g. level threshold 100, next 200 and XP
		// 150 gives 0.5. At max level both thresholds are equal, so the bar is shown full.
		float diff = nextLevelExp == currentLevelExp ? 1f : (float)(xp - currentLevelExp) / (float)(nextLevelExp - currentLevelExp);

		// Width stays full and only the height scales with progress, so the bar fills vertically.
		clippingVector.x = 1f;
		clippingVector.y = diff;
		
		return new Rect(0, 0, clippingVector.x, clippingVector.y);
	}

	private void LevelUp(int level, int xp, Action<bool> callback)
	{
		// A clip height of 0 empties the bar before it tweens up to the new level's fraction.
		lvlIndicatorSprite.ClipRect = new Rect(0, 0, 1, 0);

		PlayParticles();

		clippingRect = ReturnClipping(level, xp);
		tParams.NewProp("ClipRect", clippingRect)
			.OnComplete(()=>{
				AnimationCompleteWithLevelUp(level, xp, callback);
			});
		Holoville.HOTween.HOTween.To(lvlIndicatorSprite, 0.5f, tParams);  
	}

	private void AnimationCompleteWithLevelUp(int level, int xp, Action<bool> callback)
	{
		xpGlow.Stop();
		SetText();
		prevLevel = level;
		isLevelup = true;

		if (callback != null)
		{
			callback(true);
		}
	}

	private void AnimationComplete(int level, int xp, Action<bool> callback)
	{
		xpGlow.Stop();
		SetText();
		prevLevel = level;

		if (callback != null)
		{
			callback(false);
		}
	}

	private void SetText()
	{
		lvlText.text = currentLevel.ToString();
		lvlText.Commit();
	}

	private void PlayParticles()
	{
		particles.Play();
	}
}

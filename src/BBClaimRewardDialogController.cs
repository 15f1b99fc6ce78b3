/*
 * Shows the claimed rewards of one bundle source, and optionally tomorrow's rewards, the
 * consecutive-day count and a countdown to tomorrow. Setup keeps only rewards from the model's
 * source, initializes the bundle views and waits until both report ready. When an animator is
 * present, it receives the filtered list. After the dialog is shown the animator plays each
 * reward; gold, gems and XP rewards animate the matching HUD panel, and an XP level-up pushes a
 * level-up overlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LinqTools;

using GameDataModel;
using EnumTypes = GameDataModel.EnumTypes;
using GameDataModel.EnumTypes;
using GameDataModel.Models;

using BridaFen.Common.Singleton;

public class BBClaimRewardDialogController : DialogController
{
	#region ModelData
	public class DataModel : DialogController.DataModel
	{
		public UserProfile profile;
		public BundleRewardSource source;
		public IList<BaseReward> rewards;
		public IList<BaseReward> tomorrowRewards;

		public override DialogType type { get { return DialogType.BBClaimRewardDialog; } }
		public override DialogSplitterType splitter { get { return DialogSplitterType.SemiTransparent; } }
	}

	public static DataModel CreateDataModel (UserProfile profile, BundleRewardSource source, IList<BaseReward> rewards, IList<BaseReward> tomorrowRewards = null)
	{
		return new DataModel {
			profile = profile,
			source = source,
			rewards = rewards,
			tomorrowRewards = tomorrowRewards
		};
	}
	
	public DataModel model { get { return base.model as DataModel; } }
	#endregion

	#region Inspector Data
	[SerializeField]
	private tk2dTextMesh 		_numDays;
	[SerializeField]
	private tk2dTextMesh		_timeRemaining;
	[SerializeField]
	private tk2dTextMesh		_timeRemainingText;
	[SerializeField]
	private BBRewardBundleController  _rewardBundle;
	[SerializeField]
	private BBRewardBundleAnimator _rewardBundleAnimator;
	[SerializeField]
	private BBRewardBundleController _rewardBundleTomorrow;
	[SerializeField]
	private BBRewardBundleAnimator _rewardTomorrowBundleAnimator;
	/// <summary>
	/// Recomputed every frame in Update, so serialized values are overwritten.
	/// </summary>
	[SerializeField]
	private int _hours;
	[SerializeField]
	private int _minutes;
	[SerializeField]
	private int _seconds;
	#endregion

	#region Termination
	private string _timeText;

	#endregion
	
	#region Initialization and Termination
	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());

		bool rewardsDone = false;

		// Only rewards whose source matches model.source are kept; a null list stays null.
		List<BaseReward> rewards = (model.rewards != null) ? model.rewards.Where(r => r.source == model.source).ToList() : null;

		if(_rewardBundleAnimator != null)
		{
			_rewardBundle.Initialize(BBRewardBundleController.CreateDataModel(0)
				, (AbstractViewController<BBRewardBundleController.DataModel> r) =>
				{
					AddView(r);
					
					rewardsDone = true;
				});
			// The animator path waits for Setup to finish before the tomorrow view starts.
			yield return StartCoroutine(_rewardBundleAnimator.Setup(rewards));
		}
		else
		{
			_rewardBundle.Initialize(BBRewardBundleController.CreateDataModel(rewards)
				, (AbstractViewController<BBRewardBundleController.DataModel> r) =>
				{
					AddView(r);
					
					rewardsDone = true;
				});
		}

		bool rewardsTomorrowDone = false;

		if(_rewardBundleTomorrow != null)
		{
			_rewardBundleTomorrow.Initialize(BBRewardBundleController.CreateDataModel(model.tomorrowRewards), () =>
			{
				AddView(_rewardBundleTomorrow);
				rewardsTomorrowDone = true;
			});
		}
		else
		{
			// A missing tomorrow view counts as done so the wait loop below can end.
			rewardsTomorrowDone = true;
		}

		while(!(rewardsDone && rewardsTomorrowDone))
		{
			yield return null;
		}

		_numDays.text = Singleton<LocalizationManager>.instance.Get( "ui_consecutive_days", model.profile.consecutiveDays);
	}

	protected override IEnumerator ShowPrimitive(bool animate)
	{
		yield return StartCoroutine(base.ShowPrimitive(animate));

		if(_rewardBundleAnimator != null)
		{
			yield return StartCoroutine(_rewardBundleAnimator.Play(r => 
			{
				switch(r.type)
				{
				case EnumTypes.BundleRewardType.ITEM:
					break;
					
				case EnumTypes.BundleRewardType.CHARACTER:
					break;
					
				case EnumTypes.BundleRewardType.GOLD:
					// With 1200 gold shown and a 300 gold reward, this passes 1500 and 1200 to the
					// panel.
					HeavySingleton<BBFrontend>.instance.hud.goldPanel.AnimateValuePanel(HeavySingleton<BBFrontend>.instance.hud.goldPanel.value + r.amount, HeavySingleton<BBFrontend>.instance.hud.goldPanel.value, 500);
					break;
					
				case EnumTypes.BundleRewardType.GEMS:
					HeavySingleton<BBFrontend>.instance.hud.gemsPanel.AnimateValuePanel(HeavySingleton<BBFrontend>.instance.hud.gemsPanel.value + r.amount, HeavySingleton<BBFrontend>.instance.hud.gemsPanel.value, 500);
					break;
					
				case EnumTypes.BundleRewardType.XP:
					// The level-up overlay is pushed only when the level panel reports a level-up.
					HeavySingleton<BBFrontend>.instance.hud.levelPanel.SetLevelProgression((bool leveledUp) => {if(leveledUp) OnLevelUp();});
					break;
					
				case EnumTypes.BundleRewardType.POOL:
					break;
				}
			}));
		}
	}

	private void Update()
	{
		var seconds = TimeUtility.SecondsUntilTomorrow();
		// For 3725 seconds: hours is 1, minutes is (3725 - 3600) / 60 = 2, seconds is 5, shown as
		// "01:02:05".
		_hours = Mathf.FloorToInt((float)seconds / 3600);
		_minutes = Mathf.FloorToInt((float)(seconds - (_hours * 3600)) / 60);
		_seconds = (int)(seconds - (_hours * 3600) - (_minutes * 60));
		SetTimerText();
	}

	/// <summary>
	/// Pads each part to two digits; any hour count above 99 keeps all its digits.
	/// </summary>
	private void SetTimerText()
	{
		_timeText = string.Empty;
		if( _hours < 10 )
		{
			_timeText += "0";
		}
		_timeText += _hours + ":";
		if( _minutes < 10 )
		{
			_timeText += "0";
		}
		_timeText += _minutes + ":";
		if( _seconds < 10 )
		{
			_timeText += "0";
		}
		_timeText += _seconds;
		_timeRemaining.text = _timeText;
	}
	#endregion

	private void Close()
	{
		HeavySingleton<BBFrontend>.instance.PopDialog();
	}

	private void OnLevelUp()
	{
		// The overlay gets only the LEVEL_UP rewards from the model's full reward list, not the
		// filtered one.
		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(LevelUpOverlay.CreateDataModel(Singleton<UserProfileManager>.instance.UserProfile.stats, (model.rewards != null) ? model.rewards.Where(r => r.source == BundleRewardSource.LEVEL_UP).ToList() : null), null);
	}
}

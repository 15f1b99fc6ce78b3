/*
 * Level-up panel of the victory dialog. It writes a localized summary of the new level and any
 * deck-size or stamina increase over the previous level, then sets up a reward-bundle animator
 * with the model's rewards and plays it on request. Initialization readies the optional reward
 * bundle first, then runs the same update that UpdateModel uses. Callers change model fields, then
 * call UpdateModel before showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.Models;
using UnityEngine;

public class VictoryDialogLevelUpController : AbstractViewController<VictoryDialogLevelUpController.DataModel>
{
  public class DataModel : ViewModel
  {
    public int level;
    public IList<BaseReward> rewards;
    public Action continueAction;
  }
  
  [SerializeField] private tk2dTextMesh _levelUpLabel = null;
  
  [SerializeField] private BBRewardBundleController _rewardBundle = null;
  [SerializeField] private BBRewardBundleAnimator _rewardBundleAnimator = null;
  
  /// <summary>
  /// Each key is formatted with one number: the new level, or the size of the increase.
  /// </summary>
  [SerializeField] private string _levelIncreasedLocalization = "ui_level_up_level";
  [SerializeField] private string _deckSizeIncreasedLocalization = "ui_level_up_maxDeck";
  [SerializeField] private string _staminaIncreasedLocalization = "ui_level_up_maxStamina";
  
  public static VictoryDialogLevelUpController.DataModel CreateDataModel(
    int level = 1,
    IList<BaseReward> rewards = null,
    Action continueAction = null
  )
  {
    return new VictoryDialogLevelUpController.DataModel {
      level = level,
      rewards = rewards,
      continueAction = continueAction
    };
  }
  
  public new VictoryDialogLevelUpController.DataModel model
  {
    get { return base.model as VictoryDialogLevelUpController.DataModel; }
  }
  
  protected override IEnumerator InitializePrimitive()
  {
    yield return StartCoroutine(base.InitializePrimitive());
    
    bool rewardsDone = false;
    // The bundle is optional; without it the wait below ends at once.
    if (_rewardBundle != null)
    {
      _rewardBundle.Initialize(
        BBRewardBundleController.CreateDataModel(0),
        () => 
        {
          // The bundle becomes a child view only after its own initialization completes.
          AddView(_rewardBundle);
          rewardsDone = true;
        }
      );
    }
    else
    {
      rewardsDone = true;
    }
    while (!rewardsDone)
    {
      yield return null;
    }
    
    yield return StartCoroutine(UpdateModelCoroutine());
  }
  
  public void UpdateModel(Action callback = null)
  {
    StartCoroutine(UpdateModelCoroutine(callback));
  }
  
  private IEnumerator UpdateModelCoroutine(Action callback = null)
  {
    // The previous level is clamped to 1, so at level 1 both models match and no increase lines
    // appear; at level 5, levels 4 and 5 are compared.
    GameUserLevelModel previousData = GameDataModelController.UserLevel.GetModel(Mathf.Max(1, model.level - 1));
    GameUserLevelModel currentData = GameDataModelController.UserLevel.GetModel(model.level);
    
    StringBuilder builder = new StringBuilder();
    builder.Append(Singleton<LocalizationManager>.instance.Get(_levelIncreasedLocalization, model.level));
    // Example: if MaxReserveAvailable rises from 20 to 22, a line from the deck-size key with 2 is
    // added; an equal or lower value adds nothing.
    if (currentData.MaxReserveAvailable > previousData.MaxReserveAvailable)
    {
      builder.AppendFormat("\n{0}", Singleton<LocalizationManager>.instance.Get(_deckSizeIncreasedLocalization, currentData.MaxReserveAvailable - previousData.MaxReserveAvailable));
    }
    if (currentData.MaxStamina > previousData.MaxStamina)
    {
      builder.AppendFormat("\n{0}", Singleton<LocalizationManager>.instance.Get(_staminaIncreasedLocalization, currentData.MaxStamina - previousData.MaxStamina));
    }
    _levelUpLabel.text = builder.ToString();
    
    // The callback waits until the animator has finished setting up the new rewards.
    yield return StartCoroutine(_rewardBundleAnimator.Setup(model.rewards));
    
    if (callback != null)
    {
      callback();
    }
  }
  
  public void PlayRewardAnimation(Action<BaseReward> onRewardCollected = null, Action callback = null)
  {
    StartCoroutine(PlayRewardAnimationCoroutine(onRewardCollected, callback));
  }
  
  public IEnumerator PlayRewardAnimationCoroutine(Action<BaseReward> onRewardCollected = null, Action callback = null)
  {
    // The sound plays before the animation starts, and the callback waits for the animation to
    // end.
    AudioController.PlaySFX(SFXClipType.LevelUp);
    
    yield return StartCoroutine(_rewardBundleAnimator.Play(onRewardCollected));
    
    if (callback != null)
    {
      callback();
    }
  }
  
  private void Continue()
  {
    // The level-up state sets this action to raise its continue flag.
    if (model.continueAction != null)
    {
      model.continueAction();
    }
  }
}

/*
 * Level-up step of the victory dialog's state machine. On entry it copies the level-up rewards
 * still in the state data into the awarded list and fills the view with the new level and those
 * rewards. It then chains update, show, enter transition and reward animation before reporting
 * entry. Collected gold and gems animate the HUD panels, and XP refreshes the level bar. The
 * view's continue action only raises a flag, which Tick polls to move to the victory state.
 */
using System;
using BridaFen.Common.Singleton;
using GameDataModel;
using EnumTypes = GameDataModel.EnumTypes;
using GameDataModel.Models;
using UnityEngine;
using LinqTools;

public class VictoryDialogLevelUpState : VictoryDialogState
{
  [SerializeField] private VictoryDialogLevelUpController _levelUp = null;
  
  private bool _continue;
  
  public override VictoryDialogStateType type { get { return VictoryDialogStateType.LevelUp; } }
  
  protected override void InitializePrimitive(Action<Exception> callback)
  {
    base.InitializePrimitive(e => {
      _levelUp.Initialize(VictoryDialogLevelUpController.CreateDataModel(continueAction: () => _continue = true), () => {
        if (callback != null) { callback(null); }
      });
    });
  }
  
  protected override void EnterPrimitive(VictoryDialogState from, Action<Exception> callback)
  {
    // Cleared on every entry so a flag left from an earlier visit does not jump straight to
    // victory.
    _continue = false;
    
    // Mark all remaining level up rewards as awarded
    var rewards = data.remainingRewards.Where(r => r.source == EnumTypes.BundleRewardSource.LEVEL_UP).ToList();
    foreach (BaseReward reward in rewards)
    {
      data.awardedRewards.Add(reward);
    }
    
    // newLevel must hold a value here; reading Value on an empty one throws.
    _levelUp.model.level = data.newLevel.Value;
    _levelUp.model.rewards = rewards;
    _levelUp.UpdateModel(() => {
      _levelUp.Show(() => {
        PlayEnterTransition(from, () => {
          _levelUp.PlayRewardAnimation(OnRewardCollected, () => {
            if (callback != null) { callback(null); }
          });
        });
      }, animate: true);
    });
  }
  
  private void OnRewardCollected(BaseReward reward)
  {
    switch (reward.type)
    {
      case EnumTypes.BundleRewardType.GOLD:
        // Animates the panel from its current value up to that value plus the reward amount.
        HeavySingleton<BBFrontend>.instance.hud.goldPanel.AnimateValuePanel(HeavySingleton<BBFrontend>.instance.hud.goldPanel.value + reward.amount, HeavySingleton<BBFrontend>.instance.hud.goldPanel.value, 500);
        break;
      case EnumTypes.BundleRewardType.GEMS:
        HeavySingleton<BBFrontend>.instance.hud.gemsPanel.AnimateValuePanel(HeavySingleton<BBFrontend>.instance.hud.gemsPanel.value + reward.amount, HeavySingleton<BBFrontend>.instance.hud.gemsPanel.value, 500);
        break;
      case EnumTypes.BundleRewardType.XP:
        HeavySingleton<BBFrontend>.instance.hud.levelPanel.SetLevelProgression(null);
        break;
    }
  }
  
  public override void Tick()
  {
    if (_continue)
    {
      controller.GoToVictory(data);
    }
  }
}

/*
 * Victory dialog that merges the profile's encounter rewards with pending rewards and drives a
 * state machine through shield, level-up and victory views. Showing enters the shield state and
 * starts the victory music only after that. Hiding runs all three views' hide calls together
 * before the base hide. WaitOnResults passes a caller's callback to the model's result-waiting
 * action, or answers at once with nulls when none is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.Models;
using static ServerUtilities;
using UnityEngine;
using LinqTools;

public class BBVictoryDialogController : DialogController
{
  public class DataModel : DialogController.DataModel
  {
    public UserProfile profile;
    public IList<BaseReward> rewards;
    public string title;
    public string message;
    public Action<Action<PuzzleEndResponse, Action>> waitOnResultsAction;
    
    public override DialogType type        { get { return DialogType.BBVictoryDialog;     } }
    public override DialogSplitterType splitter { get { return DialogSplitterType.SemiTransparent; } }
  }
  
  [SerializeField] private VictoryDialogStateMachine _stateMachine = null;
  [SerializeField] private VictoryDialogShieldController _shield = null;
  [SerializeField] private VictoryDialogLevelUpController _levelUp = null;
  [SerializeField] private VictoryDialogVictoryController _victory = null;
  
  public static BBVictoryDialogController.DataModel CreateDataModel(
    UserProfile profile,
    IList<BaseReward> pendingRewards,
    string title,
    string message,
    Action<Action<PuzzleEndResponse, Action>> waitOnResultsAction
  )
  {
    // Encounter rewards come first, then pending ones. Distinct drops any pending reward equal to
    // one already listed, by BaseReward equality, so a reward held in both lists appears once.
    List<BaseReward> combinedRewards = profile.encounterRewards.Concat(pendingRewards).Distinct().ToList();
    
    return new BBVictoryDialogController.DataModel {
      profile = profile,
      rewards = combinedRewards,
      title = title,
      message = message,
      waitOnResultsAction = waitOnResultsAction
    };
  }
  
  public new BBVictoryDialogController.DataModel model
  {
    // The as cast gives null when the base model is of another type, which GoToShield guards
    // against.
    get { return base.model as BBVictoryDialogController.DataModel; }
  }
  
  protected override IEnumerator InitializePrimitive()
  {
    yield return StartCoroutine(base.InitializePrimitive());
    
    bool done = false;
    // The exception given to the callback is not inspected; any completion ends the wait.
    _stateMachine.Initialize(e => done = true);
    while (!done)
    {
      yield return null;
    }
  }
  
  protected override IEnumerator ShowPrimitive(bool animate)
  {
    yield return StartCoroutine(base.ShowPrimitive(animate));
    
    bool done = false;
    GoToShield(e => done = true);
    while (!done)
    {
      yield return null;
    }
    
    // Runs only after the shield state reports it has been entered, so the music starts with the
    // first visible step.
    AudioController.PlayBGM(BGMClipType.Victory);
  }
  
  protected override IEnumerator HidePrimitive(bool animate)
  {
    bool shieldDone = false;
    // All three hides start before the wait, so they animate together; the base hide runs only
    // after every one has called back.
    _shield.Hide(() => shieldDone = true, animate);
    
    bool levelUpDone = false;
    _levelUp.Hide(() => levelUpDone = true, animate);
    
    bool victoryDone = false;
    _victory.Hide(() => victoryDone = true, animate);
    
    while (!shieldDone || !levelUpDone || !victoryDone)
    {
      yield return null;
    }
    
    yield return StartCoroutine(base.HidePrimitive(animate));
  }
  
  public void GoToShield(Action<Exception> callback = null)
  {
    _stateMachine.GoTo(
      VictoryDialogStateType.Shield,
      new VictoryDialogStateData(
        model != null ? model.profile : null,
        model != null ? model.rewards : null,
        model != null ? model.title : null,
        model != null ? model.message : null
      ),
      callback
    );
  }
  
  public void GoToLevelUp(VictoryDialogStateData data, Action<Exception> callback = null)
  {
    _stateMachine.GoTo(VictoryDialogStateType.LevelUp, data, callback);
  }
  
  public void GoToVictory(VictoryDialogStateData data, Action<Exception> callback = null)
  {
    _stateMachine.GoTo(VictoryDialogStateType.Victory, data, callback);
  }
  
  public void WaitOnResults(Action<PuzzleEndResponse, Action> callback = null)
  {
    if (model.waitOnResultsAction != null)
    {
      model.waitOnResultsAction(callback);
    }
    else if (callback != null)
    {
      // Without a result-waiting action the callback still runs, with a null response and a null
      // continuation, so callers must accept both being null.
      callback(null, null);
    }
  }
}

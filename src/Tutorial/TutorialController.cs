/*
 * Tracks tutorial progress by building step and action objects from metadata, filling them with
 * the user's saved state, advancing them from user-action events and writing them back to the
 * server as JSON. TutorialMainController is the singleton that holds the steps keyed by type, by
 * ID and by group; FillAllData has to run before UpdateUserData so that saved IDs can be matched
 * to steps. Modules raise UserActionEventType events that reach onUserAction, either through their
 * own notifier or through the queued RaiseUserAction. onUserAction adds progress to matching steps
 * and announces steps that became accomplished as TutorialStepType events. Modules then drive step
 * states through StepState and SetStepState, and finishing a step can trigger a save.
 */
namespace Tutorial
{
using UnityEngine;
using System;
using System.Collections.Generic;
using GameDataModel;
using GameDataModel.EnumTypes;
using BridaFen.Common.Singleton;
using LitJson;

/// <summary>
/// A metadata step with its current state and one progress tracker per action, indexed both by
/// event type and by action ID.
/// </summary>
public class TutorialStep
{
  private GameDataModel.Models.GameTutorialStepModel _model;
  private TutorialStepState _currentState;
  /// <summary>
  /// Cached once all actions are complete; from then on checkAccomplished returns true without
  /// rescanning, until ResetAllActions clears it.
  /// </summary>
  private bool _accomplished;

  // TSA CACHE
  private Dictionary< UserActionEventType,TutorialUserAction > userActions;
  private Dictionary< string,TutorialUserAction > userActionsRefsByID;

  public TutorialStep (GameDataModel.Models.GameTutorialStepModel originalModel)
    {
      _model 	= originalModel;

      userActions = new Dictionary<UserActionEventType, TutorialUserAction>();
      userActionsRefsByID = new Dictionary<string, TutorialUserAction>();

      List<GameDataModel.Models.GameTutorialActionModel> actions = _model.Actions;
      for (int cont = 0; cont < actions.Count; cont++)
      {
         TutorialUserAction action = new TutorialUserAction(actions[cont]);
         // Dictionary.Add throws if two actions of one step share an ActionType or an Id.
         userActions.Add(action.Model.ActionType, action);
         userActionsRefsByID.Add(action.Model.Id, action);
      }
    }


  /// <summary>
  /// Applies saved data only when stepData's "_id" equals this step's ID. The "st" number becomes
  /// the state, and with reset true a saved Started state drops back to NotStarted. The controller
  /// passes its firstTime flag as reset, so only the first load after startup does this.
  /// </summary>
  public void FillWithUserData (LitJson.JsonData stepData, LitJson.JsonData actionData, bool reset=false)
    {
      if(stepData.Contains("_id") && string.Equals(_model.Id, (string)stepData["_id"]))
      {
         if(stepData.Contains("st"))
         {
           State = (TutorialStepState)((int)stepData["st"]);
           if(reset && _currentState == TutorialStepState.Started)
           {
              State = TutorialStepState.NotStarted;
           }
         }

        // actionData holds every saved action of the user, so each step scans the full list and
        // keeps only the records whose IDs it owns.
        for (int cont = 0; cont < actionData.Count; cont++)
	      {
          if(!actionData[cont].Contains("_id"))
          {
            Log.Warning(">>>TutorialMainController.FillWithUserData:: Step without ID");
            continue;
          }

          if(!userActionsRefsByID.ContainsKey((string)actionData[cont]["_id"]))
            continue;

          userActionsRefsByID[(string)actionData[cont]["_id"]].AddUserData(actionData[cont]);
        }
      }
      else
      {
        Log.Warning(">>>TutorialUserAction.FillWithUserData:: ID Missmatch");
      }
    }

  // METHODS
  public void Complete ()
    {
      CompleteAllActions();
      State = TutorialStepState.Finished;
    }

  /// <summary>
  /// A step with no actions counts as accomplished, because the loop finds nothing incomplete.
  /// </summary>
  private bool checkAccomplished()
    {
      if(_accomplished)
        return _accomplished;

       foreach(UserActionEventType key in userActions.Keys )
      {
        if(!userActions[key].isComplete)
          return false;
      }
      _accomplished = true;
      return true;
    }

  // PROPERTIES
  public GameDataModel.Models.GameTutorialStepModel Model { get { return _model; } }
  public Dictionary< UserActionEventType, TutorialUserAction > Actions { get { return userActions; } }
  public TutorialStepState State { get{return _currentState;} set{ _currentState = value;} }
  public bool isAccomplished { get { return checkAccomplished(); } }
  /// <summary>
  /// Only the Finished state counts here; isAccomplished is about action progress, so a step can be
  /// accomplished without being completed.
  /// </summary>
  public bool isCompleted { get { return (_currentState == TutorialStepState.Finished); } }
  public bool isStarted { get { return (_currentState == TutorialStepState.Started); } }

  // UTILS
  public void ResetAllActions()
  {
    foreach(UserActionEventType key in userActions.Keys )
    {
      userActions[key].Reset();
    }
    _accomplished = false;
  }

  public void CompleteAllActions()
  {
     foreach(UserActionEventType key in userActions.Keys )
    {
      userActions[key].Complete();
    }
    _accomplished = true;
  }

  public bool Contains(UserActionEventType userAction)
  {
     return userActions.ContainsKey(userAction);
  }

  public TutorialUserAction GetAction(UserActionEventType type)
  {
    if(userActions.ContainsKey(type))
      return userActions[type];
    return null;
  }

  /// <summary>
  /// Returns false, changing nothing, when this step has no action for the type.
  /// </summary>
  public bool AddProgress(UserActionEventType type, int progress)
  {
    if(userActions.ContainsKey(type))
    {
      userActions[type].AddProgress(progress);
      return true;
    }
    return false;
  }

  /// <summary>
  /// Returns -1 for an absent type, the same value Total returns, so compare the two only after
  /// checking Contains.
  /// </summary>
  public int Progress(UserActionEventType type)
  {
    if(userActions.ContainsKey(type))
    {
      return userActions[type].Progress;
    }
    return -1;
  }

  public int Total(UserActionEventType type)
  {
    if(userActions.ContainsKey(type))
    {
      return userActions[type].Model.Total;
    }
    return -1;
  }

}


 /// <summary>
 /// Progress counter toward the action model's Total; the action is complete exactly when the
 /// counter equals Total.
 /// </summary>
 public class TutorialUserAction
  {
    // FIELDS
    private int _progress;
    private GameDataModel.Models.GameTutorialActionModel _model;

    public TutorialUserAction (GameDataModel.Models.GameTutorialActionModel originalModel)
    {
      _model 	= originalModel;
    }

    /// <summary>
    /// Replaces progress with the saved "st" value after checking that the record has an ID, that
    /// the ID matches and that "st" is present; the value is stored without clamping.
    /// </summary>
    public void AddUserData(LitJson.JsonData userData)
    {
      if(!userData.Contains("_id"))
      {
        Log.Warning(">>>TutorialUserAction.AddUserData:: Data does not contain ID");
        return;
      }

      if(!string.Equals(_model.Id, (string)userData["_id"]))
      {
        Log.Warning(">>>TutorialUserAction.AddUserData:: ID from data does not match Model ID");
        return;
      }

      if(!userData.Contains("st"))
      {
        Log.Warning(">>>TutorialUserAction.AddUserData:: Data does not contain ST field");
        return;
      }

      Progress = (int)userData["st"];
    }

    // PROPERTIES
    public GameDataModel.Models.GameTutorialActionModel Model { get { return _model; } }
    public int Progress { get { return _progress; } private set{ _progress = value; } }
    /// <summary>
    /// An equality test, so a stored progress above Total does not count as complete.
    /// </summary>
    public bool isComplete { get { return (_progress == _model.Total); } }

    // METHODS
    public void Reset ()
    {
      Progress = 0;
    }

    public void Complete ()
    {
      Progress = _model.Total;
    }

    // Add pogress and return it.
    public int AddProgress (int progress)
    {
      if(0 <= progress && progress <= _model.Total)
      {
        Progress += progress;
        return _progress;
      }
      else if(progress <= 0)
      {
        Progress = 0;
        return _progress;
      }
      else if(progress > _model.Total)
      {
        Progress = _model.Total;
        return _progress;
      }
      return _progress;
    }
  }

  /// <summary>
  /// Event component carrying TutorialStepType notifications from the controller to its
  /// subscribers.
  /// </summary>
  public class TutorialEventCBC : ParamEventCBC<TutorialStepType> {}

public class TutorialMainController : HeavySingleton<TutorialMainController>
{
  // FIELDS
  // Handle of Singleton, could be assigned in this class
	bool _isCompleted;
  TutorialEventCBC notifier;

  /// <summary>
  /// Queue that buffers RaiseUserAction events; Awake sets onUserAction as its process action.
  /// </summary>
  TutoriaUserActionActiveQueue actionQueue;
  Dictionary<TutorialStepType, TutorialStep> tutorialSteps;
  Dictionary<string, TutorialStep> tutorialStepsByIDRef;
  Dictionary<int, List<TutorialStep>> tutorialStepsByGroup;

  /// <summary>
  /// Root JSON sent to the server, holding the step map under "steps" and the action map under
  /// "actions", each keyed by model ID.
  /// </summary>
  JsonData _userData;
  JsonData _userSteps;
  JsonData _userActions;
  /// <summary>
  /// Steps are collected during the scan in onUserAction and raised only after it ends, so every
  /// step's progress for the event is updated before any subscriber runs.
  /// </summary>
  Queue<TutorialStep> stepsToRaise;
  /// <summary>
  /// True until the first doUpdateUserData finishes; it is passed as reset so that only that first
  /// load resets saved Started steps.
  /// </summary>
  bool firstTime = true;

  public TutorialMainController()
  {
    tutorialSteps = new Dictionary<TutorialStepType , TutorialStep>();
    tutorialStepsByIDRef = new Dictionary<string, TutorialStep>();
    tutorialStepsByGroup = new Dictionary<int, List<TutorialStep>>();

    stepsToRaise = new Queue<TutorialStep>();
  }

  // SINGLETON INSTANCE RELATED METHODS
  void Awake()
  {
     // Both components live on the singleton's GameObject, so they exist only after Awake has run.
     notifier = gameObject.AddComponent<TutorialEventCBC>();
     actionQueue = gameObject.AddComponent<TutoriaUserActionActiveQueue>();
     actionQueue.SetProcessAction(onUserAction);

     _userData = new JsonData();
     _userSteps = new JsonData();
     _userActions = new JsonData();

     // updateTutorialToServer assigns these two maps again before each send, so maps replaced
     // elsewhere still get attached.
     _userData["actions"] = _userActions;
     _userData["steps"] = _userSteps;

     // With the skip flag set, the tutorial is marked complete at once, which raises
     // TutorialFinished.
     if(AppConfig.skipTutorial)
     {
       isCompleted = true;
     }
  }

  /// <summary>
  /// Needs a loaded profile and up-to-date, fully cached metadata; otherwise it logs and returns,
  /// leaving all state unchanged.
  /// </summary>
  public static void UpdateUserData()
  {
    if (Singleton<UserProfileManager>.instance.UserProfile == null)
    {
      Log.Warning(">>>TutorialMainController.UpdateUserData:: User Profile is Empty");
      return;
    }

    if (GameDataModelController.CurrentDataState != GameDataModelControllerDataState.UpToDate)
    {
      Log.Warning(">>>TutorialMainController.UpdateUserData:: Metadata is not UpToDate");
      return;
    }

    if (GameDataModelController.CurrentCacheState != GameDataModelControllerCacheState.Full)
    {
      Log.Warning(">>>TutorialMainController.UpdateUserData:: Cache is not full");
      return;
    }

    instance.doUpdateUserData();
  }

  private void doUpdateUserData()
  {
      JsonData currentUserSteps = Singleton<UserProfileManager>.instance.UserProfile.tutorialSteps;
      JsonData currentUserActions = Singleton<UserProfileManager>.instance.UserProfile.tutorialActions;
      if (currentUserSteps == null)
      {
        Log.Warning(">>>TutorialMainController.updateUserData:: Null Steps user data");
        return;
      }

      if (currentUserActions == null)
      {
        Log.Warning(">>>TutorialMainController.updateUserData:: Null Actions user data");
        return;
      }

      // NOTE:
      // The following algorithm works assuming that we have metadata matching with the user data
      // Sadly there is no (easy) way to check if they "match" (the ids), so this is being assumed

	      for (int count = 0; count < currentUserSteps.Count; count++)
	      {
          // Saved steps without an ID, or with an ID unknown to the metadata, are skipped with a
          // warning.
          if(!currentUserSteps[count].Contains("_id"))
          {
            Log.Warning(">>>TutorialMainController.updateUserData:: Step without ID");
            continue;
          }

          if(!tutorialStepsByIDRef.ContainsKey((string)currentUserSteps[count]["_id"]))
          {
            Log.Warning(">>>TutorialMainController.updateUserData:: User Data contains an Unknown ID {0} ", currentUserSteps[count]["_id"]);
            continue;
          }

          tutorialStepsByIDRef[(string)currentUserSteps[count]["_id"]].FillWithUserData(currentUserSteps[count], currentUserActions, firstTime);
	      }

      // The JSON maps are refreshed from the newly filled state, and completeness is rechecked;
      // that check raises TutorialFinished if every step is Finished.
      updateJsonData();
      checkCompleteness();
      firstTime = false;
  }

  /// <summary>
  /// Needs every step to be Finished; an empty step table counts as complete. Each call that finds
  /// completion assigns true again and so raises TutorialFinished again.
  /// </summary>
  private bool checkCompleteness()
  {
    foreach(TutorialStepType key in tutorialSteps.Keys)
    {
      if(!tutorialSteps[key].isCompleted)
      {
        isCompleted = false;
        return false;
      }
    }
    isCompleted = true;
    return true;
  }

  /// <summary>
  /// In the response callback the JSON maps are rewritten from in-memory state, so values written
  /// only into the JSON, as SaveAsFinishedStepSet does, last only until then.
  /// </summary>
  private void updateTutorialToServer()
  {
    _userData["actions"] = _userActions;
    _userData["steps"] = _userSteps;
     Singleton<SessionManager>.instance.UpdateTutorial(
                  _userData,
                  (response) =>
                {
                  updateJsonData();
                }
     );
  }

  /// <summary>
  /// Resets memory only; nothing is sent to the server. checkCompleteness then sets the flag false
  /// unless there are no steps.
  /// </summary>
  public void ResetTutorial()
  {
    foreach(TutorialStepType key in tutorialSteps.Keys)
    {
      tutorialSteps[key].State = TutorialStepState.NotStarted;
      tutorialSteps[key].ResetAllActions();
    }
    checkCompleteness();
  }

  /// <summary>
  /// Finishes everything in memory and raises TutorialFinished through checkCompleteness, but sends
  /// nothing to the server.
  /// </summary>
  public void CompleteTutorial()
  {
    foreach(TutorialStepType key in tutorialSteps.Keys)
    {
      tutorialSteps[key].State = TutorialStepState.Finished;
      tutorialSteps[key].CompleteAllActions();
    }
    checkCompleteness();
  }


  /// <summary>
  /// Unlike UpdateUserData, this needs no user profile, only up-to-date metadata and a full cache.
  /// </summary>
  public static void FillAllData()
  {
     if (GameDataModelController.CurrentDataState != GameDataModelControllerDataState.UpToDate)
    {
      Log.Warning(">>>TutorialMainController.FillAllData:: Metadata is not UpToDate");
      return;
    }

     if (GameDataModelController.CurrentCacheState != GameDataModelControllerCacheState.Full)
    {
      Log.Warning(">>>TutorialMainController.FillAllData:: Cache is not full");
      return;
    }

    instance.doFillData();
  }

  /// <summary>
  /// Rebuilds all three step tables from metadata and discards any user state they held, so
  /// UpdateUserData must run afterwards to restore progress.
  /// </summary>
  private void doFillData()
  {
    GameDataModelController.TutorialStep.ClearCache();
    tutorialSteps.Clear();
    tutorialStepsByIDRef.Clear();
    tutorialStepsByGroup.Clear();

    // Read new data and put it in cache

    List<GameDataModel.Models.GameTutorialStepModel> allSteps = GameDataModelController.TutorialStep.GetAllModels();

    for (int count = 0; count < allSteps.Count; count++)
    {
      TutorialStep step = new TutorialStep(allSteps[count]);

      // Add throws if two step models share a Type or an Id.
      tutorialSteps.Add(allSteps[count].Type, step);
      tutorialStepsByIDRef.Add(allSteps[count].Id, step);

      if(!tutorialStepsByGroup.ContainsKey(step.Model.GroupId))
       {
        tutorialStepsByGroup.Add(allSteps[count].GroupId, new List<TutorialStep>());
       }

       tutorialStepsByGroup[allSteps[count].GroupId].Add(step);
    }

    checkCompleteness();
  }

  // PROPERTIES
  bool isCompleted
	{
    // The skip flag overrides the stored value on every read, even after a reset.
    get
    {
      if(AppConfig.skipTutorial)
      {
        return true;
      }
      return _isCompleted;
    }
		set
		{
			_isCompleted = value;
			if(_isCompleted)
      {
				notifier.RaiseEvent(TutorialStepType.TST_RESERVED_TutorialFinished);
      }
		}
	}

  public static bool IsTutorialCompleted
  {
    get{return instance.isCompleted;}
  }

  public Dictionary<TutorialStepType , TutorialStep> Steps { get {return tutorialSteps;} }

  // UTILS
  public static bool IsCompleted(TutorialStepType step)
  {
    if(instance.isCompleted)
      return true;

    if(instance.tutorialSteps.ContainsKey(step))
    {
      return instance.tutorialSteps[step].isCompleted;
    }
    Log.Warning(">>>TutorialMainController.IsComplete:: Cant find TutorialStepType={0} ", step);
    return false;
  }

  /// <summary>
  /// An unknown group returns false before the whole-tutorial check, so a module with an
  /// unregistered AreaID stays alive even after the tutorial is complete. Otherwise every step in
  /// the group must be Finished.
  /// </summary>
  public static bool IsGroupCompleted(int groupId)
  {
     if(!instance.tutorialStepsByGroup.ContainsKey(groupId))
     {
        Log.Warning(">>>TutorialMainController.IsGroupCompleted:: Unknown Group ID = {0} ", groupId);
        return false;
     }

     if(instance.isCompleted)
          return true;

     List<TutorialStep> list = instance.tutorialStepsByGroup[groupId];
     for (int cont = 0; cont < list.Count; cont++)
     {
       if(list[cont].State != TutorialStepState.Finished)
        return false;
     }

     return true;
  }

  // Returns the state of a given step
  public static TutorialStepState StepState(TutorialStepType step)
  {
    // Once the whole tutorial is complete, every step reports Finished, whatever its own state.
    if(instance.isCompleted)
    {
      return TutorialStepState.Finished;
    }

    if(instance.tutorialSteps.ContainsKey(step))
    {
      return instance.tutorialSteps[step].State;
    }
    Log.Warning(">>>TutorialMainController.State:: Cant find TutorialStepType= {0} ", step);
    return TutorialStepState.NotStarted;
  }

  // Sets the state of a given step
  public static void SetStepState(TutorialStepType step, TutorialStepState state)
  {

    if(instance.tutorialSteps.ContainsKey(step))
    {
        TutorialStep cachedStep = instance.tutorialSteps[step];
        // Setting a state the step already has is a no-op, so finishing a step twice does not save
        // it twice.
        if(cachedStep.State != state)
        {
          cachedStep.State = state;
          if(state == TutorialStepState.Finished)
          {

            // Save as Finished will save all step on set as Finished even if they were not accomplished
            // They are going to be updated if they are accomplished in this transition
            // Else they are going to be updated when they are first triggered
            if(cachedStep.Model.Save)
            {
              // For a step whose model has the Save flag, its whole set is written as finished and
              // sent.
              instance.SaveAsFinishedStepSet(cachedStep.Model.SetId);
              instance.checkCompleteness();
            }
            // just update the new step
            // and notify finished
            else if(instance.checkCompleteness())
            {
               // Without the Save flag, a finished step reaches the server only when it completes
               // the whole tutorial.
               instance.SaveAllToServer();
            }
           }
        }
     }
     else
     {
       Log.Warning(">>>TutorialMainController.SetStateStep:: Cant find TutorialStepType= {0} ", step);
     }
  }

    public void SaveAllToServer()
    {
      updateJsonData();
      updateTutorialToServer();
    }

    /// <summary>
    /// Copies each step's state as an int under its step ID and each action's progress under its
    /// action ID.
    /// </summary>
    void updateJsonData()
    {
     foreach(TutorialStep value in tutorialSteps.Values)
      {
        // update step user data
        _userSteps[value.Model.Id] = (int)value.State;

        // update actions user data
        Dictionary< UserActionEventType , TutorialUserAction > actions = value.Actions;
        foreach(TutorialUserAction action in actions.Values )
        {
          _userActions[action.Model.Id] = action.Progress;
        }
     }
    }

    /// <summary>
    /// Writes every step of the set into the JSON as Finished, with its actions at Total, and
    /// writes the other steps' actions with their current progress. In-memory states and progress
    /// are left as they are. A set ID of 0 is treated as no set.
    /// </summary>
    void SaveAsFinishedStepSet(int setId)
    {
      if(setId == 0)
      {
        Log.Warning(">>>TutorialMainController.SaveAsFinishedStepSet:: Set ID is zero, nothing to save");
        return;
      }
      foreach(TutorialStepType key in tutorialSteps.Keys)
      {
        TutorialStep step = tutorialSteps[key];
        if(step.Model.SetId == setId)
        {
          _userSteps[step.Model.Id] = (int)TutorialStepState.Finished;
          // update actions user data
          Dictionary< UserActionEventType , TutorialUserAction > actions = step.Actions;
          foreach(TutorialUserAction action in actions.Values )
          {
            _userActions[action.Model.Id] = action.Model.Total;
          }
        }
        else
        {
          Dictionary< UserActionEventType , TutorialUserAction > actions = step.Actions;
          foreach(TutorialUserAction action in actions.Values )
          {
            _userActions[action.Model.Id] = (int)action.Progress;
          }
        }
      }
      // The cascade runs only after every set action has been written, and the send happens last,
      // so it carries both.
      foreach(TutorialStepType key in tutorialSteps.Keys)
      {
        if(tutorialSteps[key].Model.SetId != setId)
          continue;
        foreach(TutorialUserAction action in tutorialSteps[key].Actions.Values )
        {
          cascadeFinishUpdateUserActions(key, action.Model.ActionType);
        }
      }
      updateTutorialToServer();
    }

    /// <summary>
    /// For each other step that shares the event type, is not already at its total in memory and is
    /// outside the source's set, the saved value is raised to min(source total, target total) when
    /// its progress is below the source total. Example: source total 3 and target progress 1 with
    /// total 5 writes 3; a target total of 2 writes 2. Only the JSON is changed.
    /// </summary>
    private void cascadeFinishUpdateUserActions(TutorialStepType sourceStepType, UserActionEventType userEventType)
    {
      TutorialStep source = tutorialSteps[sourceStepType];
      foreach(TutorialStepType key in tutorialSteps.Keys)
      {
          if(sourceStepType == key)
            continue;

          TutorialStep target = tutorialSteps[key];
          if(target.Contains(userEventType))
          {
            // Targets already complete in memory, or finished with the source's set, are left alone.
            if(target.Progress(userEventType) == target.Total(userEventType) || target.Model.SetId == source.Model.SetId)
              continue;
            if(target.Progress(userEventType) < source.Total(userEventType))
            {
               int total = Math.Min(source.Total(userEventType), target.Total(userEventType));
              _userActions[target.Actions[userEventType].Model.Id] = total;
            }
          }
      }
    }

    /// <summary>
    /// Starts a download for each step image with a non-empty URL and a null callback, without
    /// waiting for any of them.
    /// </summary>
    public static void PreloadTutorialImages()
    {
      // In principle we do not want to sequentially preload, we want them in parallel
      // however we want them to be in the cache before we need to use them
      // so we ask for the to be downloaded and cached
      // but we do not care about being notified of its progress
      List<GameDataModel.Models.GameTutorialStepDataModel> allStepsData = GameDataModelController.TutorialStepData.GetAllModels();

      for (int cont = 0; cont < allStepsData.Count; cont++)
      {
          GameDataModel.Models.GameTutorialStepDataModel data = allStepsData[cont];
          if(!string.IsNullOrEmpty(data.ImgUrl))
          {
            RemoteTextureCache.DownloadAndSave(RemoteSpriteLoader.GetSpriteURL(data.ImgUrl, SpriteLoader.Type.TutorialInstruction), null);
          }
      }
    }

    // Will connect module to Controller
    // This way Controller will know of modules existence
    // and will not process further events until they are acomplished
    public static void UnsubscribeModule(BaseTutorialModule module)
    {
      // This is not guarded by isCompleted, so modules can always detach.
      module.Unsubscribe(instance.onUserAction);
    }

    /// <summary>
    /// Skipped once the tutorial is complete. Otherwise the module's event source is linked to
    /// onUserAction, and accomplished but unfinished steps are raised again so that the new module
    /// hears about them.
    /// </summary>
    public static void SubscribeModule(BaseTutorialModule module)
    {
        if(instance.isCompleted)
          return;

        module.Subscribe(instance.onUserAction);
        instance.triggerUnfinished();
    }

   /// <summary>
   /// This is a no-op once the tutorial is complete, and Unsubscribe is too, so receivers added
   /// before completion stay in the notifier.
   /// </summary>
   public static void Subscribe(Action<TutorialStepType> receiver)
   {
      if(instance.isCompleted)
          return;
      instance.notifier.Subscribe(receiver);
   }

   public static void Unsubscribe(Action<TutorialStepType> receiver)
   {
      if(instance.isCompleted)
          return;
      instance.notifier.Unsubscribe(receiver);
   }

   /// <summary>
   /// Events are queued rather than handled at once; the queue passes them to onUserAction.
   /// </summary>
   public static void RaiseUserAction(UserActionEventType userEventType)
   {
     if(instance.isCompleted)
          return;
     Log.InfoNoTrace(">>>TutorialMainController.RaiseUserAction:: UserActionEventType = {0} ", userEventType);
     instance.actionQueue.Enqueue(userEventType);
   }

  // Listener, update logic internally
  private void onUserAction (UserActionEventType userEventType)
   {
    if(!isCompleted)
    {
      foreach(TutorialStepType key in tutorialSteps.Keys)
      {
        TutorialStep step = tutorialSteps[key];

        if(step.Contains(userEventType))
        {
          // Adds one step of progress per event, but only while the action is below its total.
          if(step.Progress(userEventType) != step.Total(userEventType))
            step.AddProgress(userEventType, 1);

          if(step.isAccomplished)
          {
            // Raised only when the step is neither Finished nor Started. A step still NotStarted
            // after being accomplished is raised again by every matching event.
            if(step.State != TutorialStepState.Finished && step.State != TutorialStepState.Started)
            {
              stepsToRaise.Enqueue(step);
            }
          }
        }
      }
      // raise all enqued Steps
      while(stepsToRaise.Count > 0)
      {
        raiseEventfor(stepsToRaise.Dequeue());
      }
    }
  }

  private void triggerUnfinished()
  {
    // Unlike onUserAction, this also raises accomplished steps that are Started, since only
    // Finished steps are excluded.
    if(!isCompleted)
    {
      foreach(TutorialStepType key in tutorialSteps.Keys)
      {
        TutorialStep step = tutorialSteps[key];

        // start those that were accomplished but not finished
        if(step.isAccomplished && !step.isCompleted)
        {
          raiseEventfor(step);
        }
      }
    }
  }

  /// <summary>
  /// Subscribers receive the step's type, not the step object.
  /// </summary>
  private void raiseEventfor(TutorialStep step)
  {
     notifier.RaiseEvent(step.Model.Type);
  }

  // DEBUG
  public void CleanTutorial()
  {
    // The new JSON maps are attached to _userData only by the next updateTutorialToServer; the
    // completion flag is left unchanged.
    tutorialSteps.Clear();
    tutorialStepsByIDRef.Clear();
    tutorialStepsByGroup.Clear();

    _userData = new JsonData();
     _userSteps = new JsonData();
     _userActions = new JsonData();
  }
}

/// <summary>
/// MonoBehaviour base for tutorial screens: it removes itself when its work is done, registers with
/// the controller while enabled and forwards the user actions it raises.
/// </summary>
public abstract class BaseTutorialModule : MonoBehaviour
{
  // FIELDS
  private TutorialModuleEventCBC _notifier;
  /// <summary>
  /// Keeps OnEnable and OnDisable from subscribing or unsubscribing twice.
  /// </summary>
  private bool _isRegistered = false;

  // PROPERTIES
  protected abstract int AreaID { get; }

   // METHODS
  protected BaseTutorialModule ()
    { }

  /// <summary>
  /// Subclasses extend AfterAwake rather than this method; if a subclass overrides it, it must call
  /// the base version to keep the completion checks.
  /// </summary>
  protected virtual void Awake ()
  {
     if (TutorialMainController.IsTutorialCompleted)
    {
      Log.InfoNoTrace (">>>BaseTutorialModule.Awake:: Tutorial Is Complete. I'm no longer needed. =(");
      // IT BETTER NOT BE REACHED, its left for safety
      Destroy (gameObject);
      return;
    }

    if(TutorialMainController.IsGroupCompleted(AreaID))
    {
      Log.InfoNoTrace (">>>BaseTutorialModule.AfterAwake:: Tutorial Is Complete for this Group. I'm no longer needed. =(");
      // IT BETTER NOT BE REACHED, its left for safety
      Destroy (gameObject);
      return;
    }
    AfterAwake();
  }

  protected abstract void OnTutorialNotification(TutorialStepType type);

  /// <summary>
  /// The notifier is created on the first enable, so it exists before the controller subscribes to
  /// it.
  /// </summary>
  private void OnEnable ()
    {
      if (!_isRegistered)
        {
          if (_notifier == null)
            {
              _notifier = gameObject.EnsureComponent<TutorialModuleEventCBC>();
            }

          // Subscribing to notifications first means the handler is already registered when
          // SubscribeModule calls triggerUnfinished.
          TutorialMainController.Subscribe(OnTutorialNotification);
          TutorialMainController.SubscribeModule(this);
          _isRegistered = true;
        }
    }

  private void OnDisable ()
  {
    if (_isRegistered)
    {
      TutorialMainController.Unsubscribe(OnTutorialNotification);
      TutorialMainController.UnsubscribeModule(this);
      _isRegistered = false;
    }
  }

  /// <summary>
  /// Unsubscribes whatever the registration flag says.
  /// </summary>
  private void OnDestroy ()
  {
    TutorialMainController.Unsubscribe(OnTutorialNotification);
    TutorialMainController.UnsubscribeModule(this);
  }

  // Receivers to connect this module as "transmitter"
  // so Controller can subscribe to this module, and also
  // this module can send information to the controller
  public void Subscribe(Action<UserActionEventType> receiver)
  {
    // Before the first OnEnable there is no notifier, and the receiver is silently dropped.
    if(_notifier != null)
      _notifier.Subscribe(receiver);
  }

  public void Unsubscribe(Action<UserActionEventType> receiver)
  {
    if(_notifier != null)
      _notifier.Unsubscribe(receiver);
  }

  /// <summary>
  /// Requires OnEnable to have run, because _notifier is null until then.
  /// </summary>
  protected void RaiseEvent(UserActionEventType userEvent)
  {
    _notifier.RaiseEvent(userEvent);
  }



  // To be extended
  protected virtual void AfterAwake ()
  {}
}

/// <summary>
/// Event component carrying UserActionEventType values from a module to the controller.
/// </summary>
public class TutorialModuleEventCBC : ParamEventCBC<UserActionEventType>{}
}

/*
 * Drives one dungeon marker on the region map: it works out whether the dungeon is locked, in
 * progress or completed, draws that through the landmark controller, and decides what a tap does.
 * DisplaySelf reads the dungeon's neighbours and events from game data. When the user profile
 * flags this dungeon as just completed or newly unlocked, it clears the flag and plays a delayed
 * transition animation. Taps pass through OnTouchAsync, which checks the shared button group and
 * the team size before handing off to the delegate in _onClickAction. That delegate is either the
 * normal encounter dialog, a tutorial flow that starts a chosen dungeon event on the server, or a
 * no-op.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.Models;
using static ServerUtilities;

public class DungeonController : MapEventPointController
{
    [SerializeField]
    private DungeonLandmarkController _landmarkController;
    [SerializeField]
    private DungeonTransitionAnimationsController _transitionAnimationsController;
    [SerializeField]
    private float _delayForFirstUnlock = 3f;
    [SerializeField]
    private float _delayForComplete = 6f;
    /// <summary>
    /// Dungeon IDs taken from this dungeon's game-data entry in DisplaySelf. _prevDungeonID is used
    /// to name the dungeon that must be played first in the locked tooltip.
    /// </summary>
    private string _prevDungeonID;
    private string _nextDungeonID;
    /// <summary>
    /// Refreshed on every tap and compared to decide whether the deck is too large to enter.
    /// </summary>
    private int _teamSize;
    private GameUserLevelModel _UserLevelData;

    /// <summary>
    /// Current display state. After the unlock animation it is left at UPDATED rather than
    /// IN_PROGRESS; taps treat that as unlocked because only LOCKED is blocked.
    /// </summary>
    private DungeonStates _dungeonState;
    public DungeonStates DungeonState { get { return _dungeonState; } set { _dungeonState = value; } }

    /// <summary>
    /// Tap behaviour for an unlocked dungeon. Awake sets it to NormalOnTouchAsync, and the Switch
    /// methods and SelectDungeonEvent replace it.
    /// </summary>
    private Action<Action> _onClickAction;
    private List<GameDungeonEventModel> _dungeonEventsList;
    public List<GameDungeonEventModel> DungeonEventsList { get { return _dungeonEventsList; } }

    /// <summary>
    /// Event started by the tutorial flow. Only SelectDungeonEvent sets it, so that call must come
    /// before a tutorial tap.
    /// </summary>
    private GameDungeonEventModel _selectedTutorialDungeon;

    public DungeonLandmarkController LandmarkController 
    { 
        get 
        { 
            return _landmarkController; 
        } 
    }

    public string NextDungeonID
    {
        get
        {
            return _nextDungeonID;
        }
    }

    public string PrevDungeonID
    {
        get
        {
            return _prevDungeonID;
        }
    }

    public float DelayForFirstUnlock
    {
        get
        {
            return _delayForFirstUnlock;
        }
    }

    public float DelayForComplete
    {
        get
        {
            return _delayForComplete;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Taps open the encounter preparation dialog until a tutorial switches the handler.
        _onClickAction = NormalOnTouchAsync;
    }

	public override void DisplaySelf()
	{
        base.DisplaySelf();
        // The base call must come first, and _eventID must exist in the dungeon table. The IDs are
        // stored as strings for later lookups in EventPoint.
        _prevDungeonID = GameDataModelController.Dungeon[_eventID].PrevDungeonID.ToString();
        _nextDungeonID = GameDataModelController.Dungeon[_eventID].NextDungeonId.ToString();

        _dungeonEventsList = new List<GameDungeonEventModel>();
        // Events are loaded before the state is worked out, since checkIfLocked scans this list.
        _dungeonEventsList = GameDataModelController.DungeonEvent.GetAllModelsByDungeonID(_eventID);

        // A dungeon just finished is first shown as in progress. After _delayForComplete seconds
        // (6 by default) it becomes COMPLETED and the completion animation plays. Clearing the
        // profile flag keeps the animation from replaying on the next display.
        if (_eventID == Singleton<UserProfileManager>.instance.UserProfile.completedDungeonID)
        {
            Singleton<UserProfileManager>.instance.UserProfile.completedDungeonID = string.Empty;
            _dungeonState = DungeonStates.IN_PROGRESS;
            DelayedChangeOfState(DungeonStates.COMPLETED, DungeonStates.COMPLETED, _delayForComplete);
        }
        else
        {
            // A newly unlocked dungeon is shown locked. After _delayForFirstUnlock seconds (3 by
            // default) it moves to UPDATED while the locked-to-in-progress animation plays.
            if (_eventID == Singleton<UserProfileManager>.instance.UserProfile.newDungeonID)
            {
                Singleton<UserProfileManager>.instance.UserProfile.newDungeonID = string.Empty;
                _dungeonState = DungeonStates.LOCKED;
                DelayedChangeOfState(DungeonStates.UPDATED, DungeonStates.IN_PROGRESS, _delayForFirstUnlock);
            }
            else
            {
                setDungeonState();
            }
        }

        // Draws the starting state at once; the delayed coroutines redraw it later.
        _landmarkController.DisplayLandmark(_eventName, _dungeonState);
    }

	/// <summary>
	/// dungeonState is what the dungeon becomes after the delay, and animationState picks which
	/// transition container plays. Only UPDATED and COMPLETED targets do anything beyond storing
	/// the state.
	/// </summary>
	public void DelayedChangeOfState(DungeonStates dungeonState, DungeonStates animationState, float delay)
	{
		StartCoroutine(delayedChangeOfState(dungeonState, animationState, delay));
	}

	private IEnumerator  delayedChangeOfState(DungeonStates dungeonState, DungeonStates animationState, float delay)
	{
        yield return new WaitForSeconds(delay);
        _dungeonState = dungeonState;
        // UPDATED redraws the landmark immediately, alongside the animation. COMPLETED waits for
        // the animation to finish and redraws in changeState.
        switch(dungeonState)
        {
            case DungeonStates.UPDATED:
                _transitionAnimationsController.DisplayAnimationToState(animationState);
                _landmarkController.DisplayLandmark(_eventName, _dungeonState);
                break;
            case DungeonStates.COMPLETED:
                _transitionAnimationsController.DisplayAnimationToState(animationState, changeState);
                break;
        }
	}

    /// <summary>
    /// Completion callback for the finish animation: shows the final landmark and hides the
    /// transition containers.
    /// </summary>
    private void changeState()
    {
        _landmarkController.DisplayLandmark(_eventName, _dungeonState);
        _transitionAnimationsController.DisableAll();
    }

    public override void OnTouchAsync(Action callback=null)
    {
        // A false StartHandler means the button group did not start this tap, so the tap is
        // dropped and only the callback runs.
        if (!_buttonGroup.StartHandler())
        {
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            _teamSize = Singleton<UserProfileManager>.instance.UserProfile.characterInventory.Count;
            _UserLevelData = GameDataModelController.UserLevel[Singleton<UserProfileManager>.instance.UserProfile.stats.level];

            // With too many characters the dungeon cannot be entered. For example, 12 characters
            // against a MaxReserve of 10 asks the player to remove 2, and OK opens the deck dialog
            // to do it.
            if (_teamSize > _UserLevelData.MaxReserveAvailable)
            {
                int toRemove = _teamSize - _UserLevelData.MaxReserve;
                string message = Singleton<LocalizationManager>.instance.Get("ui_error_deckSize", new object[] { _teamSize.ToString(), _UserLevelData.MaxReserve.ToString(), toRemove.ToString() });

                HeavySingleton<BBFrontend>.instance.PushPopupDialog(
                    BBPopupDialogController.CreateOkDataModel(
                        Singleton<LocalizationManager>.instance.Get("ui_error_deckSize_title"),
                        message,
                        () =>
                        {
                            HeavySingleton<BBFrontend>.instance.PushFrontendDialog(
                                BBDeckDialogController.CreateDataModel(Singleton<UserProfileManager>.instance.UserProfile));
                        },
                        "ui_button_ok"
                    ),
                    c =>
                    {
						// Runs when the popup is done, releasing the button group before the
						// callback.
						_buttonGroup.StopHandler();
                        if(callback != null)
                        {
                            callback();
                        }
                    }
                );
            }
            else
            {
                // A locked dungeon shows a tooltip naming the previous dungeon's localized title
                // instead of opening anything.
                if (_dungeonState == DungeonStates.LOCKED)
                {
                    string previousEventName = GameDataModelController.EventPoint.GetModel(_prevDungeonID).KeyName;
                    string tooltipText = Singleton<LocalizationManager>.instance.Get("ui_lineal_progression_locked", new object[] {Singleton<LocalizationManager>.instance.Get(previousEventName)});
                    ShowTooltip(tooltipText);
                    _buttonGroup.StopHandler();
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    // Unlocked taps go to whichever handler was last chosen. That handler must
                    // call StopHandler and the callback.
                    _onClickAction(callback);
                }
            }
        }
    }

    /// <summary>
    /// Pans the region camera onto this marker, then opens the multiple-encounter preparation
    /// dialog for all of this dungeon's events. nextEventAvailable is passed as null.
    /// </summary>
    private void NormalOnTouchAsync(Action callback)
    {
        GameDungeonEventModel nextEventAvailable = null;
        DialogController.DataModel model = null;
        CameraAnimation cameraAnimation = _regionManager.regionCamera.GetComponent<CameraAnimation>();
        // The target y is scaled by 1.2: a marker at local y 10 puts the camera at y 12.
        cameraAnimation.TargetPosition = new Vector3(
            transform.localPosition.x, 1.2f * transform.localPosition.y, transform.localPosition.z);

        cameraAnimation.StartAnimWithDelayedCallback(() =>
        {
            model = BBMultipleEncounterPreparationDialogController.CreateDataModel(
                Singleton<UserProfileManager>.instance.UserProfile,
                GameDataModelController.DungeonEvent.GetAllModelsByDungeonID(_eventID),
                _eventName,
                nextEventAvailable);
            // The button group stays busy while the dialog is open. Closing the dialog resets the
            // camera, stops the handler and runs the callback.
            HeavySingleton<BBFrontend>.instance.PushFrontendDialog(model,
                c =>
                {
                    _regionManager.regionCamera.GetComponent<CameraAnimation>().Reset();
                    _buttonGroup.StopHandler();
                    if(callback != null)
                    {
                        callback();
                    }
                });
        });
    }

    /// <summary>
    /// Completed in the game data wins. Otherwise the dungeon is locked until the player has
    /// progress in at least one of its events.
    /// </summary>
    private void setDungeonState()
    {
        if(GameDataModelController.Dungeon[_eventID].IsCompleted)
        {
            _dungeonState = DungeonStates.COMPLETED;
        }
        else
        {
            if(checkIfLocked())
            {
                _dungeonState = DungeonStates.LOCKED;
            }
            else
            {
                _dungeonState = DungeonStates.IN_PROGRESS;
            }
        }
    }

    /// <summary>
    /// Returns false as soon as any event of this dungeon has an entry in the profile's
    /// dungeonEventProgression. An empty event list counts as locked.
    /// </summary>
    private Boolean checkIfLocked()
    {
        UserProfile userProfile = Singleton<UserProfileManager>.instance.UserProfile;
        Boolean locked = true;
        foreach(GameDungeonEventModel dungeonEvent in _dungeonEventsList)
        {
            if (userProfile.dungeonEventProgression.ContainsKey(dungeonEvent.Id))
            {
                locked = false;
                break;
            }
        }
        return locked;
    }

    public void SwitchToNormalTouch()
    {
        _onClickAction = NormalOnTouchAsync;
    }

    public void SwitchToEmptyTouch()
    {
        _onClickAction = EmptyTutorialOnTouchAsync;
    }

    public void SwitchToTutorialTouch()
    {
        _onClickAction = TutorialOnTouchAsync;
    }

    /// <summary>
    /// Also switches taps to the tutorial flow. Picks the first event whose EventOrder equals
    /// order; if none matches, the earlier selection is kept.
    /// </summary>
    public void SelectDungeonEvent(int order)
    {
        List<GameDungeonEventModel> models = GameDataModelController.DungeonEvent.GetAllModelsByDungeonID(_eventID);
        _onClickAction = TutorialOnTouchAsync;
        foreach (GameDungeonEventModel event_ in models)
        {
            if (event_.EventOrder == order)
            {
                _selectedTutorialDungeon = event_;
                break;
            }
        }
    }

    private void EmptyTutorialOnTouchAsync(Action callback)
    {
        _buttonGroup.StopHandler();
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Starts the tutorial request and releases the button group right away, without waiting for
    /// the server response.
    /// </summary>
    private void TutorialOnTouchAsync(Action callback)
    {
        GoToPuzzleTutorial();
        _buttonGroup.StopHandler();
        if (callback != null)
        {
            callback();
        }
    }

    private void GoToPuzzleTutorial()
    {
        // Without enough local stamina, a popup is shown and the tutorial handler stays in place
        // so the player can tap again.
        if (Singleton<UserProfileManager>.instance.UserProfile.LocalStaminaCount < _selectedTutorialDungeon.StaminaCost)
        {
            string title = Singleton<LocalizationManager>.instance.Get("ui_not_enough_stamina_level_title");
            string content = Singleton<LocalizationManager>.instance.Get("ui_not_enough_stamina_comeback_later");
            HeavySingleton<BBFrontend>.instance.PushFrontendDialog(
                BBPopupDialogController.CreateOkDataModel(title, content, null, "ui_button_ok"));
            SwitchToTutorialTouch();
        }
        else
        {
            // The tutorial battle starts with an empty helper list.
            List<string> tutorialBattleHelpers = new List<string>();
            Singleton<SessionManager>.instance.DungeonEventPointStart (_selectedTutorialDungeon.Id, tutorialBattleHelpers, (PuzzleStartResponse resp) => 
            {
                // Any response disables further taps on this marker. On error, the purchase error
                // handler gets GoToPuzzleTutorial for both of its actions, so it can retry the
                // same start.
                SwitchToEmptyTouch();
                if (resp.error != null)
                {
                    Log.ErrorNoTrace ("DungeonController: GoToPuzzleTutorial Error");                    
                    BBPurchaseController.HandlePurchaseError(resp.error, GoToPuzzleTutorial, GoToPuzzleTutorial);
                }
                else
                {
                    // On success the profile records this dungeon event as the current map level.
                    // The encounter rewards are replaced with the server's before the battle scene
                    // loads.
                    Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.DungeonEventId = _selectedTutorialDungeon.Id;
                    Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.type = MapLevelState.Type.DungeonEvent;
                    Singleton<UserProfileManager>.instance.UserProfile.encounterRewards.Clear();                
                    Singleton<UserProfileManager>.instance.UserProfile.encounterRewards.AddRange(resp.rewards);                        
                    SceneTransitionManager.PushToScene (SceneTransitionManager.Scene.BBPuzzleBattle);
                }
            });
        }
    }
}

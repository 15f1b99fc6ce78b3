/*
 * Drives the main map scene once initialization reaches the online-ready state. It picks the
 * region from the user profile, then either reuses the map already in the scene (region 1) or
 * swaps in a region prefab loaded from an asset bundle. loadMap attaches the map, moves the events
 * button group into the HUD and asks RegionEventPointsManager to build zone dictionaries, which
 * then calls back into loadZonesAndEvents. On transition in it pushes the HUD layout and runs the
 * current prep-screen delegate; on transition out it pops that layout and removes the button
 * group.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using Tutorial;
using GameDataModel;
using GameDataModel.Models;
using UnityEngine;

//Main Controller of the Regions, In charge of all the components in the main map scene
public class RegionController : SceneController
{

	/// <summary>
	/// Delegate run at the end of OnBeginTransitionIn; the Switch methods swap it between
	/// PushPrepScreen and a no-op.
	/// </summary>
	private Action _doPushPrepScreen;

    [SerializeField] 
    private MapTutorialModule _mapTutModule;

	[SerializeField] 
	private GameObject _map;

	[SerializeField] 
	private Camera _camera;

    [SerializeField]
    private bool _hideLockedZonesLandmarks = true;

    private HudController.Layout _currentLayout = HudController.Layout.Map;
	
	[SerializeField] 
	private GameObject _regionUnlockAnimPrefab;

	#region PROPERTIES

	public Camera regionCamera
	{
		get{ return _camera;}
	}
	
	#endregion

    [SerializeField]
    private RegionEventsController _regionEventsController;

    [SerializeField] 
    private GameObject _chestRewardSpriteAnim;

    /// <summary>
    /// Static so other components can reach it; it is filled from this object's children in Init.
    /// </summary>
    public static GameObjectPool particlesPool;

    /// <summary>
    /// Snapshot of the level when Init runs, compared against the live level in
    /// UserLevelUpTutorial.
    /// </summary>
    private int _userLevel;
    private int _regionId;
    private GameObject _overlay;
    private GameObject _animationContainer;
    private List<FogController> _unlockedFogsList;
    
    // Use this for initialization
	protected override void Awake()
	{
		// A delegate chosen through a Switch method before Awake is kept rather than reset to the
		// default.
		if (_doPushPrepScreen == null) {
			_doPushPrepScreen = PushPrepScreen;
		}

        base.Awake();
	}

	void Start()
	{
		// Init is deferred until the online-ready state, because it reads the user profile and
		// game data.
		InitializationManager.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () => {
			
			Init();
			
		});
	}

	public void Init()
	{
		particlesPool = GetComponentInChildren<GameObjectPool> (); 

		_userLevel = UserProfileManager.instance.UserProfile.stats.level;

        // A stored region of 0 means none was chosen yet, so it falls back to the region id in the
        // map level state.
        if (UserProfileManager.instance.UserProfile.currentRegion == 0) {
            UserProfileManager.instance.UserProfile.currentRegion = int.Parse (UserProfileManager.instance.UserProfile.mapLevelState.regionId);
        }

        _regionId = UserProfileManager.instance.UserProfile.currentRegion;

        var nextUnlockedRegion = RegionUnlockManager.GetNextRegionID ();
        // When a later region is reachable, this sets skipAnimation to true, and only the first
        // time it finds the flag false.
        if (nextUnlockedRegion  > _regionId) {
            if (UserProfileManager.instance.UserProfile.skipAnimation == false) {
                _regionId = UserProfileManager.instance.UserProfile.currentRegion;
                UserProfileManager.instance.UserProfile.skipAnimation = true;
            }
		}

		// Region 1 uses the map already in the scene; any other region destroys it and loads its
		// prefab, with an empty placeholder standing in meanwhile.
		if (_regionId != 1 ) {
			BBFrontend.instance.ShowLoadingPopup (String.Empty);
			Destroy(_map);
			_map = new GameObject();
			GameRegionModel regionModel = GameDataModelController.Region.GetModel(_regionId);

            // The callback runs loadMap and then hides the loading popup, whether the load failed
            // or not.
            HeavySingleton<AssetBundleManager>.instance.InstantiatePrefab<GameObject>(regionModel.Prefab, delegate(Exception e, AssetBundleManager.IAssetBundleReference b, GameObject map) {
                loadMap(e, b, map);
                BBFrontend.instance.ClearLoadingPopup();
            });
		} else {
			loadMap (null, null, _map);
		}

        SceneTransitionManager.readyToTransitionIn = true;
        
        TutorialMainController.RaiseUserAction(UserActionEventType.UAET_EnterMap);
	}

    private void CloseEndRegionDialog()
    {
        BBFrontend.instance.hud.PushLayout(_currentLayout);
    }
	
	public override void OnBeginTransitionIn()
	{
		base.OnBeginTransitionIn();

		// The region id is cast directly to a BGMClipType value, so each region id must match a
		// clip enum value.
		AudioController.PlayBGM((BGMClipType)_regionId);

        //Push Main UI Layout
        BBFrontend.instance.hud.PushLayout(_currentLayout);

		// Rewards are claimed before any prep dialog is pushed.
		UserProfileManager.instance.ClaimRewards();

		if (_doPushPrepScreen != null) {
			_doPushPrepScreen();
		}
	}

	public void SwitchToTutorialPushPrepScreen()
	{
		_doPushPrepScreen = TutorialPushPrepScreen;
	}

	public void SwitchToPushPrepScreen()
	{
		_doPushPrepScreen = PushPrepScreen;
	}

	/// <summary>
	/// Empty on purpose as a delegate target, so switching to it stops any prep dialog opening on
	/// transition in.
	/// </summary>
	private void TutorialPushPrepScreen()
	{
	}

	public void ChangeDefaultLayout(HudController.Layout layout)
	{
		_currentLayout = layout;
	}

	private void PushPrepScreen()
	{

		UserProfile userProfile = UserProfileManager.instance.UserProfile;

		// If both dungeon flags are set, both dialogs are pushed, dungeon first.
		if (userProfile.goToDungeonPrepScreen) {

            GameDungeonEventModel unlockedDungeon = null;
            // An unlocked dungeon is looked up only when the id is non-empty; otherwise the dialog
            // gets null.
            if (userProfile.unlockedDungeonEventID != string.Empty)  {
                unlockedDungeon = GameDataModelController.DungeonEvent[userProfile.unlockedDungeonEventID];
            }

            List<GameDungeonEventModel> arrGameDungeonEventModels = GameDataModelController.DungeonEvent.GetAllModelsByDungeonID (userProfile.mapLevelState.eventPointId);
			
			string locationName = GameDataModelController.EventPoint.GetModel (userProfile.mapLevelState.eventPointId).Name;

			BBMultipleEncounterPreparationDialogController.DataModel dataModel = BBMultipleEncounterPreparationDialogController.CreateDataModel(userProfile, arrGameDungeonEventModels, locationName, unlockedDungeon);
			BBFrontend.instance.PushFrontendDialog (dataModel, null);
		}

		if (userProfile.goToDailyDungeonPrepScreen) {
			
			// Daily dungeons are fetched for the integer day value from TimeUtility plus one.
			List<GameDailyDungeonModel> arrGameDailyDungeonModels = GameDataModelController.DailyDungeon.GetAllModelsByDay ((int)TimeUtility.DayOfWeek + 1);
			
			string locationName = LocalizationManager.instance.Get( "ui_daily_dungeon_event_list_name" );

			BBMultipleEncounterPreparationDialogController.DataModel dataModel = BBMultipleEncounterPreparationDialogController.CreateDataModel (userProfile, arrGameDailyDungeonModels , locationName, null);
			BBFrontend.instance.PushFrontendDialog (dataModel, null);
		}

		// All three flags are cleared whether or not a dialog opened, so a request is consumed on
		// the first transition in; the arena flag is cleared too, though no dialog here handles
		// it.
		userProfile.goToDailyDungeonPrepScreen = false;
		userProfile.goToDungeonPrepScreen = false;
		userProfile.goToArenaPrepScreen = false;

	}
	/// <summary>
	/// Used as a fallback if some call from a main dungeon fails for some reason and it cannot navigate 
	/// back to the region map thus the prep screen push fails
	/// </summary>
	public void ForceOpenPrepScreen()
	{
		// Unlike PushPrepScreen, this ignores the flags and always pushes the main dungeon dialog,
		// then clears all three flags.
		UserProfile userProfile = UserProfileManager.instance.UserProfile;

		GameDungeonEventModel unlockedDungeon = null;
		if (userProfile.unlockedDungeonEventID != string.Empty)  {
			unlockedDungeon = GameDataModelController.DungeonEvent [userProfile.unlockedDungeonEventID];
		}

		List<GameDungeonEventModel> arrGameDungeonEventModels = GameDataModelController.DungeonEvent.GetAllModelsByDungeonID (userProfile.mapLevelState.eventPointId);
		string locationName = GameDataModelController.EventPoint.GetModel (userProfile.mapLevelState.eventPointId).Name;

		BBMultipleEncounterPreparationDialogController.DataModel dataModel = BBMultipleEncounterPreparationDialogController.CreateDataModel(userProfile, arrGameDungeonEventModels, locationName, unlockedDungeon);
		BBFrontend.instance.PushFrontendDialog (dataModel, null);

		userProfile.goToDailyDungeonPrepScreen = false;
		userProfile.goToDungeonPrepScreen = false;
		userProfile.goToArenaPrepScreen = false;
	}

    public override void OnBeginTransitionOut()
    {
        // Coroutines stop before the layout is popped; the pop pairs with the push in
        // OnBeginTransitionIn.
        StopAllCoroutines();
        base.OnBeginTransitionOut();

        //Pop Main UI Layout
        BBFrontend.instance.hud.PopLayout();

        if (_regionEventsController != null && _regionEventsController.buttonGroup != null) {
            BBFrontend.instance.hud.buttonGroup.RemoveSibling (_regionEventsController.buttonGroup);
        }
    }

    public GameObject ChestRewardSpriteAnim
    {
        get{ return _chestRewardSpriteAnim; }
    }

    public Dictionary<string, MapEventPointController> EventPointsDictionary
    {
        get{ 
            return _regionEventsController.EventPointsDictionary;
        }
    }

    public void EnableTouch(bool enabled)
    {
        // Disabling the camera's GameObject turns off the camera, and with it any input that goes
        // through it.
        _camera.gameObject.SetActive(enabled);
    }

    public void UserLevelUpTutorial()
    {
        if (_userLevel < UserProfileManager.instance.UserProfile.stats.level) {
        }
    }
    
    private void loadMap(Exception error, AssetBundleManager.IAssetBundleReference assetBundleReference, GameObject map)
    {
        // On error only a log is written; _map stays the empty placeholder and no events are
        // loaded.
        if (error != null) {
            Debug.LogError(error.ToString());
        } else {
            _map = map;
            // Parenting the map under this controller keeps it in this scene.
            _map.transform.parent = transform;

            var mapController = _map.GetComponent<RegionBundleController>();

            // The old events button group is removed from the HUD before the new map's group
            // replaces it, so groups do not pile up.
            if (_regionEventsController != null && _regionEventsController.buttonGroup != null) {
                
                BBFrontend.instance.hud.buttonGroup.RemoveSibling (_regionEventsController.buttonGroup);
            }

            _regionEventsController = mapController.RegionEventController;
            if (_regionEventsController != null && _regionEventsController.buttonGroup != null) {

                BBFrontend.instance.hud.buttonGroup.AddSibling (_regionEventsController.buttonGroup);
            }

            // Gives the map controller a reference back to this controller.
            mapController.SetBundleRegionController(this);

            // loadZonesAndEvents runs as the callback, after the event point dictionaries for this
            // region exist.
            Singleton<RegionEventPointsManager>.instance.CreateEventsDictionariesByZone(_regionId, loadZonesAndEvents);

            // Region 1 passes a null reference because its map did not come from a bundle.
            if (assetBundleReference != null) {
                HeavySingleton<AssetBundleManager>.instance.FreeAssetBundleMemory(assetBundleReference);
            }
        }
    }

    void loadZonesAndEvents()
    {
        Dictionary<string, bool> zonesStatusDictionary = Singleton<RegionEventPointsManager>.instance.GetZoneStatusDictionary(_regionId);

        foreach (KeyValuePair<string, bool> pair in zonesStatusDictionary) {
            var zoneId = pair.Key;
            var isUnlocked = pair.Value;

            // Each zone's events load with its enabled flag as the unlocked state;
            // _hideLockedZonesLandmarks controls how locked zones show.
            _regionEventsController.LoadMapEventByZone (zoneId, isUnlocked, _hideLockedZonesLandmarks);
        }
    }

}

/*
 * Links map event point objects in a region to event point metadata for each zone. Awake indexes
 * every child MapEventPointController by its EventID. LoadMapEventByZone then gives each matching
 * child its model and hides or shows it. Only the shown points are kept in EventPointsDictionary.
 * RegionControllerReference has to be assigned before loading, because the points are initialised
 * with it.
 */
using UnityEngine;

using System.Collections.Generic;

using BridaFen.Common.Singleton;

using GameDataModel;
using GameDataModel.Models;

public class RegionEventsController: MonoBehaviour {

    /// <summary>
    /// Only holds event points that were displayed by LoadMapEventByZone.
    /// </summary>
    protected Dictionary<string, MapEventPointController> _mapEventPointsControllersById;
	
    private RegionController _regionControllerReference;
    [SerializeField]
	private BBButtonGroupHandler _buttonGroup;
	
    /// <summary>
    /// Every child event point, keyed by EventID, whether shown or not.
    /// </summary>
    protected Dictionary<string, MapEventPointController> _mapEventPointsDictionary;

    public BBButtonGroupHandler buttonGroup {
		get { return _buttonGroup; }
	}
	
    private void Awake() {
        _mapEventPointsDictionary = new Dictionary<string, MapEventPointController>();
        _mapEventPointsControllersById = new Dictionary<string, MapEventPointController>();
		
		MapEventPointController[] containers = transform.GetComponentsInChildren<MapEventPointController>();
		
		foreach (var container in containers) {
            // Dictionary.Add throws ArgumentException if two children share an EventID.
            _mapEventPointsDictionary.Add(container.EventID, container);
		}
	}
	
    public RegionController RegionControllerReference {
        set { _regionControllerReference = value; }
    }
	
	#region MetadataEventPoints Displaying area
	
    #region Main Step - Get and configure all the metadata event points to display
    // Get from the metadata all the EventPoints of the zone 'zoneID'
    // and set each EventPoint in the zone to its corresponding
    // button in the Map
    public void LoadMapEventByZone(string zoneID, bool isUnlocked, bool hideLockedLandmarks) {

        // Gets all Events in  Zone 'zoneID' in Metadata
        Dictionary<string, List<GameEventPointModel>> metadataEventPoints = Singleton< RegionEventPointsManager >.instance.MetadataEventPointsDictionary;
        
        // If a zone has no metadata entry, nothing happens.
        if (metadataEventPoints.ContainsKey(zoneID)) {
            List<GameEventPointModel> events = metadataEventPoints[zoneID];
            
            int eventCount = events.Count;
            for (int i = 0; i < eventCount; ++i) {
                GameEventPointModel gameEventPointModel = events[i];
                
                if (_mapEventPointsDictionary.ContainsKey(gameEventPointModel.Id)) {
                    MapEventPointController mapEventPoint = _mapEventPointsDictionary[gameEventPointModel.Id];

                    mapEventPoint.EventPointModel = gameEventPointModel;
                    // Initialised with the current region reference, which stays null if
                    // RegionControllerReference was never set.
                    mapEventPoint.Initialize(_regionControllerReference, _buttonGroup);

                    // A point is hidden only when its zone is locked and the caller wants locked
                    // landmarks hidden. Otherwise it is shown, even in a locked zone.
                    if (!isUnlocked && hideLockedLandmarks) {
                        disableMapEventPoint(mapEventPoint);
                    }
                    else {
                        displayMapEventPoint(mapEventPoint);
                        addEventToIDsDict(gameEventPointModel.Id, mapEventPoint);
                    }
                }
                else {
                    // A metadata event with no matching map object is logged and skipped, and the
                    // loop continues.
                    Debug.LogError(" Warning: The metadata event " + gameEventPointModel.Id + " is not present in the map");
                }
            }
        }
	}
    
    public Dictionary<string, MapEventPointController> EventPointsDictionary {
        get { return _mapEventPointsControllersById; }
    }
	
    
    protected void disableMapEventPoint(MapEventPointController mepController) {
        mepController.HideSelf();
    }
	
    protected void displayMapEventPoint(MapEventPointController mepController) {
        mepController.DisplaySelf();
    }
    
    protected void addEventToIDsDict(string eventID, MapEventPointController mepController) {
        // On a duplicate id the first controller is kept and later ones are ignored.
        if (!_mapEventPointsControllersById.ContainsKey(eventID)) {
            _mapEventPointsControllersById.Add(eventID, mepController);
        }
    }
    #endregion Main Step - Get and configure all the metadata event points to display
    
    /// <summary>
    /// Starts from the saved zone id and scans that region's event history. When a completed
    /// entry's id starts with three digits larger than the current value, the whole id, parsed as
    /// an int, becomes the new value. For example, with zone "101", a completed entry "102005" has
    /// prefix 102 &gt; 101, so the value becomes 102005.
    /// </summary>
    private string getLastZonePlayed() {
		string regionID = Singleton< UserProfileManager >.instance.UserProfile.mapLevelState.regionId;
		int zoneID = int.Parse( Singleton< UserProfileManager >.instance.UserProfile.mapLevelState.zoneId );
		
		RegionHistory regionHistory = Singleton< UserProfileManager >.instance.UserProfile.userProgression[ regionID ];
		foreach (KeyValuePair< string, EventPointHistory > entry in regionHistory.eventPointHistory) {

            if (entry.Value.timesCompleted != 0 && int.Parse(entry.Value.id.Substring(0, 3)) > zoneID) {
                zoneID = int.Parse(entry.Value.id);
            }
		}
        
		return zoneID.ToString();
	}
	
	#endregion MetadataEventPoints Displaying area
}

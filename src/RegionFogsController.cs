/*
 * Keeps the fog patches under this object, keyed by GameObject name. Depending on zone lock state
 * and a display flag, it unlocks the fog for a zone. It also returns fog controllers for the zones
 * listed in the game data model.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using GameDataModel;

public class RegionFogsController: MonoBehaviour {
	
	private Dictionary< string,FogController > fogsDictionary;
	
	private void Awake() {
		createFogsDictionary();
	}
	
	private void createFogsDictionary() {
		fogsDictionary = new Dictionary< string,FogController >();
		// Keys are GameObject names, so each fog object must be named after its zone id. Duplicate
		// names make Add throw.
		FogController[] fogs = transform.GetComponentsInChildren< FogController >();
		
		foreach ( var fog in fogs ) {
			fogsDictionary.Add( fog.name, fog.GetComponent<FogController>() );
		}
	}
	
    public void LoadMapFog(string zoneID, bool enabled, bool showFogsForLockedZone) {
		try {
            // A fog stays only when the zone is locked and fogs for locked zones are to be shown.
            // In every other case it is unlocked.
            if (enabled || !showFogsForLockedZone) {
                fogsDictionary[zoneID].UnLock();       
            }
		} catch (Exception e) {
			// A zone id with no fog of that name ends up here as a KeyNotFoundException. It is
			// logged and not rethrown.
			Debug.LogError("The number of zones in the TMX doesn't match the number of zone in the Metadata. " + e);
		}
	}
	
	public FogController GetFogController(string fogID)
	{
		// Throws KeyNotFoundException for an unknown id.
		return this.fogsDictionary[fogID];
	}
	
	public List<FogController> CheckUnlockedFogs(int prevLevel, int currentLevel)
	{
		List<FogController> fogs = new List<FogController>();
		
		try {
			List<GameDataModel.Models.GameZoneModel> zones = GameDataModelController.Zone.GetAllModels();
			
			for (int i = 0; i < zones.Count; i++) {
				
				// Fogs are added in the order of the zone models. A zone with no fog stops the
				// loop, and the fogs gathered so far are still returned.
				fogs.Add(this.fogsDictionary[zones[i].Id]);
				
			}
		} catch (Exception e) {

			Debug.LogError( "The number of zones in the TMX doesn't match the number of zone in the Metadata. " + e );
		}
		
		return fogs;
	}
}

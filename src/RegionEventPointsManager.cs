/*
 * Caches the event points of a single region grouped by zone id, rebuilding the cache only when a
 * different region is asked for, and answers zone queries straight from the game data.
 * RegionController calls CreateEventsDictionariesByZone with a callback and then reads zone status
 * to load each zone's events.
 */
using System;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.Models;

public class RegionEventPointsManager : Singleton<RegionEventPointsManager>
{
    /// <summary>
    /// Maps a zone id to that zone's event point models, in the order the game data returned them.
    /// </summary>
    private Dictionary<string, List<GameEventPointModel>> metadataEvenPointsDictionary = new Dictionary<string, List<GameEventPointModel>>();	
    private bool dictinariesCreated = false;
    private int regionDictionaryID;
	
	public void CreateEventsDictionariesByZone (int regionID, Action cb)
	{
		// The cache is reused only for the same region; the callback runs synchronously either
		// way, after any rebuild.
		if (dictinariesCreated && regionDictionaryID == regionID) {
            cb.Invoke ();
		} else {		
            createEventPointDictionariesByZone (regionID);
			regionDictionaryID = regionID;
			dictinariesCreated = true;
            cb.Invoke ();
		}

	}

	/// <summary>
	/// Maps each zone of the region to its IsEnabled flag; a region with no zones gives an empty
	/// dictionary, and duplicate zone ids make Add throw.
	/// </summary>
	public Dictionary<string, bool> GetZoneStatusDictionary (int regionId )
	{
		Dictionary<string, bool> zonesStatusDictionary = new Dictionary<string, bool>();

		List<GameZoneModel> zoneModels = GameDataModelController.Zone.GetAllModels();

        for (int i = 0; i < zoneModels.Count; i++) {
            if (regionId == zoneModels[i].RegionId) {
                bool isActive = false;  

                if (zoneModels[i].IsEnabled) {
                    isActive = true;
                }

                zonesStatusDictionary.Add(zoneModels[i].Id, isActive);
            }
        }

		return zonesStatusDictionary;
	}

	/// <summary>
	/// Returns the ids of all enabled zones in any region.
	/// </summary>
	public List<string> GetUnlockedZonesList (int userLevel)
	{
		List<string> unlockedZonesList = new List<string>();

		List<GameZoneModel> zoneModels = GameDataModelController.Zone.GetAllModels();

		for (int i = 0; i < zoneModels.Count; i++)
		{
			if ( zoneModels[i].IsEnabled )
			{
				unlockedZonesList.Add(zoneModels[i].Id);
			}
		}
		
		return unlockedZonesList;
	}

	public Dictionary<string, List<GameEventPointModel>> MetadataEventPointsDictionary
	{
		get { return metadataEvenPointsDictionary; }
	}

    private void createEventPointDictionariesByZone (int regionID)
    {
        // Clearing first makes sure event points from a previously cached region do not remain.
        metadataEvenPointsDictionary.Clear ();
        List<GameEventPointModel> arrEventModels = GameDataModelController.EventPoint.GetAllModelsByRegion (regionID.ToString());
        int length = arrEventModels.Count;

        for (int i = 0; i < length; i++) {

            GameEventPointModel eventModel = arrEventModels [i];
            string zoneId = eventModel.Zone.Id;

            if (metadataEvenPointsDictionary.ContainsKey (zoneId)) {
                metadataEvenPointsDictionary [zoneId].Add (eventModel);
            } else {
                // The first event seen for a zone creates that zone's list.
                metadataEvenPointsDictionary.Add (zoneId, new List<GameEventPointModel> ());
                metadataEvenPointsDictionary [zoneId].Add (eventModel);
            }
        }
    }
	
}

/*
 * Works out region ids from the user's dungeon progress by walking from a dungeon event to its
 * parent dungeon's event point, then to its zone and region.
 */
using UnityEngine;
using BridaFen.Common.Singleton;
using GameDataModel;

public class RegionUnlockManager : MonoBehaviour
{
    public static int GetNextRegionID ()
	{

        // A null or empty unlocked id falls back to the region in the map level state. The id must
        // parse as an integer or Convert.ToInt32 throws.
        if (UserProfileManager.instance.UserProfile.unlockedDungeonEventID != null && UserProfileManager.instance.UserProfile.unlockedDungeonEventID != string.Empty)
        {
            int dungeonModelID = System.Convert.ToInt32(UserProfileManager.instance.UserProfile.unlockedDungeonEventID);
            // A parent dungeon id of 0 or less means no event point to follow, so the map level
            // state region is used.
            int parentDungeonID = GameDataModelController.DungeonEvent[dungeonModelID].DungeonId;

            if (parentDungeonID > 0) {
                // Example: dungeon event 12 with DungeonId 5 goes to event point 5, whose zone,
                // say 3, supplies the region id.
                int zoneID = GameDataModelController.EventPoint[parentDungeonID].ZoneId;
                return GameDataModelController.Zone[zoneID].RegionId;
            }
            else {
                return int.Parse(UserProfileManager.instance.UserProfile.mapLevelState.regionId);
            }
        }
        else
        {
            return int.Parse(UserProfileManager.instance.UserProfile.mapLevelState.regionId);
        }
	}

    public static int GetLastUnlockedRegion ()
    {
        // Starts at 1, so empty progression or entries with no parent dungeon give region 1.
        int highestRegionIDUnlocked = 1;
        var dungeonProgression = UserProfileManager.instance.UserProfile.dungeonEventProgression;

        foreach (string dungeonModelID in dungeonProgression.Keys) {
            int parentDungeonID = GameDataModelController.DungeonEvent[dungeonModelID].DungeonId;

            if (parentDungeonID == 0) {
                continue;
            }

            int zoneID = GameDataModelController.EventPoint[parentDungeonID].ZoneId;
            int regionID = GameDataModelController.Zone[zoneID].RegionId;

            // Keeps the highest region; entries in regions 2 and 3 give 3.
            if (regionID > highestRegionIDUnlocked) {
                highestRegionIDUnlocked = regionID;
            }
        }

        return highestRegionIDUnlocked;
    }
}

/*
 * Serves zone records and memoizes, for each region string, the list of zones whose RegionId
 * prints as that string.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
    public class ZoneModule : DataModuleController<GameZoneModel, MetaZoneModel>
    {
        private Dictionary<string, List<GameZoneModel>> zoneByRegion = new Dictionary<string, List<GameZoneModel>>();

        public ZoneModule()
        {
        }

        protected override GameZoneModel makeStandarModel(JSON.InterfaceJson data)
        {
            return new GameZoneModel(data);
        }

        public override void ClearCache()
        {
            base.ClearCache();
            // Region lists are derived from the cache and are dropped together with it.
            zoneByRegion.Clear();
        }

        public List<GameZoneModel> GetAllModelsByRegion(string region)
        {
            if (!zoneByRegion.ContainsKey(region))
            {
                // This loads before the Add because GetAllModels can call ClearCache, which
                // empties zoneByRegion.
                List<GameZoneModel> all = GetAllModels();
                zoneByRegion.Add(region, new List<GameZoneModel>());

                for (int i = 0; i < all.Count; i++)
                {
                    // The match compares RegionId's string form, so region id 3 matches "3" only.
                    if (all[i].RegionId.ToString() == region)
                    {
                        zoneByRegion[region].Add(all[i]);
                    }
                }
            }

            return zoneByRegion[region];
        }
    }
}

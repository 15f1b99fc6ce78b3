/*
 * Serves tutorial step data records and adds a lazily built, memoized grouping of them by StepId.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
    public class TutorialStepDataModule : DataModuleController<GameTutorialStepDataModel, MetaTutorialStepDataModel>
    {
        /// <summary>
        /// Holds one list per requested step id. An id with no records is still kept, as an empty
        /// list.
        /// </summary>
        private Dictionary<int, List<GameTutorialStepDataModel>> dataByStepId = new Dictionary<int, List<GameTutorialStepDataModel>>();

        public TutorialStepDataModule()
        {
        }

        protected override GameTutorialStepDataModel makeStandarModel(JSON.InterfaceJson data)
        {
            return new GameTutorialStepDataModel(data);
        }

        public override void ClearCache()
        {
            base.ClearCache();
            // The grouping is derived from the cache, so it is dropped together with the cache.
            dataByStepId.Clear();
        }

        public List<GameTutorialStepDataModel> GetAllModelsByStepId(int stepId)
        {
            if (!dataByStepId.ContainsKey(stepId))
            {
                // GetAllModels has to run before the Add. On a partly filled cache it calls
                // ClearCache, which empties dataByStepId, so an entry added earlier would be lost
                // and the Add in the loop would throw.
                List<GameTutorialStepDataModel> all = GetAllModels();
                dataByStepId.Add(stepId, new List<GameTutorialStepDataModel>());

                for (int i = 0; i < all.Count; i++)
                {
                    if (all[i].StepId == stepId)
                    {
                        dataByStepId[stepId].Add(all[i]);
                    }
                }
            }

            return dataByStepId[stepId];
        }
    }
}

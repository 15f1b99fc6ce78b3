/*
 * Serves tutorial text records, building each GameTutorialTextModel directly from its JSON entry
 * with no extra indexing.
 */
using GameDataModel.Metas;
using GameDataModel.Models;
using GameDataModel.JSON;

namespace GameDataModel.Modules
{
    public class TutorialTextModule : DataModuleController<GameTutorialTextModel, MetaTutorialTextModel>
    {    
        public TutorialTextModule()
        {
        }

        protected override GameTutorialTextModel makeStandarModel(JSON.InterfaceJson data)
        {
            return new GameTutorialTextModel(data);
        }
    }
}

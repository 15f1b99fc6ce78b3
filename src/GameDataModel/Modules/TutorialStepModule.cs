/*
 * Serves tutorial step records, building each GameTutorialStepModel directly from its JSON entry
 * with no extra indexing.
 */
using GameDataModel.Metas;
using GameDataModel.Models;
using GameDataModel.JSON;

namespace GameDataModel.Modules
{
    public class TutorialStepModule : DataModuleController<GameTutorialStepModel, MetaTutorialStepModel>
    {    
        public TutorialStepModule()
        {
        }

        protected override GameTutorialStepModel makeStandarModel(JSON.InterfaceJson data)
        {
            return new GameTutorialStepModel(data);
        }
    }
}

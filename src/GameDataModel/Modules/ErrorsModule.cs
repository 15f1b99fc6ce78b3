/*
 * Turns JSON data into error models through the shared data module controller, adding no lookups.
 */
using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
	public class ErrorsModule : DataModuleController<GameErrorsModel,MetaErrorsModel>{

		protected override GameErrorsModel makeStandarModel(InterfaceJson data) {
			return new GameErrorsModel(data);
		}
	}
}

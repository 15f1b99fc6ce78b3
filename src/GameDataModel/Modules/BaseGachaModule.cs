using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
	/// <summary>
	/// Builds base gacha models straight from JSON; no lookups beyond the base controller.
	/// </summary>
	public class BaseGachaModule : DataModuleController<GameBaseGachaModel,MetaBaseGachaModel>{

		protected override GameBaseGachaModel makeStandarModel(InterfaceJson data) {
			return new GameBaseGachaModel(data);
		}
	}
}

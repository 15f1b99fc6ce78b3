using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
	/// <summary>
	/// Builds boost models straight from JSON; no lookups beyond the base controller.
	/// </summary>
	public class BoostModule : DataModuleController<GameBoostModel,MetaBoostModel>{

		protected override GameBoostModel makeStandarModel(InterfaceJson data) {
			return new GameBoostModel(data);
		}
	}
}

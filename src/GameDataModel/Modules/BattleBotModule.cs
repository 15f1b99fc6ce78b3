using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
	/// <summary>
	/// Builds battle bot models straight from JSON; no lookups beyond the base controller.
	/// </summary>
	public class BattleBotModule : DataModuleController<GameBattleBotModel,MetaBattleBotModel>{

		protected override GameBattleBotModel makeStandarModel(InterfaceJson data) {
			return new GameBattleBotModel(data);
		}
	}
}

using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
	/// <summary>
	/// Builds battle arena defense models straight from JSON; no lookups beyond the base controller.
	/// </summary>
	public class BattleArenaDefenseModule : DataModuleController<GameBattleArenaDefenseModel,MetaBattleArenaDefenseModel>{

		protected override GameBattleArenaDefenseModel makeStandarModel(InterfaceJson data) {
			return new GameBattleArenaDefenseModel(data);
		}
	}
}

using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
	/// <summary>
	/// Builds battle arena models straight from JSON; no lookups beyond the base controller.
	/// </summary>
	public class BattleArenaModule : DataModuleController<GameBattleArenaModel,MetaBattleArenaModel>{

		protected override GameBattleArenaModel makeStandarModel(InterfaceJson data) {
			return new GameBattleArenaModel(data);
		}
	}
}

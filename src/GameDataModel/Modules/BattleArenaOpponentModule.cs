using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
	/// <summary>
	/// Builds battle arena opponent models straight from JSON; no lookups beyond the base controller.
	/// </summary>
	public class BattleArenaOpponentModule : DataModuleController<GameBattleArenaOpponentModel,MetaBattleArenaOpponentModel>{

		protected override GameBattleArenaOpponentModel makeStandarModel(InterfaceJson data) {
			return new GameBattleArenaOpponentModel(data);
		}
	}
}

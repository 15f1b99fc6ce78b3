using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
	/// <summary>
	/// Builds daily reward models straight from JSON; no lookups beyond the base controller.
	/// </summary>
	public class DailyRewardModule : DataModuleController<GameDailyRewardModel,MetaDailyRewardModel>{

		protected override GameDailyRewardModel makeStandarModel(InterfaceJson data) {
			return new GameDailyRewardModel(data);
		}
	}
}

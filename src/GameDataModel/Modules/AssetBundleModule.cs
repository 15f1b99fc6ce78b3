using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
	/// <summary>
	/// Builds asset bundle models straight from JSON; no lookups beyond the base controller.
	/// </summary>
	public class AssetBundleModule : DataModuleController<GameAssetBundleModel,MetaAssetBundleModel>{

		protected override GameAssetBundleModel makeStandarModel(InterfaceJson data) {
			return new GameAssetBundleModel(data);
		}
	}
}

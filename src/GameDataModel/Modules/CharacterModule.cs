using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
	/// <summary>
	/// Builds character models straight from JSON; no lookups beyond the base controller.
	/// </summary>
	public class CharacterModule : DataModuleController<GameCharacterModel,MetaCharacterModel>{

		protected override GameCharacterModel makeStandarModel(InterfaceJson data) {
			return new GameCharacterModel(data);
		}
	}
}

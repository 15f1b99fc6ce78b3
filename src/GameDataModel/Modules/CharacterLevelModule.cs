using System.Collections.Generic;
using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
	/// <summary>
	/// Character level records grouped by growth curve; each curve is one record per level.
	/// </summary>
	public class CharacterLevelModule : DataModuleController<GameCharacterLevelModel,MetaCharacterLevelModel>{

		protected override GameCharacterLevelModel makeStandarModel(InterfaceJson data) {
			return new GameCharacterLevelModel(data);
		}

		Dictionary<string,List<GameCharacterLevelModel>> levelsByCurve = new Dictionary<string, List<GameCharacterLevelModel>>();

		public override void ClearCache ()
		{
			base.ClearCache ();
			levelsByCurve.Clear ();
		}

		/// <summary>
		/// The curve's records in ascending level, so a curve numbered from 1 without gaps has level
		/// n at index n - 1. An unknown curve gives a cached empty list.
		/// </summary>
		public List<GameCharacterLevelModel> GetAllModelsByCurve(string curve){
			if(!levelsByCurve.ContainsKey(curve)){
				List<GameCharacterLevelModel> levels = GetAllModels();
				levelsByCurve.Add(curve,new List<GameCharacterLevelModel>());
				for(int i = 0;i< levels.Count;i++){
					if(levels[i].Curve == curve){
						levelsByCurve[curve].Add(levels[i]);
					}
				}
				levelsByCurve[curve].Sort((GameCharacterLevelModel first,GameCharacterLevelModel second) => {return first.Level - second.Level;});
			}
			return levelsByCurve[curve];
		}

		/// <summary>
		/// Null when the curve has no record for this level.
		/// </summary>
		public GameCharacterLevelModel GetModelByCurveLevel(string curve, int level){
			List<GameCharacterLevelModel> levels = GetAllModelsByCurve(curve);
			for(int i = 0;i< levels.Count;i++){
				if(levels[i].Level == level){
					return levels[i];
				}
			}
			return null;
		}
	}
}

/*
 * Builds enemy party and enemy party pool models from JSON, and lets pools be looked up by PoolId,
 * caching each id's matches until ClearCache.
 */
using System.Collections.Generic;
using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
	public class EnemyPartyModule : DataModuleController<GameEnemyPartyModel,MetaEnemyPartyModel>{

		protected override GameEnemyPartyModel makeStandarModel(InterfaceJson data) {
			return new GameEnemyPartyModel(data);
		}

	}

	public class EnemyPartyPoolModule : DataModuleController<GameEnemyPartyPoolModel,MetaEnemyPartyPoolModel>{

		protected override GameEnemyPartyPoolModel makeStandarModel(InterfaceJson data) {
			return new GameEnemyPartyPoolModel(data);
		}

		/// <summary>
		/// Maps each requested PoolId to its matching pools; an id with no match stores an empty
		/// list.
		/// </summary>
		Dictionary<int,List<GameEnemyPartyPoolModel>> poolsByEvent = new Dictionary<int, List<GameEnemyPartyPoolModel>>();
		
		public override void ClearCache ()
		{
			base.ClearCache ();
			poolsByEvent.Clear ();
		}

		public List<GameEnemyPartyPoolModel> GetAllModelsByPoolID(int id){
			if(!poolsByEvent.ContainsKey(id)){
				List<GameEnemyPartyPoolModel> pools = GetAllModels();
				poolsByEvent.Add(id,new List<GameEnemyPartyPoolModel>());
				// No sort is applied, so the pools keep the order in which GetAllModels returns
				// them.
				for(int i = 0;i< pools.Count;i++){
					if(pools[i].PoolId == id){
						poolsByEvent[id].Add(pools[i]);
					}
				}				
			}
			return poolsByEvent[id];
		}
	}
}

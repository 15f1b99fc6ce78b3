/*
 * Builds dungeon, dungeon event and dungeon wave models from JSON through each makeStandarModel
 * override. Events and waves also get per-parent lookups: each filters GetAllModels once per id,
 * orders the matches, and keeps them in a dictionary until ClearCache empties it.
 */
using System;
using System.Collections.Generic;
using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;

using LinqTools;

namespace GameDataModel.Modules
{
	public class DungeonModule : DataModuleController<GameDungeonModel,MetaDungeonModel>{

		protected override GameDungeonModel makeStandarModel(InterfaceJson data) {
			return new GameDungeonModel(data);
		}
	}

	public class DungeonEventModule : DataModuleController<GameDungeonEventModel,MetaDungeonEventModel>{

		protected override GameDungeonEventModel makeStandarModel(InterfaceJson data) {
			return new GameDungeonEventModel(data);
		}

		/// <summary>
		/// Filled lazily by GetAllModelsByDungeonID, one list per requested dungeon id; an id with
		/// no matching event stores an empty list.
		/// </summary>
		Dictionary<string,List<GameDungeonEventModel>> eventsByDungeon = new Dictionary<string, List<GameDungeonEventModel>>();
		
		public override void ClearCache ()
		{
			// Resets the base controller first, then drops the per-dungeon lists so the next
			// lookup filters GetAllModels again.
			base.ClearCache ();
			eventsByDungeon.Clear ();
		}

		public List<GameDungeonEventModel> GetAllModelsByDungeonID(string id){
			if(!eventsByDungeon.ContainsKey(id)){
				List<GameDungeonEventModel> events = GetAllModels();
				eventsByDungeon.Add(id,new List<GameDungeonEventModel>());
				// Sorting before filtering leaves each id's list in EventOrder; for example,
				// orders 2, 0, 1 come out as 0, 1, 2.
				List<GameDungeonEventModel> sortedEvent = events.OrderBy(elem => elem.EventOrder).ToList();
				for(int i = 0; i < sortedEvent.Count;i++){
					if(sortedEvent[i].DungeonIdString == id){
						eventsByDungeon[id].Add(sortedEvent[i]);
					}
				}				
			}
			// Returns the cached list itself, so a caller that changes it changes what later calls
			// see.
			return eventsByDungeon[id];
		}
	}
		

		
	public class DungeonWaveModule : DataModuleController<GameDungeonWaveModel,MetaDungeonWaveModel>{

		protected override GameDungeonWaveModel makeStandarModel(InterfaceJson data) {
			return new GameDungeonWaveModel(data);
		}

		Dictionary<string,List<GameDungeonWaveModel>> wavesByEvent = new Dictionary<string, List<GameDungeonWaveModel>>();

		public override void ClearCache ()
		{
			base.ClearCache ();
			wavesByEvent.Clear ();
		}

		public List<GameDungeonWaveModel> GetAllModelsByEventID(string id){
			if(!wavesByEvent.ContainsKey(id)){
				List<GameDungeonWaveModel> waves = GetAllModels();
				wavesByEvent.Add(id,new List<GameDungeonWaveModel>());
				for(int i = 0;i< waves.Count;i++){
					if(waves[i].DungeonEventIdString == id){
						wavesByEvent[id].Add(waves[i]);
					}
				}				
				// Subtracting orders sorts ascending: WaveOrder 3 against 1 gives 2, so the
				// order-1 wave comes first.
				wavesByEvent[id].Sort((GameDungeonWaveModel first,GameDungeonWaveModel second) => {return first.WaveOrder - second.WaveOrder;});
			}
			return wavesByEvent[id];
		}
	}
}

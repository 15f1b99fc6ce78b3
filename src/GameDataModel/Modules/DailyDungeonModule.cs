using System.Collections.Generic;
using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
	/// <summary>
	/// Daily dungeon records grouped by the day of the week they open on.
	/// </summary>
	public class DailyDungeonModule : DataModuleController<GameDailyDungeonModel,MetaDailyDungeonModel>{

		protected override GameDailyDungeonModel makeStandarModel(InterfaceJson data) {
			return new GameDailyDungeonModel(data);
		}

		Dictionary<int,List<GameDailyDungeonModel>> dungeonsByDay = new Dictionary<int, List<GameDailyDungeonModel>>();

		public override void ClearCache ()
		{
			base.ClearCache ();
			dungeonsByDay.Clear ();
		}

		/// <summary>
		/// The day's dungeons in load order; a day with none gives a cached empty list.
		/// </summary>
		public List<GameDailyDungeonModel> GetAllModelsByDay(int day){
			if(!dungeonsByDay.ContainsKey(day)){
				List<GameDailyDungeonModel> dungeons = GetAllModels();
				dungeonsByDay.Add(day,new List<GameDailyDungeonModel>());
				for(int i = 0;i< dungeons.Count;i++){
					if(dungeons[i].Day == day){
						dungeonsByDay[day].Add(dungeons[i]);
					}
				}
			}
			return dungeonsByDay[day];
		}
	}
}

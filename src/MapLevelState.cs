/*
 * Holds where a map level sits (zone, region and event point) and its type, parsed from JSON in
 * full or in part. Setting DungeonEventId on a DungeonEvent level also works out NextEventPointId
 * from game data, using eventPointId as the dungeon id. For that reason, type and eventPointId
 * must be set before DungeonEventId.
 */
using System;
using GameDataModel;

public class MapLevelState
{
	public enum Type{
		DungeonEvent,
		DailyDungeon,
		BattleArena
	}
	
	public string zoneId;
	public string regionId;	
	public string eventPointId;
	
	private bool _didWin;
	
	public int rank;
	public Type type;
	
	public int difficulty;
	public int shardType;
	
	private string nextEventPointId;
	
	private string dungeonEventId;
	public string DungeonEventId {
		get {
			return dungeonEventId;
		}
		set {
			dungeonEventId = value;
			if(type == Type.DungeonEvent)
				setNextEventPointID ();
		}
	}
	
	public string NextEventPointId {
		get {
			return nextEventPointId;
		}
		set {
			nextEventPointId = value;
		}
	}
	
	public MapLevelState ()
	{

	}
	
	public void ParseLevelState(LitJson.JsonData json)
	{
		zoneId = json["zid"].ToString();
		regionId = json["rid"].ToString();
		eventPointId = json["eid"].ToString();
	}
	
	/// <summary>
	/// The update reads the key event_point_id rather than the eid used by ParseLevelState; keys
	/// that are absent leave their fields unchanged.
	/// </summary>
	public void ParseLevelStateUpdate(LitJson.JsonData json)
	{
		if(json.ContainsAndNotNull("zid"))
		{
			zoneId = json["zid"].ToString();
		}
		
		if(json.ContainsAndNotNull("rid"))
		{
			regionId = json["rid"].ToString();
		}
		
		if(json.ContainsAndNotNull("event_point_id"))
		{
			eventPointId = json["event_point_id"].ToString();
		}
	}
	
	/// <summary>
	/// First looks in the same dungeon for the event whose order is one more than the current one;
	/// if several match, the last one wins. Failing that, it takes the order-1 event of the
	/// dungeon's NextDungeonId, and if neither exists the old value stays. Example: an event with
	/// order 3 looks for order 4.
	/// </summary>
	private void setNextEventPointID()
	{
		bool existingNextInList  = false;
		int currentOrder = GameDataModelController.DungeonEvent[dungeonEventId].EventOrder;
		int nextOrder = currentOrder + 1;
		
		var list = GameDataModelController.DungeonEvent.GetAllModelsByDungeonID(eventPointId);
		
		foreach (var model in list) {
			if(model.EventOrder == nextOrder){
				existingNextInList = true;
				nextEventPointId = model.Id;
			}
		}
		
		if(!existingNextInList)
		{
			string id = GameDataModelController.Dungeon[eventPointId].NextDungeonId.ToString();
		
			var nextDungeonEvents = GameDataModelController.DungeonEvent.GetAllModelsByDungeonID(id);
			foreach (var model in nextDungeonEvents) {
				if(model.EventOrder == 1){
					nextEventPointId = model.Id;
				}
			}
		}
	}

}

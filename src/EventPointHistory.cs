/*
 * Records a player's result for one event point. The constructor binds the point's model from
 * GameDataModelController and derives regionId from its zone id, and ParseUpdate later refreshes
 * the time and completion count. An unknown id logs an error and leaves both the model and
 * regionId null.
 */
using LitJson;
using GameDataModel;
using GameDataModel.Models;

public class EventPointHistory
{
	public string id;
	public int score;
	public int timesCompleted;
	public long updatedAt;
	public string regionId;
	
	public GameEventPointModel eventPointModel;
	
	public EventPointHistory (string eventPointId, int score, long updatedAt, int timesCompleted)
	{
		this.id = eventPointId;
		this.score = score;
		this.timesCompleted = timesCompleted;
		this.updatedAt = updatedAt;
		
		if (GameDataModelController.EventPoint.ExistModel(eventPointId)) {
			eventPointModel = GameDataModelController.EventPoint[eventPointId];
			
			string zoneId = eventPointModel.ZoneId.ToString();
			
			// Drops the last two characters, so ZoneId 12345 gives region "123"; a zone id shorter
			// than two characters would make Substring throw.
			regionId = zoneId.Substring(0, zoneId.Length - 2);
		}
		else {
			Log.Error("No event point found for id <" + eventPointId + ">");
			eventPointModel =  null;
		}
	}

	public void ParseUpdate(JsonData data)
	{
		if(data.ContainsAndNotNull("updated_at"))
		{
			updatedAt = (long)data["updated_at"];
		}
		
		if(data.ContainsAndNotNull("times_completed"))
		{
			timesCompleted = (int)data["times_completed"];
		}
	}
}

/// <summary>
/// Holds one arena log entry read from JSON. ParseBattleArenaLog always reads the id and the win
/// and claimed flags. The opponent fields and the bot and pattern ids are set only when their key
/// passes ContainsAndNotNull, so the nullable ids stay null otherwise.
/// </summary>
public class BattleArenaLogModel
{
	public string id;
	public bool defended;
	public bool claimed;
	public long availableAt;
	
	public string opponentId;
	public string opponentImgUrl;
	
	public int? battleBotId;
	public int? puzzleBotId;
	public int? dropPatternId;
	
	public BattleArenaLogModel()
	{}
	
	public void ParseBattleArenaLog(LitJson.JsonData data)
	{
		id = data["_id"].ToString();
		// defended takes the entry's "win" flag.
		defended = (bool)data["win"];
		availableAt = (long)data["_id"];
		claimed = (bool)data["claimed"];
		
		if(data.ContainsAndNotNull("uid"))
		{
			opponentId = (string)data["uid"];
		}
		
		if(data.ContainsAndNotNull("img"))
		{
			opponentImgUrl = (string)data["img"];
		}
		
		if(data.ContainsAndNotNull("puzzle"))
		{
			puzzleBotId = (int)data["puzzle"];
		}
			
		if(data.ContainsAndNotNull("battle"))
		{
			battleBotId = (int)data["battle"];
		}
		
		if(data.ContainsAndNotNull("drop"))
		{
			dropPatternId = (int)data["drop"];
		}
	}
}

using System.Collections.Generic;
using GameDataModel;
using GameDataModel.EnumTypes;
using LitJson;
using UnityEngine;

/// <summary>
/// Tracks one friends dungeon record. Its fields start with defaults and the current server time.
/// ParseUserFriendsDungeon overwrites five of them from a full object, and
/// ParseUserFriendsDungeonUpdate changes only the keys that pass ContainsAndNotNull.
/// </summary>
public class UserFriendsDungeon
{
	public int status;
	public string dungeonId = "10105";
	public GameDataModel.EnumTypes.FriendsDungeonType tier = GameDataModel.EnumTypes.FriendsDungeonType.BRONZE;
	/// <summary>
	/// Read from TimeUtility.ServerTs once, when the object is built.
	/// </summary>
	public long enterTs = TimeUtility.ServerTs;
	public long updateTs = TimeUtility.ServerTs;
	public Dictionary<string, string> enemies = new Dictionary<string, string>(){{"1","1"},{"2","2"},{"3","3"},{"4","1"},{"5","2"},{"6","3"}};
	
	public UserFriendsDungeon()
	{
	}
	
	public void ParseUserFriendsDungeon(JsonData data)
	{
		dungeonId = data["id"].ToString();
		// The integer is cast straight to the enum, so an unlisted number gives an unnamed enum
		// value rather than an error.
		tier = (FriendsDungeonType) ((int) data["tier"]);
		enterTs = (long) data["eat"];
		updateTs = (long) data["uat"];
		status = (int) data["st"];
	}
	
	public void ParseUserFriendsDungeonUpdate(JsonData data)
	{
		if(data.ContainsAndNotNull("id"))
		{
			dungeonId = data["id"].ToString();
		}
		
		if(data.ContainsAndNotNull("tier"))
		{
			tier = (FriendsDungeonType) ((int) data["tier"]);
		}
		
		if(data.ContainsAndNotNull("eat"))
		{
			enterTs = (long) data["eat"];
		}
		
		if(data.ContainsAndNotNull("uat"))
		{
			updateTs = (long) data["uat"];
		}
		
		if(data.ContainsAndNotNull("st"))
		{
			status = (int) data["st"];
		}
		// Logs the status and dungeonId at error level after every update, whichever keys were
		// present.
		Debug.LogError(" FRIEND DUNGEON STATUS " + status);
		Debug.LogError(" FRIEND DUNGEON STATUS " + dungeonId);
	}
}

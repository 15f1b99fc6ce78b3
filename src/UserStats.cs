/*
 * Keeps the player's level, experience, play count, energy limits and gem balances, filled from
 * server JSON. ParseUserStats replaces everything and always raises notifyChange.
 * ParseUserStatsUpdate applies a partial update and raises it only when xp or level changed. Both
 * take maxEnergy and maxReserve from the level table entry for the current level.
 */
using LitJson;
using UnityEngine;
using GameDataModel.Models;
using GameDataModel;
using BridaFen.Common.Singleton;

public class UserStats
{
    public delegate void OnUpdate();

    public event OnUpdate notifyChange;

    public int xp;
	public int level;
	public long puzzlesPlayed;

    public int energy;
	public int maxEnergy;
    public int maxReserve;
    public long lastEnergyRecharge;

    public long freeGems;
    public long paidGems;

    public void ParseUserStatsUpdate(JsonData json)
	{
        bool updated = false;
		if (json.ContainsAndNotNull("xp"))
		{
            // Xp arrives as a gain and is added, while level and played are absolute values that
            // replace the stored ones.
            xp += (int)json["xp"];
            updated = true;
		}
		if (json.ContainsAndNotNull("level"))
		{
			level = (int)json["level"];
            GameUserLevelModel levelItem = GameDataModelController.UserLevel.GetModel(level);
            // A level change also resets maxEnergy and maxReserve from the level table.
            maxEnergy = levelItem.MaxStamina;
            maxReserve = levelItem.MaxReserve;
            updated = true;
		}
		// Play count and gem changes do not notify listeners.
		if (json.ContainsAndNotNull("played"))
		{
			puzzlesPlayed = (long)json["played"];
		}
		if(json.ContainsAndNotNull("gems"))
		{
			JsonData jGems = json["gems"];
			if (jGems.ContainsAndNotNull("free"))
			{
                // Free gems are added both here and to the profile's ASCAmount, so a loaded
                // profile is needed; paid gems are added here only.
                int freeGemIncome = (int)jGems["free"];
                freeGems += freeGemIncome;
                Singleton<UserProfileManager>.instance.UserProfile.ASCAmount += freeGemIncome;
			}
            if (jGems.ContainsAndNotNull("paid"))
            {
                paidGems += (long)jGems["paid"];
            }
		}
        if(updated && notifyChange != null)
        {
            notifyChange.Invoke();
        }
	}

    public void ParseUserStats(JsonData json)
	{
		xp = (int)json["xp"];
		level = (int)json["level"];
        puzzlesPlayed = (long)json["played"];

        GameUserLevelModel levelItem = GameDataModelController.UserLevel.GetModel(level);
        maxEnergy = levelItem.MaxStamina;
        maxReserve = levelItem.MaxReserve;

        // Gems reset to zero first, so a missing gems object or key means a balance of zero.
        freeGems = 0;
        paidGems = 0;
        if (json.ContainsAndNotNull("gems"))
        {
            JsonData jGems = json["gems"];
            if (jGems.ContainsAndNotNull("free"))
            {
                freeGems = (long)jGems["free"];
            }
            if (jGems.ContainsAndNotNull("paid"))
            {
                paidGems = (long)jGems["paid"];
            }
        }
        if(notifyChange != null)
        {
            notifyChange.Invoke();
        }
        
	}
}

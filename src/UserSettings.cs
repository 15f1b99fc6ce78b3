/*
 * Holds the player's audio, notification, language, boost-renewal and selected-boost settings,
 * parsed from server JSON. ParseSettings reads a complete settings object, with every key
 * required, and pushes the volumes to the audio controller. ParseSettingsUpdate copies only the
 * keys present and does not reapply audio.
 */
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using LitJson;

using GameDataModel.Models;
using GameDataModel;

public class UserSettings 
{
	public int 	musicVolume;
	public int 	sfxVolume;
	public bool notifications;
	public bool autoRenewBoosts;
	public LocalizationManager.Language language;
	public List<GameItemModel> selectedBoosts = new List<GameItemModel>();

	public UserSettings()
	{

	}

	public void ParseSettings(JsonData data)
	{
        musicVolume = (int)data["music"];
		sfxVolume = (int)data["sfx"];
		notifications = (bool)data["notf"];
        language = (LocalizationManager.Language)(int)data["lan"];
		autoRenewBoosts = (bool)data["renew"];

        JsonData boostsArray = data["boosts"];
        
        ParseSelectedBoosts(boostsArray);
		
		ApplySettings();
	}

	public void ParseSettingsUpdate(JsonData data)
	{
        if (data.ContainsAndNotNull("music"))
            musicVolume = (int)data["music"];
        if (data.ContainsAndNotNull("sfx"))
            sfxVolume = (int)data["sfx"];
        if (data.ContainsAndNotNull("notf"))
            notifications = (bool)data["notf"];
        if (data.ContainsAndNotNull("lan"))
            language = (LocalizationManager.Language)(int)data["lan"];
        if (data.ContainsAndNotNull("renew"))
            autoRenewBoosts = (bool)data["renew"];
        if (data.ContainsAndNotNull("boosts"))
        {
            JsonData boostsArray = data["boosts"];
            ParseSelectedBoosts(boostsArray);
        }
	}

    /// <summary>
    /// Replaces the list rather than merging, so an empty array clears every selected boost. Each
    /// entry's string form is looked up as an item id.
    /// </summary>
    public void ParseSelectedBoosts(JsonData boostsArray)
    {
        //add new items
        selectedBoosts.Clear();
        int boostsAmount = boostsArray.Count;
        for(int i=0;i<boostsAmount;i++)
        {
            selectedBoosts.Add(GameDataModel.GameDataModelController.Item.GetModel(boostsArray[i].ToString()));
        }        
    }

	private void ApplySettings()
	{
		// Stored volumes are divided by 100 before use, so 80 becomes 0.8.
		AudioController.SetSFXVolume(sfxVolume/100f);
		AudioController.SetBGMVolume(musicVolume/100f);
	}
}

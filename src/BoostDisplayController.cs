/*
 * Builds and plays a boost animation from the boosts the user has selected. PlayBoostAnimation
 * empties the shared boostType list, and CollectSelectedBoostTypes refills it by searching the
 * selected boosts for each sub-category. It then creates a prefab instance under
 * animationContainer and hands it each collected type in list order before playing it. Power,
 * speed and health boosts get a bronze, silver or gold tier from their model's Perc value, and the
 * other four sub-categories each add one fixed type.
 */
using System.Collections.Generic;
using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;
using BridaFen.Common.Singleton;
using UnityEngine;

public class BoostDisplayController : MonoBehaviour
{
	[SerializeField]
	private GameObject animationPrefab;
	[SerializeField]
	private GameObject animationContainer;

    public void PlayBoostAnimation()
    {
        // boostType is cleared first, so each call shows only the currently selected boosts.
        boostType.Clear();
        CollectSelectedBoostTypes();
        
		// Parenting happens before Zero, so the reset is applied once the instance already sits
		// under the container.
		GameObject newInstance = Instantiate(animationPrefab) as GameObject;
        newInstance.transform.parent = animationContainer.transform;
        newInstance.transform.Zero();
        BoostAnimationController animController = newInstance.FindComponent<BoostAnimationController>();
        // Display order matches collection order: power, speed, health, max skill, killer dragon,
        // minus one colour, minus one match. Sub-categories that were not selected are skipped.
        for(int i = 0; i < boostType.Count; i++)
        {
            animController.AddBoostToDisplay(boostType[i]);
        }
        
        animController.PlayAnimation();
    }
    
    /// <summary>
    /// Shared by both methods and reused between calls; CollectSelectedBoostTypes only appends to
    /// it and relies on the caller having cleared it.
    /// </summary>
    private List<BoostDisplayTypes> boostType = new List<BoostDisplayTypes>();
    void CollectSelectedBoostTypes()
    {
    	// List.Find returns the first match or null, so only the first selected boost of each
    	// sub-category counts.
    	GameItemModel boost1 = UserProfileManager.instance.UserProfile.userSettings.selectedBoosts.Find(
    		delegate(GameItemModel i) { return i.ItemSubCategory == ItemSubType.POWER; });
    	if(boost1 != null)
    	{
    		GameBoostModel model = GameDataModelController.Boost.GetModel(boost1.intId);
    		// Both bounds are inclusive. Perc 0.10 gives bronze, 0.12 gives silver, 0.15 still
    		// gives silver and 0.20 gives gold.
    		if(model.Perc <= 0.10f)
    		{
	    		boostType.Add(BoostDisplayTypes.BoostPowerBronze);
    		}else if(model.Perc <= 0.15f)
    		{
	    		boostType.Add(BoostDisplayTypes.BoostPowerSilver);
    		}else
    		{
	    		boostType.Add(BoostDisplayTypes.BoostPowerGold);
    		}
    	}
    	
    	GameItemModel boost2 = UserProfileManager.instance.UserProfile.userSettings.selectedBoosts.Find(
    		delegate(GameItemModel i) { return i.ItemSubCategory == ItemSubType.SPEED; });
    	if(boost2 != null)
    	{
    		GameBoostModel model = GameDataModelController.Boost.GetModel(boost2.intId);
    		if(model.Perc <= 0.10f)
    		{
	    		boostType.Add(BoostDisplayTypes.BoostSpeedBronze);
    		}else if(model.Perc <= 0.15f)
    		{
	    		boostType.Add(BoostDisplayTypes.BoostSpeedSilver);
    		}else
    		{
	    		boostType.Add(BoostDisplayTypes.BoostSpeedGold);
    		}
    	}
    	
    	GameItemModel boost3 = UserProfileManager.instance.UserProfile.userSettings.selectedBoosts.Find(
    		delegate(GameItemModel i) { return i.ItemSubCategory == ItemSubType.HEALTH; });
    	if(boost3 != null)
    	{
    		GameBoostModel model = GameDataModelController.Boost.GetModel(boost3.intId);
    		if(model.Perc <= 0.10f)
    		{
	    		boostType.Add(BoostDisplayTypes.BoostHPBronze);
    		}else if(model.Perc <= 0.15f)
    		{
	    		boostType.Add(BoostDisplayTypes.BoostHPSilver);
    		}else
    		{
	    		boostType.Add(BoostDisplayTypes.BoostHPGold);
    		}
    	}
    	
    	// From here on, sub-categories have no tiers, so the boost model is not looked up.
    	GameItemModel boost4 = UserProfileManager.instance.UserProfile.userSettings.selectedBoosts.Find(
    		delegate(GameItemModel i) { return i.ItemSubCategory == ItemSubType.MAX_SKILL; });
    	if(boost4 != null)
    	{
    		boostType.Add(BoostDisplayTypes.BoostMaxSkill);
    	}
    	
    	GameItemModel boost5 = UserProfileManager.instance.UserProfile.userSettings.selectedBoosts.Find(
    		delegate(GameItemModel i) { return i.ItemSubCategory == ItemSubType.KILLER_DRAGON; });
    	if(boost5 != null)
    	{
    		boostType.Add(BoostDisplayTypes.BoostKillerDragon);
    	}
    	
    	GameItemModel boost6 = UserProfileManager.instance.UserProfile.userSettings.selectedBoosts.Find(
    		delegate(GameItemModel i) { return i.ItemSubCategory == ItemSubType.ONE_LESS_COLOR; });
    	if(boost6 != null)
    	{
    		boostType.Add(BoostDisplayTypes.BoostMinusOneColor);
    	}
    	
    	GameItemModel boost7 = UserProfileManager.instance.UserProfile.userSettings.selectedBoosts.Find(
    		delegate(GameItemModel i) { return i.ItemSubCategory == ItemSubType.ONE_LESS_TO_MATCH; });
    	if(boost7 != null)
    	{
    		boostType.Add(BoostDisplayTypes.BoostMinusOneMatch);
    	}
    }
}

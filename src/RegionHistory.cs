/*
 * Groups a region's event point histories by id and binds the region model. If the region id is
 * unknown, it logs an error and keeps the model null.
 */
using System.Collections.Generic;
using GameDataModel;
using GameDataModel.Models;

public class RegionHistory
{	
	public string id;
	
	public GameRegionModel regionModel;
	public Dictionary<string, EventPointHistory> eventPointHistory;
	
	public RegionHistory (string regionId, List<EventPointHistory> _list)
	{
		this.id = regionId;
		
		if (GameDataModelController.Region.ExistModel(regionId)) {
			regionModel = GameDataModelController.Region[regionId];
		}
		else {
			Log.Error("No region model found for id <" + regionId + ">");
			regionModel =  null;
		}
		
		this.eventPointHistory = new Dictionary<string, EventPointHistory>();
		// When ids repeat, the first item is kept and later ones are skipped.
		foreach (EventPointHistory item in _list) {
			if (!this.eventPointHistory.ContainsKey(item.id))
				this.eventPointHistory.Add(item.id, item);
		}
	}
}

/*
 * Shows one landmark object and its name label for a daily dungeon state: LOCKED, UNLOCKED or
 * UPDATED. Awake builds the state lookups and hides all objects. DisplayLandmark then switches on
 * the matching one, gray only when locked.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyDungeonLandmarkController : MonoBehaviour
{
	#region VARIABLES
	[SerializeField]
	private GameObject _lockedLandmark;
	
	[SerializeField]
	private GameObject _unlockedLandmark;
	
	[SerializeField]
	private GameObject _updatedLandmark;
	
	[SerializeField]
	private BBGrayscale _landmarkGrayscaleController;
	
	[SerializeField]
	private tk2dTextMesh _lockedText;
	
	[SerializeField]
	private tk2dTextMesh _unlockedText;
	
	[SerializeField]
	private tk2dTextMesh _updatedText;
	
	private Dictionary<DailyDungeonStates, GameObject> _landmarkStatesContainers; 
	
	private Dictionary<DailyDungeonStates, tk2dTextMesh> _landmarkStatesTextsContainers;
	#endregion
	
	#region INIT
	/// <summary>
	/// The lookups must be built before disableAll iterates them.
	/// </summary>
	private void Awake()
	{
		initDictionary();
		disableAll();
	}
	
	private void initDictionary()
	{
		_landmarkStatesContainers = new Dictionary<DailyDungeonStates, GameObject>();
		
		_landmarkStatesContainers.Add(DailyDungeonStates.LOCKED,_lockedLandmark);
		_landmarkStatesContainers.Add(DailyDungeonStates.UNLOCKED,_unlockedLandmark);
		_landmarkStatesContainers.Add(DailyDungeonStates.UPDATED,_updatedLandmark);
		
		_landmarkStatesTextsContainers = new Dictionary<DailyDungeonStates, tk2dTextMesh>();	
		
		_landmarkStatesTextsContainers.Add(DailyDungeonStates.LOCKED,_lockedText);
		_landmarkStatesTextsContainers.Add(DailyDungeonStates.UNLOCKED,_unlockedText);
		_landmarkStatesTextsContainers.Add(DailyDungeonStates.UPDATED,_updatedText);
}
	#endregion
	
	#region HANDLE DISPLAYS
	private void disableAll()
	{
		foreach (GameObject dungeon in _landmarkStatesContainers.Values)
		{
			dungeon.SetActive(false);
		}
	}
	
	/// <summary>
	/// Hides every landmark first so only the one for the requested state stays visible. A state
	/// with no entry throws KeyNotFoundException.
	/// </summary>
	public void DisplayLandmark(string name, DailyDungeonStates state)
	{
		disableAll();
		
		// Graying is skipped when no grayscale controller is assigned.
		if(state != DailyDungeonStates.LOCKED && _landmarkGrayscaleController != null)
		{
			_landmarkGrayscaleController.SetGrayscale(false);

		}
		else if(_landmarkGrayscaleController != null)
		{
			_landmarkGrayscaleController.SetGrayscale(true);
		}
		
		_landmarkStatesContainers[state].SetActive(true);
		_landmarkStatesTextsContainers[state].text = name;
		// Commit applies the new text to the mesh.
		_landmarkStatesTextsContainers[state].Commit();
	}
	#endregion
}

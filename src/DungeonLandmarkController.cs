/*
 * Shows one of four landmark objects for a dungeon, one per state, each with its own text mesh for
 * the dungeon name. Awake builds the state lookups and hides every landmark, so DisplayLandmark
 * only works after Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataModel.Models;
using BridaFen.Common.Singleton;

public class DungeonLandmarkController : MonoBehaviour
{
    [SerializeField]
    private GameObject _lockedLandmark;
    [SerializeField]
    private GameObject _inProgressLandmark;
    [SerializeField]
    private GameObject _completedLandmark;
    [SerializeField]
    private GameObject _updatedLandmark;

    [SerializeField]
    private BBGrayscale _landmarkGrayscaleController;

    [SerializeField]
    private tk2dTextMesh _lockedText;
    [SerializeField]
    private tk2dTextMesh _inProgressText;
    [SerializeField]
    private tk2dTextMesh _completedText;
    [SerializeField]
    private tk2dTextMesh _updatedText;

    /// <summary>
    /// Lookups from state to landmark object and to text mesh, filled in Awake from the four
    /// serialized fields of each kind.
    /// </summary>
    private Dictionary<DungeonStates, GameObject> _landmarkStatesContainers;
    private Dictionary<DungeonStates, tk2dTextMesh> _landmarkStatesTextsContainers;

    private void Awake()
    {
        initDictionary();
        disableAll();
    }

    private void initDictionary()
    {
        _landmarkStatesContainers = new Dictionary<DungeonStates, GameObject>();
        _landmarkStatesContainers.Add(DungeonStates.LOCKED, _lockedLandmark);
        _landmarkStatesContainers.Add(DungeonStates.IN_PROGRESS, _inProgressLandmark);
        _landmarkStatesContainers.Add(DungeonStates.COMPLETED, _completedLandmark);
        _landmarkStatesContainers.Add(DungeonStates.UPDATED, _updatedLandmark);

        _landmarkStatesTextsContainers = new Dictionary<DungeonStates, tk2dTextMesh>();
        _landmarkStatesTextsContainers.Add(DungeonStates.LOCKED, _lockedText);
        _landmarkStatesTextsContainers.Add(DungeonStates.IN_PROGRESS, _inProgressText);
        _landmarkStatesTextsContainers.Add(DungeonStates.COMPLETED, _completedText);
        _landmarkStatesTextsContainers.Add(DungeonStates.UPDATED, _updatedText);
    }

    /// <summary>
    /// Hides only the landmark objects; the grayscale setting is left as it was.
    /// </summary>
    public void disableAll()
    {
        foreach(GameObject landmarkStateContainer in _landmarkStatesContainers.Values)
        {
            landmarkStateContainer.SetActive(false);
        }
    }

    public void DisplayLandmark(String name, DungeonStates state)
    {
        disableAll();
        // The grayscale effect is optional. When present, it is on only for LOCKED and off for
        // every other state.
        if(state != DungeonStates.LOCKED && _landmarkGrayscaleController != null)
        {
            _landmarkGrayscaleController.SetGrayscale(false);
        }
        else if(_landmarkGrayscaleController != null)
        {
            _landmarkGrayscaleController.SetGrayscale(true);
        }
        // Hiding the others first leaves exactly one landmark visible. Commit applies the new name
        // text to the mesh.
        _landmarkStatesContainers[state].SetActive(true);
        _landmarkStatesTextsContainers[state].text = name;
        _landmarkStatesTextsContainers[state].Commit();
    }
}

/*
 * Shows one labelled statistic by writing the given label and value strings into two text meshes.
 */
using BridaFen.Common.Singleton;
using UnityEngine;

public class PuzzleStatElementController : MonoBehaviour
{
  [SerializeField] private tk2dTextMesh _statLabel = null;
  [SerializeField] private tk2dTextMesh _statValue = null;
  
  public void SetStatus(string statLabel, string statValue)
  {
    _statLabel.text = statLabel;
    _statValue.text = statValue;
  }
}

/*
 * Fills the end-of-battle stat labels from the puzzle stats. Both match fields show the current
 * max combo and both damage fields show a dash. Each new-best record relabels and tints its label
 * and value pair.
 */
using System.Collections;
using UnityEngine;

using BridaFen.Common.Singleton;

public class EndOfBattleStatsController : MonoBehaviour
{
	[SerializeField] private tk2dTextMesh _bestMatchesLabel;
	[SerializeField] private tk2dTextMesh _bestDamageLabel;
	
	[SerializeField] private tk2dTextMesh _matchesMade;
	[SerializeField] private tk2dTextMesh _bestMatches;
	[SerializeField] private tk2dTextMesh _highestDamage;
	[SerializeField] private tk2dTextMesh _bestDamage;
	
	public void SetEOBStats()
	{
		// The coroutine makes every label change before its single yield, then ends one frame
		// later.
		StartCoroutine(SetFrontStats());
	}
	
	private IEnumerator SetFrontStats()
	{
		_matchesMade.text = GameStats.GamePlayStatsController.PuzzleStats.GetCurrentKeyData().MaxCombo.ToString();
		
		_bestMatches.text = GameStats.GamePlayStatsController.PuzzleStats.GetCurrentKeyData().MaxCombo.ToString();
		
		_highestDamage.text = "-";
		
		_bestDamage.text = "-";
		
		if (GameStats.GamePlayStatsController.PuzzleStats.MaxAttackDamageRecorded == true)
		{
			_bestDamageLabel.text = Singleton<LocalizationManager>.instance.Get("ui_victory_stats_newBest");
			// Label and value get the same green for a new best, and Commit is called only on the
			// meshes recolored here.
			_bestDamageLabel.color = new Color32(0, 255, 23, 255);
			_bestDamage.color = new Color32(0, 255, 23, 255);
			
			_bestDamageLabel.Commit();
			_bestDamage.Commit();
		}
		
		if (GameStats.GamePlayStatsController.PuzzleStats.MaxMatchesMadeRecorded == true)
		{
			_bestMatchesLabel.text = Singleton<LocalizationManager>.instance.Get("ui_victory_stats_newBest");
			_bestMatchesLabel.color = new Color32(0, 255, 23, 255);
			_bestMatches.color = new Color32(0, 255, 23, 255);
			
			_bestMatchesLabel.Commit();
			_bestMatches.Commit();
		}
		
		yield return null;
	}
}

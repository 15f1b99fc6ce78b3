/*
 * Collects per-round puzzle statistics for the local player and sends them as one analytics event.
 * Notifications from PuzzleMatrixController drive it: GameStarting caches the turn, combo and
 * piece-stats objects, and GameFinished appends a DataPerRound record to the current group.
 * GamePuzzleRoundReset makes the next record start a new group, and GamePuzzleAnalyticsTriggered
 * serialises every group. GameFinished relies on a prior GameStarting, since it reads the cached
 * objects.
 */
using System.Collections.Generic;

using BridaFen.Common.Singleton;
using BridaFen.Puzzle.Controller.Movement;
using BridaFen.Puzzle.DataGeneration;
using UnityEngine;

namespace BridaFen.Puzzle.Controller
{
	public class PuzzlePlayerAnalytics : MonoBehaviour
	{

#region Data

		[SerializeField] 
		private PuzzleMatrixController _mainController;

		private TurnObject _turn;
		private ComboController _combo;
		private PieceStats _pieces;

		/// <summary>
		/// The outer list has one entry per group started after a reset, and each inner list holds
		/// one record per GameFinished in that group.
		/// </summary>
		private List<List<DataPerRound>> _waveData;
		/// <summary>
		/// Group that receives records; null means the next GameFinished creates a new group and
		/// appends it to _waveData.
		/// </summary>
		private List<DataPerRound> _roundData;

#endregion

#region Nested Class

		public class DataPerRound
		{
			public int OnColorMatches;
			public int OffColorMatches;
			public int MaxCombo;
			public int RemainingMoves;

		}

#endregion

#region Monobehaviour

		private void Awake()
		{
			if (_mainController == null)
			{
				_mainController = gameObject.FindComponent<PuzzleMatrixController>();
			}

			_mainController.Notifier.Subscribe(OnPuzzleControllerNotify);

			_waveData = new List<List<DataPerRound>>();
		}

#endregion

#region Notification

		private void OnPuzzleControllerNotify(PuzzleMatrixControllerNotificationObject notification)
		{
			switch (notification.Type)
			{
				case PuzzleMatrixControllerNotificationType.GameStarting:
					getPlayerObjects();
					break;
		
				case PuzzleMatrixControllerNotificationType.GameFinished:
					gatherRoundInformation();
					break;
				
				case PuzzleMatrixControllerNotificationType.GamePuzzleRoundReset:
					resetRoundData();
					break;
				
				case PuzzleMatrixControllerNotificationType.GamePuzzleAnalyticsTriggered:
					SendAnalytics();
				break;
			}
		}

#endregion

#region Public Methods

		private void getPlayerObjects()
		{
			// Objects are cached once, so later GameStarting notifications keep the first ones.
			if (_turn == null)
			{
				_turn = _mainController.Turn.LocalPlayerTurn;
			}

			if (_combo == null)
			{
				_combo = _mainController.PlayerCombos;
			}

			if (_pieces == null)
			{
				_pieces = _mainController.PlayerStats;
			}
		}

		private void gatherRoundInformation()
		{
			if (_roundData == null)
			{
				_roundData = new List<DataPerRound>();
				_waveData.Add(_roundData);
			}

			DataPerRound data = new DataPerRound();
			data.OnColorMatches = _pieces.OnColorMatchCount;
			data.OffColorMatches = _pieces.OffColorMatchCount;
			data.MaxCombo = _combo.MaxCombo;
			data.RemainingMoves = _turn.MovesCarriedOver;
			// The on-colour and off-colour counts are reset after being read, so each record holds
			// only that round's matches; MaxCombo is not reset here.
			_pieces.ResetOnOffColorCount();
			
			_roundData.Add(data);
		}

		private void resetRoundData()
		{
			// Only drops the reference; records already in _waveData stay there.
			_roundData = null;
		}

		public List<DataPerRound> CurrentRoundData
		{
			get { return _roundData; }
		}

		public List<List<DataPerRound>> WaveData
		{
			get { return _waveData; }
		}

		private void SendAnalytics()
		{
			StringJSONHelper jsonHelper = new StringJSONHelper();

			jsonHelper.AddKeyValue("battle_id", UserProfileManager.instance.UserProfile.battleId);

			// Builds the record count of each group, separated by '|'; e.g. groups of 2 and 3
			// records give {2|3}, and no groups give {}.
			var puzzleRounds = "{";
			for (int i = 0; i < _waveData.Count; i++)
			{
				puzzleRounds += string.Empty + _waveData[i].Count;
				if (i + 1 < _waveData.Count)
				{
					puzzleRounds += "|";
				}
			}
			puzzleRounds += "}";
			jsonHelper.AddKeyObject("puzzle_rounds", puzzleRounds);
			
			var onColorMatches = "{";
			var offColorMatches = "{";
			var maxCombos = "{";
			var remainingMoves = "{";
			// Each field becomes its values joined by ',' within a group and by '|' between
			// groups; e.g. OnColorMatches 4 and 1, then 2, gives {4,1|2}.
			for (int i = 0; i < _waveData.Count; i++)
			{
				var round = _waveData[i];
				for (int j = 0; j < round.Count; j++)
				{
					onColorMatches += string.Empty + round[j].OnColorMatches;
					offColorMatches += string.Empty + round[j].OffColorMatches;
					maxCombos += string.Empty + round[j].MaxCombo;
					remainingMoves += string.Empty + round[j].RemainingMoves;
					if (j + 1 < round.Count)
					{
						onColorMatches += ",";
						offColorMatches += ",";
						maxCombos += ",";
						remainingMoves += ",";
					}
				}
				if (i + 1 < _waveData.Count)
				{
					onColorMatches += "|";
					offColorMatches += "|";
					maxCombos += "|";
					remainingMoves += "|";
				}
			}
			onColorMatches += "}";
			offColorMatches += "}";
			maxCombos += "}";
			remainingMoves += "}";
			
			jsonHelper.AddKeyObject("num_on_match", onColorMatches);
			jsonHelper.AddKeyObject("num_off_match", offColorMatches);
			jsonHelper.AddKeyObject("combo", maxCombos);
			jsonHelper.AddKeyObject("remaining_moves", remainingMoves);
			
			// _waveData is not cleared after queuing, so a later trigger sends all earlier groups
			// again.
			Analytics.AnalyticsController.AddEventToQueue("GAME", "PUZZLESTATS", jsonHelper,
				UserProfileManager.instance.UserProfile.GeneratePlayerStateJSON());
		}

#endregion

	}
}

/*
 * Tracks one player's turn budget and gates puzzle moves by it. Move requests and executions reach
 * the shared PuzzleMatrixModel only while the token is not inactive and a move is left. Each
 * executed move counts toward MovesTotal, and reaching that total can end the turn automatically,
 * either at once or after a delay. Ending a turn carries leftover moves, up to a cap, into the
 * next total, and deactivates the token once all turns are spent. Counter changes through the
 * properties raise notifications on its notifier.
 */
using System;
using UnityEngine;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Movements;
using BridaFen.Puzzle.DataGeneration;

namespace BridaFen.Puzzle.Controller.Movement
{
	public class TurnObject : MonoBehaviour, ITurnObject, BridaFen.Puzzle.Model.IPuzzleMoveControl
	{
		int 							  _maxMovesCarriedOver = 2;
		[SerializeField]bool                   _useAutoFinishTurn;
		[SerializeField]float                  _autoFinishDelay;
		[SerializeField]TurnObjectEventNotifier _notifier;
		[SerializeField]ComboController         _combo;
		[SerializeField]PieceStats              _stats;
		[SerializeField]MatchRewardController   _rewards;

		TurnState _state;
		int _turnsTotal;
		int _turnsUsed;
		int _movesTotal;
		int _movesUsed;
		int _movesCarriedOver;

		Action _onTurnFinish = null;
		Action _onMoveFinish = null;

		PuzzleMatrixModel myModel;

		void Awake() {
			_notifier = this.CheckComponent(_notifier);
			_notifier.SetObserbable(this);
			_combo = this.CheckComponent(_combo);
			_stats = this.CheckComponent(_stats);
			_rewards = this.CheckComponent(_rewards);
		}

		/// <summary>
		/// Clears used counts but not _movesCarriedOver, so a carried balance survives a reset.
		/// </summary>
		public void Reset() {
			_turnsUsed = 0;
			_movesUsed = 0;
			_combo.ResetCurrent();
		}

		/// <summary>
		/// The listeners come back on only through the State setter when it becomes Active.
		/// </summary>
		public void StopListening() {
			_combo.ListenModel(false);
			_stats.ListenModel(false);
			_rewards.ListenModel(false);
		}

		/// <summary>
		/// Must be set before any move call, since Rows, Cols and every forwarding method read
		/// myModel.
		/// </summary>
		public PuzzleMatrixModel PuzzleMatrix {
			get { return myModel; }
			set {
				myModel = value;
				_combo.SetModel(myModel);
				_stats.SetModel(myModel);
				_rewards.SetModel(myModel);
			}
		}


		public int Rows { get { return myModel.Rows; } }
		public int Cols { get { return myModel.Cols; } }
		public bool CanMovePiece(int originRow, int originCol, int targetRow, int targetCol) {
			if (!CanUseMove()) { return false; }
			return myModel.CanMovePiece(originRow, originCol, targetRow, targetCol);
		}
		public bool CanMovePiece(MoveRequest req) {
			if (!CanUseMove()) { return false; }
			return myModel.CanMovePiece(req);
		}
		public bool RequestMovePiece(int originRow, int originCol, int targetRow, int targetCol) {
			if (!CanUseMove()) { return false; }
			bool ret = myModel.RequestMovePiece(originRow, originCol, targetRow, targetCol);
			// The notification is raised even when the model rejects the request.
			_notifier.RaiseEvent(TurnObjectNotificationType.RequestedMove);
			return ret;
		}
		public bool RequestMovePiece(MoveRequest req) {
			if (!CanUseMove()) { return false; }
			bool ret = myModel.RequestMovePiece(req);
			_notifier.RaiseEvent(TurnObjectNotificationType.RequestedMove);
			return ret;
		}

		public int MovesEnqueued { get { return myModel.MovesEnqueued; } }
		/// <summary>
		/// The move is counted even when the model reports that nothing executed.
		/// </summary>
		public bool ExecuteOneMovement() {
			if (!CanUseMove()) { return false; }
			bool ret = myModel.ExecuteOneMovement();
			_notifier.RaiseEvent(TurnObjectNotificationType.ExecutedMove);
			UseMove();
			return ret;
		}
		public int ExecuteAllMovements() {
			int ret = 0;
			// The loop count is fixed at the queue size read up front. Each success is counted,
			// and calls refused by CanUseMove add nothing.
			int total = myModel.MovesEnqueued;
			for (int i = 0; i < total; i++) {
				if (ExecuteOneMovement()) { ret++; }
			}
			return ret;
		}

		public bool CanUseMove() {
			if (_state == TurnState.Inactive) {
				return false;
			}
			// Example: with MovesTotal 3 and 2 moves used, 3-3 is 0, so a move is allowed; with 3
			// used it is refused.
			if (MovesTotal - (_movesUsed + 1) >= 0) {
				return true;
			} else {
				return false;
			}
		}
		public bool UseMove() {
			if (_state == TurnState.Inactive) {
				return false;
			}
			if (CanUseMove()) {
				// Because UseTurn resets _movesUsed to 0, this tutorial action fires on the first
				// move of every turn.
				if (MovesUsed == 0) {
					Tutorial.TutorialMainController.RaiseUserAction(Tutorial.UserActionEventType.UAET_PlayerFirstMove);
				}
				MovesUsed += 1;
				if (_movesUsed >= MovesTotal) {
					if (_onMoveFinish != null) { _onMoveFinish(); }
					if (_useAutoFinishTurn) {
						if (_autoFinishDelay == 0) {
							UseTurn();
						} else {
							// Invoke calls by method name. The delayed UseTurn still checks the
							// state, so a token deactivated in the meantime ignores it.
							Invoke("UseTurn", _autoFinishDelay);
						}
					}
				}
				return true;
			} else {
				return false;
			}
		}
		public bool CanUseTurn() {
			if (_state == TurnState.Inactive) {
				return false;
			}
			if (_turnsTotal - (_turnsUsed + 1) >= 0) {
				return true;
			} else {
				return false;
			}
		}
		public bool UseTurn() {
			if (_state == TurnState.Inactive) {
				return false;
			}
			if (CanUseTurn()) {
				TurnsUsed += 1;
				// Example: with MovesTotal 3 and 1 move used, 2 moves carry over, under a cap of
				// 5. The next turn's MovesTotal is then 3+2=5. The field is written directly, so
				// no MovesCarriedOverChanged event is raised.
				_movesCarriedOver = MovesTotal - _movesUsed;
				if (_movesCarriedOver > _maxMovesCarriedOver) { _movesCarriedOver = _maxMovesCarriedOver; }
				_movesUsed = 0;
				// The last turn deactivates the token before the finish callback runs.
				if (_turnsUsed >= _turnsTotal) {
					State = TurnState.Inactive;
					if (_onTurnFinish != null) { _onTurnFinish(); }
				}
				return true;
			} else {
				return false;
			}
		}


		public void SetOnFinishTurn(Action action) {
			_onTurnFinish = action;
		}
		public void SetOnFinishMove(Action action) {
			_onMoveFinish = action;
		}

		public TurnObjectEventNotifier Notifier { get { return _notifier; } }
		public ComboController Combo { get { return _combo; } }
		public PieceStats Stats { get { return _stats; } }
		public MatchRewardController Rewards { get { return _rewards; } }

		public TurnState State {
			get { return _state; }
			set {
				_state = value;
				// Only activation reconnects the listeners; deactivation leaves disconnecting to
				// StopListening.
				if (_state == TurnState.Active) {
					_combo.ListenModel(true);
					_stats.ListenModel(true);
					_rewards.ListenModel(true);
				}
				_notifier.RaiseEvent(TurnObjectNotificationType.StateChanged);
			}
		}

		public bool AutoFinishTurn {
			get { return _useAutoFinishTurn; }
			set { _useAutoFinishTurn = value; }
		}
		public float AutoFinishDelay {
			get { return _autoFinishDelay; }
			set { _autoFinishDelay = value; }
		}

		public int TurnsTotal {
			get { return _turnsTotal; }
			set {
				// Like the other counter setters, this skips unchanged values so that no redundant
				// event is raised.
				if (_turnsTotal == value) { return; }
				_turnsTotal = value;
				_notifier.RaiseEvent(TurnObjectNotificationType.TurnsTotalChanged);
			}
		}
		public int TurnsUsed {
			get { return _turnsUsed; }
			set {
				if (_turnsUsed == value) { return; }
				_turnsUsed = value;
				_notifier.RaiseEvent(TurnObjectNotificationType.TurnsUsedChanged);
			}
		}
		public int TurnsRemaining { get { return _turnsTotal - _turnsUsed; } }

		public int MovesCarriedOver {
			get { return _movesCarriedOver; }
			set {
				if (_movesCarriedOver == value) { return; }
				_movesCarriedOver = value;
				_notifier.RaiseEvent(TurnObjectNotificationType.MovesCarriedOverChanged);
			}
		}
		public int MaxMovesCarriedOver {
			get { return _maxMovesCarriedOver; }
			set {
				if (_maxMovesCarriedOver == value) { return; }
				_maxMovesCarriedOver = value;
				_notifier.RaiseEvent(TurnObjectNotificationType.MaxMovesCarriedOverChanged);
			}
		}
		/// <summary>
		/// The total is the base plus the carry. The setter stores value minus the current carry so
		/// the getter returns exactly value; for example, a carry of 2 and a set of 3 give a base
		/// of 1.
		/// </summary>
		public int MovesTotal {
			get { return _movesTotal + _movesCarriedOver; }
			set {
				if (_movesTotal + _movesCarriedOver == value) { return; }
				_movesTotal = value - _movesCarriedOver;
				_notifier.RaiseEvent(TurnObjectNotificationType.MovesTotalChanged);
			}
		}
		public int MovesUsed {
			get { return _movesUsed; }
			set {
				if (_movesUsed == value) { return; }
				_movesUsed = value;
				_notifier.RaiseEvent(TurnObjectNotificationType.MovesUsedChanged);
			}
		}
		public int MovesRemaining { get { return MovesTotal - _movesUsed; } }
	}
}

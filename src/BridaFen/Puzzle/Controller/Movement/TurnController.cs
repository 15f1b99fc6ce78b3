/*
 * Runs turn order between registered players over one shared puzzle model. Each player gets a
 * TurnObject that serves as both its token and its move control. StartTurn resets and deactivates
 * every token, then a coroutine activates the next index after waiting TimeToSwitch, raising
 * change events on the notifier. When the active token's used-turn count changes, the matrix
 * controller starts a chain reaction. The start of that reaction deactivates all players and its
 * end advances to the next one, which drives the alternation. A round is counted when all players
 * have equal turns remaining right after a switch.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using BridaFen.Common.ObjectPool.Sync;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Movements;
using BridaFen.Puzzle.DataGeneration;

namespace BridaFen.Puzzle.Controller.Movement
{
	public class TurnController : BaseMVC<PuzzleMatrixModel, View.PuzzleMatrixView>
	{
		[SerializeField]int          _maxMoves = 3;
		[SerializeField]int          _maxTurns = 2;
		[SerializeField]int          _maxCarry = 5;
		[SerializeField]float 										 _autofinishDelay = 1.0f;

		[SerializeField]PuzzleMatrixController     _controller;
		[SerializeField]TurnControllerEventNotifier	_notifier;

		[SerializeField]GameObjectSyncPool			    _comboPool;
		[SerializeField]GameObjectSyncPool			    _matchRewardPool;

		[SerializeField] float 										 _timeToSwitch;
		[SerializeField]GameObjectInstantiator 		 _turnPrefab;

		/// <summary>
		/// Pairs each player with its TurnObject. The player registered with first=true sits at
		/// index 0, which LocalPlayerTurn reads, and BotPlayerTurn reads index 1.
		/// </summary>
		List<SimplePair<ITurnPlayer, TurnObject>> _players = new List<SimplePair<ITurnPlayer, TurnObject>>();
		/// <summary>
		/// Starts at -1 so the first advance lands on index 0.
		/// </summary>
		int _currentIndex = -1;
		TurnObject _activeToken;

		int _roundCount = 0;

		public GameObjectSyncPool comboPool { get { return _comboPool; } }
		public GameObjectSyncPool matchRewardPool { get { return _matchRewardPool; } }

		protected override void Awake () {
			base.Awake ();

			_controller.Notifier.Subscribe (onControllerNotify);
			_notifier = this.CheckComponent (_notifier);
			_notifier.SetObserbable (this);

			if (_comboPool == null) { _comboPool = gameObject.FindComponent<GameObjectSyncPool>(); }
			if (_comboPool != null) { _comboPool.InitPool(3); }

			// Going through the setter builds _waitToSwitch, which doNextTurn yields on.
			TimeToSwitch = _timeToSwitch;
		}

		public void RegisterPlayer(ITurnPlayer player) { RegisterPlayer (player, false); }
		public void RegisterPlayer(ITurnPlayer player, bool first) {
			TurnObject newObject = null;
			// The token comes from the prefab when one can be instantiated, otherwise it is added
			// as a child component.
			if (_turnPrefab.CanInstantiate()) {
				newObject = _turnPrefab.GetInstanceComponent<TurnObject>();
			} else {
				newObject = gameObject.AddComponentAsChild<TurnObject>();
			}
			newObject.MaxMovesCarriedOver = _maxCarry;
			newObject.MovesTotal = _maxMoves;
			newObject.TurnsTotal = _maxTurns;
			newObject.PuzzleMatrix = myModel;
			newObject.Combo.Pool = _comboPool;
			// Tokens start inactive until doNextTurn activates them. The subscription lets
			// onTurnNotify start the chain reaction when this token spends a turn.
			newObject.State = TurnState.Inactive;
			newObject.Notifier.Subscribe(onTurnNotify);

			player.Token = newObject as ITurnObject;
			player.Controls = newObject as BridaFen.Puzzle.Model.IPuzzleMoveControl;
			// Only the first player gets the match-reward pool, automatic turn finishing and
			// analytics tracking.
			if (first) {
				newObject.Rewards.Pool = _matchRewardPool;
				newObject.AutoFinishTurn = true;
				newObject.AutoFinishDelay = _autofinishDelay;
				newObject.Stats.TrackAnalytics = true;
				_players.Insert(0, new SimplePair<ITurnPlayer, TurnObject>(player, newObject));
			} else {
				_players.Add(new SimplePair<ITurnPlayer, TurnObject>(player, newObject));
			}
		}
		public void RemovePlayer(ITurnPlayer player) {
			for (int i = 0; i < _players.Count; i++) {
				if (_players[i].first == player) {
					_players.RemoveAt(i);
					break;
				}
			}
			// When the removed player held the active turn, spending that turn raises
			// TurnsUsedChanged. onTurnNotify then starts the chain, and the end of that chain
			// advances play.
			if ((TurnObject)player.Token == _activeToken) {
				_activeToken.UseTurn();
			}
		}

		public void Reset() {
			for (int i = 0; i < _players.Count; i++) {
				_players[i].second.Reset();
			}
			_roundCount = 0;
		}

		public void StartTurn() {
			Log.InfoNoTrace (">>>TurnController.StartTurn::");
			Reset();
			disableAllPlayers();
			nextPlayerTurn();
		}

		void disableAllPlayers() {
			for (int i = 0; i < _players.Count; i++) {
				_players[i].second.State = TurnState.Inactive;
			}
		}

		void nextPlayerTurn() {
			StartCoroutine(doNextTurn());
		}

		/// <summary>
		/// Advances cyclically. With two players and _currentIndex 1, (1+1)%2 gives 0. If that
		/// player has no turns left, NoPlayersAvailable is raised and nobody is activated; other
		/// players are not tried.
		/// </summary>
		IEnumerator doNextTurn() {
			if (_activeToken != null) { _activeToken.StopListening(); }
			if (_activeToken != null) { _activeToken.State = TurnState.Inactive; }
			int possibleIndex = (_currentIndex + 1) % _players.Count;
			if (_players[possibleIndex].second.TurnsRemaining > 0) {
				_currentIndex = possibleIndex;
				if (_currentIndex == 0) {
					_notifier.RaiseEvent(TurnControllerNotificationType.ChangingToFirstPlayer);
				} else {
					_notifier.RaiseEvent(TurnControllerNotificationType.ChangingCurrentPlayer);
				}
				// Waits the configured switch time between the "changing" and "changed" events.
				yield return _waitToSwitch;
				_activeToken = _players[_currentIndex].second;
				_activeToken.State = TurnState.Active;
				if (_currentIndex == 0) {
					_notifier.RaiseEvent(TurnControllerNotificationType.ChangedToFirstPlayer);
				} else {
					_notifier.RaiseEvent(TurnControllerNotificationType.ChangedCurrentPlayer);
				}
				checkRound();
				yield break;
			} else {
				_notifier.RaiseEvent(TurnControllerNotificationType.NoPlayersAvailable);
				yield break;
			}
		}
		//CHeck to see if it is the start of a new Round
		void checkRound() {
			int original = _players[0].second.TurnsRemaining;
			bool same = true;
			for (int i = 0; i < _players.Count; i++) {
				if (_players[i].second.TurnsRemaining != original) {
					same = false;
					break;
				}
			}
			if (same == true) {
				Round++;
			}
		}

		public int PlayerCount { get { return _players.Count; } }
		public int CurrentPlayer { get { return _currentIndex + 1; } }
		public TurnObject CurrentPlayerToken { get { return _activeToken; } }
		public TurnObject LocalPlayerTurn { get { return _players[0].second; } }
		public TurnObject BotPlayerTurn { get { return _players[1].second; } }
		public List<SimplePair<ITurnPlayer, TurnObject>> Players { get { return _players; } }

		public TurnControllerEventNotifier Notifier { get { return _notifier; } }
		
		/// <summary>
		/// These setters push the new value to every existing token. Tokens registered later read
		/// the field in RegisterPlayer.
		/// </summary>
		public int MaxMoves {
			get { return _maxMoves; }
			set {
				_maxMoves = value;
				for (int i = 0; i < _players.Count; i++) {
					_players[i].second.MovesTotal = _maxMoves;
				}
			}
		}

		public int MaxTurns {
			get { return _maxTurns; }
			set {
				_maxTurns = value;
				for (int i = 0; i < _players.Count; i++) {
					_players[i].second.TurnsTotal = _maxTurns;
				}
			}
		}

		public int MaxCarryOver {
			get { return _maxCarry; }
			set {
				_maxCarry = value;
				for (int i = 0; i < _players.Count; i++) {
					_players[i].second.MaxMovesCarriedOver = _maxCarry;
				}
			}
		}

		public int Round {
			get { return _roundCount; }
			private set {
				_roundCount = value;
				// Every Round change raises ChangedRound. Reset writes _roundCount directly, so
				// resetting raises no event.
				_notifier.RaiseEvent(TurnControllerNotificationType.ChangedRound);
			}
		}

		/// <summary>
		/// Equals the turn limit because a round is one turn per player.
		/// </summary>
		public int TotalRounds { get { return _maxTurns; } }

		WaitForSeconds _waitToSwitch;
		public float TimeToSwitch {
			get { return _timeToSwitch; }
			set {
				_timeToSwitch = value;
				// The WaitForSeconds is rebuilt on each set and reused for every switch.
				_waitToSwitch = new WaitForSeconds(_timeToSwitch);
			}
		}

		void onTurnNotify(TurnObjectNotificationObject notification) {
			// Notifications from tokens other than the active one are ignored, and only a change
			// in turns used starts the chain.
			if (notification.Token != _activeToken) { return; }
			switch(notification.Type) {
			case TurnObjectNotificationType.TurnsUsedChanged:
				_controller.StartChain();
				break;
			}
		}

		void onControllerNotify(PuzzleMatrixControllerNotificationObject notification) {
			switch(notification.Type) {
			case PuzzleMatrixControllerNotificationType.GameStartinChainReaction:
				disableAllPlayers();
				break;
			case PuzzleMatrixControllerNotificationType.GameChainReactionFinished:
				nextPlayerTurn();
				break;
			}
		}

		const int kLocalPlayerIndex = 0;
		const int kBotPlayerIndex = 1;
	}
}

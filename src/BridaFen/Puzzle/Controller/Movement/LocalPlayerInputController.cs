/*
 * Routes local player input to one of four move controllers, chosen by the model's move type, and
 * registers itself as a turn player. The Token and Controls setters push the same value into all
 * four controllers, so whichever one is enabled later already holds the current token and
 * controls. checkMovementType enables exactly one controller for each known move type. Game-mode
 * notifications, token changes and unpausing all go through it, while pausing switches all four
 * off without consulting the model.
 */
using UnityEngine;
using BridaFen.Common.ObjectPool.Sync;
using BridaFen.Puzzle.Model;
using BridaFen.Common;
using BridaFen.Puzzle.Controller.Movement;
using BridaFen.Puzzle.Model.Notifiers;
using System;
using BridaFen.Common.Singleton;

namespace BridaFen.Puzzle.Controller.Movement {
	//Control user input, send movement request
	//Do not send more than one request per token
	public class LocalPlayerInputController : BaseMC<PuzzleMatrixModel>, ITurnPlayer {
		#region Editor variables
		[SerializeField]
		private TurnController _turnController;

		[SerializeField]
		private MatchButtonController _matchButton;

		[SerializeField]
		private SingleSlideMoveController _singleSlide;
		[SerializeField]
		private FreeSlideMoveController _freeSlide;
		[SerializeField]
		private SingleSwapMoveController _singleSwap;
		[SerializeField]
		private FreeSwapMoveController _freeSwap;
		#endregion
		
		#region Private variables
		//Controls container
		private IPuzzleMoveControl _myControls;
		//Player token
		private ITurnObject _token;
		
		//GamePause notification controller
		private GamePauseController _pauseController;
		#endregion
		
		protected override void Awake () {
			base.Awake ();
			// When no TurnController was assigned in the editor, FindComponent searches for one.
			// If that also fails, only an error is logged and null goes on to TurnControl, whose
			// setter then skips registration.
			if(_turnController == null) {
				Log.WarningNoTrace(">>>LocalPlayerController.Awake:: No TurnController reference. Searching for one");
				_turnController = gameObject.FindComponent<TurnController>();
				//If no turn controller detected, setup local
				if(_turnController == null) {
					Log.ErrorNoTrace(">>>LocalPlayerController.Awake:: Could not find any TurnController inside hierarchy");
				}
			}
			// Assigning through the property rather than the field is what registers this player
			// with the turn controller.
			TurnControl = _turnController;
		}

		void OnEnable() {
			//Get global pause notificator
			//Local player listen for game pause
			//CPU do not listen since it is controled only by model events
			_pauseController = HeavySingleton<BBFrontend>.instance.hud.pauseController;
			// The pause controller is read from the HUD singleton on each enable. If it is null,
			// no pause handling is wired, and OnDisable checks the same field so it only
			// unsubscribes what was subscribed.
			if(_pauseController != null) {
				_pauseController.Subscribe(onGamePause);
			}
		}

		void OnDisable() {
			if(_pauseController != null) {
				_pauseController.Unsubscribe(onGamePause);
			}
		}

		private void onGamePause(bool pause) {
			if(pause) {
				// Pausing switches off all four controllers. Resuming does not restore the earlier
				// flags but re-derives them from the model's move type.
				_freeSlide.enabled = false;
				_singleSlide.enabled = false;
				_singleSwap.enabled = false;
				_freeSwap.enabled = false;
			}
			else {
				checkMovementType();
			}
		}
		
		protected override void onModelSet() {
			//Listen only for new game presets
			myModel.Notifier.Subscribe(onModelNotify);
		}
		
		public ITurnObject Token {
			get {
				return _token;
			}
			set {
				_token = value;
				_freeSlide.Token = value;
				_singleSlide.Token = value;
				_singleSwap.Token = value;
				_freeSwap.Token = value;
				//Forbid input by turn system token
				checkMovementType();
       
				if(_matchButton != null) {
					_matchButton.Token = _token;
				}
			}
		}
		
		public IPuzzleMoveControl Controls {
			get {
				return _myControls;
			}
			set {
				_myControls = value;
				_freeSlide.Controls = value;
				_singleSlide.Controls = value;
				_singleSwap.Controls = value;
				_freeSwap.Controls = value;
			}
		}
		
		public TurnController TurnControl {
			get {
				return _turnController;
			}
			set {
				_turnController = value;
				if(_turnController != null) {
					_turnController.RegisterPlayer(this, true);
				}
			}
		}
		
		//Listen for events
		private void onModelNotify(PuzzleNotificationObject notification) {
			switch(notification.Type) {
			// Only game-mode changes are handled; every other notification type is ignored.
			case (PuzzleNotificationType.ChangedGameMode):
				checkMovementType();
				break;
			}
		}
		
		//Turn CollisionController for selected movement type
		private void checkMovementType() {
			// If MoveType matches none of the four cases, no controller's enabled flag changes.
			switch(myModel.MoveType) {
			case (PuzzleMatrixModelMoveType.FreeSlide):
				_freeSlide.enabled = true;
				_singleSlide.enabled = false;
				_singleSwap.enabled = false;
				_freeSwap.enabled = false;
				break;
				
			case (PuzzleMatrixModelMoveType.SingleSlide):
				_freeSlide.enabled = false;
				_singleSlide.enabled = true;
				_singleSwap.enabled = false;
				_freeSwap.enabled = false;
				break;
				
			case (PuzzleMatrixModelMoveType.SingleSwap):
				_freeSlide.enabled = false;
				_singleSlide.enabled = false;
				_singleSwap.enabled = true;
				_freeSwap.enabled = false;
				break;
				
			case (PuzzleMatrixModelMoveType.FreeSwap):
				_freeSlide.enabled = false;
				_singleSlide.enabled = false;
				_singleSwap.enabled = false;
				_freeSwap.enabled = true;
				break;
			}
		}

	}
}

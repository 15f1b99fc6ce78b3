/*
 * Abstract base for a piece-dragging input controller that listens to touch input only while its
 * turn token is active and has moves left. The Token setter subscribes to the token's notifier,
 * and each notification re-runs checkRegister. That method adds or removes the three touch
 * handlers on the shared TouchInputManager, and the registered flag stops handlers being attached
 * twice. Subclasses implement the touch callbacks and set currentPiece and the positionsMoved
 * counts. They then call a highlight helper and either requestTemporaryMove for a preview or
 * requestMove to commit.
 */
using BridaFen.Puzzle.View;
using System;
using UnityEngine;

namespace BridaFen.Puzzle.Controller.Movement
{
	public abstract class BaseMoveController : BaseMVC<BridaFen.Puzzle.Model.PuzzleMatrixModel, PuzzleMatrixView>, ITurnPlayer
	{
		[SerializeField]protected Camera _cameraView;
		[SerializeField]protected float _thoreshold;
		[SerializeField]protected Collider _myCollider;
		[SerializeField]protected BridaFen.Puzzle.View.PieceWrappingView _wrappingView;

		protected ITurnObject _token;
		protected BridaFen.Puzzle.Model.IPuzzleMoveControl _control;

		protected Vector2 direction = Vector2.zero;
		protected Vector2 originalPosition = Vector2.zero;

		protected PieceActiveView currentPiece;

		protected int positionsMovedX;
		protected int positionsMovedY;

		bool registered = false;

		/// <summary>
		/// Falls back to finding a camera and collider when none is assigned. It then makes sure
		/// the TouchInputManager singleton exists and points it at the camera before any handler
		/// can register.
		/// </summary>
		protected override void Awake() {
			base.Awake ();

			if (_cameraView == null) {
				Log.WarningNoTrace(">>>BaseMoveController.Awake:: No camera reference. Searching for one");
				if (_cameraView == null) {
					_cameraView = FindObjectOfType<Camera>();
				}
			}
			if (_myCollider == null) {
				Log.WarningNoTrace(">>>BaseMoveController.Awake:: No Collider reference. Searching for one");
				_myCollider = gameObject.FindComponent<Collider>();
			}

			Common.Singleton.Singleton<TouchInputManager>.Instantiate();
			Common.Singleton.Singleton<TouchInputManager>.instance.CurrentCamera = _cameraView;
		}

		void Start() {
			_myCollider.gameObject.SetActive(false);
		}

		/// <summary>
		/// Unhooking on disable stops the shared input manager from calling into a disabled
		/// controller. OnEnable re-checks the token so handlers come back if the turn is still
		/// playable.
		/// </summary>
		void OnDisable() {
			unregisterInputs();
		}

		protected virtual void OnEnable() {
			checkRegister();
		}

		public ITurnObject Token {
			get { return _token; }
			// Subscriptions made for a previous token are never removed. The captured copy
			// compared against _token is what turns them into no-ops.
			set {
				_token = value;
				if (_token != null) {
					ITurnObject subscribedToken = _token;
					// Only the current token reaches a live controller; stale or post-destroy notifications are dropped.
					_token.Notifier.Subscribe(notification => {
						if (this != null && subscribedToken == _token) {
							onTokenNotify(notification);
						}
					});
				}
			}

		}
		public BridaFen.Puzzle.Model.IPuzzleMoveControl Controls {
			get { return _control; }
			set { _control = value; }
		}
		protected void onTokenNotify(TurnObjectNotificationObject notification) {
			if (enabled) {
				checkRegister();
			}
		}
		/// <summary>
		/// When the state is neither Active nor Inactive and moves remain, neither branch runs and
		/// the current registration is left as it is.
		/// </summary>
		void checkRegister() {
			if (_token == null) { return; }
			if (_token.State == TurnState.Active && _token.MovesRemaining > 0) {
				registerInputs();
			}
			if (_token.State == TurnState.Inactive || _token.MovesRemaining <= 0) {
				unregisterInputs();
			}
		}

		void registerInputs() {
			if (!registered) { 
				TouchInputManager.instance.onFirstTouch += onFirstTouch;
				TouchInputManager.instance.onMove += onTouchMove;
				TouchInputManager.instance.onTouchEnd += onTouchEnd;
				registered = true;
			}
		}
		void unregisterInputs() {
			if (registered) { 
				TouchInputManager.instance.onFirstTouch -= onFirstTouch;
				TouchInputManager.instance.onMove -= onTouchMove;
				TouchInputManager.instance.onTouchEnd -= onTouchEnd;
				registered = false;
			}
		}

		protected abstract void onFirstTouch(GameObject obj, Vector2 position);
		protected abstract void onTouchMove(GameObject obj, Vector2 position);
		protected abstract void onTouchEnd(GameObject obj, Vector2 position);

		/// <summary>
		/// Each highlight helper first auto-darkens the whole board, then lifts the darkening from
		/// the cells the current piece may move through.
		/// </summary>
		protected void highlightCurrentPiece() {
			myView.AutoDarkAll(true);
			currentPiece.MoveHighlight.AutoDark = false;
			currentPiece.MoveHighlight.Darklight(false);
		}

		protected void highlightVecinity() {
			myView.AutoDarkAll(true);
			myView.ClearDarkVecinity(currentPiece.CurrentRow, currentPiece.CurrentColumn);
		}

		protected void highlightRowCol() {
			myView.AutoDarkAll(true);
			myView.AutoDarkRow(currentPiece.CurrentRow, false);
			myView.ClearDarkRow(currentPiece.CurrentRow);
			myView.AutoDarkCol(currentPiece.CurrentColumn, false);
			myView.ClearDarkCol(currentPiece.CurrentColumn);
		}

		protected void highlightRow() {
			myView.AutoDarkAll(true);
			myView.AutoDarkRow(currentPiece.CurrentRow, false);
			myView.ClearDarkRow(currentPiece.CurrentRow);
		}
		protected void highlightCol() {
			myView.AutoDarkAll(true);
			myView.AutoDarkCol(currentPiece.CurrentColumn, false);
			myView.ClearDarkCol(currentPiece.CurrentColumn);
		}

		protected void requestTemporaryMove() {
			BridaFen.Puzzle.Model.Movements.MoveRequest req = new BridaFen.Puzzle.Model.Movements.MoveRequest();
			req.OriginRow = currentPiece.CurrentRow;
			req.OriginCol = currentPiece.CurrentColumn;
			// The target wraps around the board. For example, with Rows 6, CurrentRow 4 and
			// positionsMovedY +3, (6+4+3)%6 gives row 1. Adding Rows first keeps the sum
			// non-negative for moves back by up to Rows.
			req.TargetRow = Mathf.Abs((myModel.Rows + currentPiece.CurrentRow + positionsMovedY) % myModel.Rows);
			req.TargetCol = Mathf.Abs((myModel.Cols + currentPiece.CurrentColumn + positionsMovedX) % myModel.Cols);
			// The preview runs on the model's temporary state: it saves that state, applies one
			// move, scans and marks close-to-match pieces, then switches back. The second scan on
			// the real state only drives the visible match marks.
			myModel.SwitchToTemporary(true);
			myModel.ClearCloseToMatch();
			myModel.SaveTemporaryState();
			myModel.RequestMovePiece(req);
			myModel.ExecuteTemporaryOneMovement();//temporary movement
			myModel.ScanForMatches();
			myModel.MarkCloseToMatch();
			myModel.SwitchToTemporary(false);
			myModel.ScanForMatches();//visual scan (would not set adyacent on model, but still scans on model)
			myModel.MarkMatches();
		}

		protected void requestMove() {
			BridaFen.Puzzle.Model.Movements.MoveRequest req = new BridaFen.Puzzle.Model.Movements.MoveRequest();
			req.OriginRow = currentPiece.CurrentRow;
			req.OriginCol = currentPiece.CurrentColumn;
			req.TargetRow = Mathf.Abs((myModel.Rows + currentPiece.CurrentRow + positionsMovedY) % myModel.Rows);
			req.TargetCol = Mathf.Abs((myModel.Cols + currentPiece.CurrentColumn + positionsMovedX) % myModel.Cols);
			myModel.ClearCloseToMatch();
			// A drop back on the origin goes straight to the model. This bypasses _control, whose
			// ExecuteOneMovement would spend a move from the turn token.
			if (req.OriginRow == req.TargetRow && req.OriginCol == req.TargetCol) {
				myModel.RequestMovePiece(req);
				myModel.ExecuteOneMovement();//moves on matrix
			} else {
				_control.RequestMovePiece(req);
				_control.ExecuteOneMovement();//moves with ITurnController
			}
		}
	}
}

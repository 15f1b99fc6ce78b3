using UnityEngine;
using BridaFen.Common.ObjectPool.Sync;
using BridaFen.Common.Holders;
using BridaFen.Common;
using BridaFen.Puzzle.View;
using BridaFen.Puzzle.Model;
using BridaFen.Common.Singleton;
using BridaFen.Puzzle.Controller.Movement;

namespace BridaFen.Puzzle.Controller.Movement {
	/// <summary>
	/// Lets a single piece follow the finger freely; the step counts taken from the total drag go
	/// to requestMove when the touch ends.
	/// </summary>
	public class FreeSwapMoveController : BaseMoveController {
		#region Editor variables
		[SerializeField]
		private Vector3 _targetScale;
		#endregion

		#region Private variables
		//Last recorded finger position (to detect drag direction)
		private Vector2 lastPosition = Vector2.zero;
		//Total movement in single drop
		private Vector2 totalDelta = Vector2.zero;
		#endregion

		protected override void OnEnable() {
			//Deactivate outside piece objects (with backgrounds)
			_wrappingView.Activate(false);
			base.OnEnable();
		}

		protected override void onFirstTouch(GameObject obj, Vector2 position) {
			//Check for view
			PieceActiveView view = myView.Recognize(obj);
			if(view != null) {
				currentPiece = view;
				// The scale is enlarged while the piece is held and set back to one on release.
				currentPiece.transform.localScale = _targetScale;
				//Activate collider for loop recognition and satellite objects for drag detection
				_myCollider.gameObject.SetActive(true);
				highlightCurrentPiece();
			}
			originalPosition = position;
			positionsMovedX = 0;
			positionsMovedY = 0;
			lastPosition = position;
			totalDelta = Vector2.zero;
		}
		
		protected override void onTouchMove(GameObject obj, Vector2 position) {
			if(currentPiece == null) return;

			float distance = Vector2.Distance(originalPosition, position);
			//Detect delta
			totalDelta = totalDelta + (position - lastPosition);

			//Human finger is too thick, so applying a shift vector
			if(distance >= _thoreshold) {
				currentPiece.transform.position = position;
				// A z of -5 draws the held piece in front of the others; onTouchEnd sets it back
				// to 0.
				currentPiece.transform.localPosition = currentPiece.transform.localPosition.NewZ(-5f);

				moveDelta(true, true);
			}
			lastPosition = position;
		}
		
		protected override void onTouchEnd(GameObject obj, Vector2 position) {
			if(currentPiece == null) return;
			
			currentPiece.transform.localPosition = currentPiece.transform.localPosition.NewZ(0f);
			currentPiece.transform.localScale = Vector3.one;
			//Clear dark from all pieces
			myView.ClearDarkAll();
			//Reset colliders and deactivate satellite objects
			_myCollider.gameObject.SetActive(false);

			//Present objects back to their original positions
			requestMove();
			currentPiece = null;
			lastPosition = Vector3.zero;
		}

		/// <summary>
		/// Works like the slide version, rounding half-piece steps to whole pieces, but only
		/// records them and requests no temporary move.
		/// </summary>
		private void moveDelta(bool horizontal, bool vertical) {
			//Detect if whole piece have moved
			if(horizontal) {
				//Each piece width equals 2 positions, 
				int _cells = Mathf.FloorToInt (Mathf.Abs (totalDelta.x / (myView.PieceSize.x * 0.5f))) * (totalDelta.x < 0 ? -1 : 1);
				int newpos = (_cells % 2) + (_cells / 2);
				if(newpos != positionsMovedX) {
					positionsMovedX = newpos;
				}
			}
			if(vertical) {
				//Each piece height equals 2 positions
				int _cells = Mathf.FloorToInt (Mathf.Abs (totalDelta.y / (myView.PieceSize.y * 0.5f))) * (totalDelta.y < 0 ? -1 : 1);
				int newpos = (_cells % 2) + (_cells / 2);
				if(newpos != positionsMovedY) {
					positionsMovedY = newpos;
				}
			}
		}
	}
}

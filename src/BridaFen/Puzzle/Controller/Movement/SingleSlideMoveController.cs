using UnityEngine;
using BridaFen.Common.ObjectPool.Sync;
using BridaFen.Puzzle.Model;
using BridaFen.Common;
using BridaFen.Puzzle.Controller.Movement;
using BridaFen.Puzzle.View;
using BridaFen.Common.Singleton;

namespace BridaFen.Puzzle.Controller.Movement {
	/// <summary>
	/// A swipe past the threshold gives exactly one step along a single axis, and the move is sent
	/// right away without a drag.
	/// </summary>
	public class SingleSlideMoveController : BaseMoveController {
		#region Editor variables
		[SerializeField]
		private PortalEffectController _portal;
		#endregion
		
		protected override void OnEnable() {
			//Enable outside piece objects (with backgrounds)
			_wrappingView.Activate(true);
			base.OnEnable();
		}

		protected override void onFirstTouch(GameObject obj, Vector2 position) {
			//Check for view
			PieceActiveView view = myView.Recognize(obj);
			if(view != null) {
				currentPiece = view;
				highlightRowCol();
				//Activate collider for loop recognition and satellite objects for drag detection
				_myCollider.gameObject.SetActive(true);
			}
			originalPosition = position;
			positionsMovedX = 0;
			positionsMovedY = 0;
		}
		
		protected override void onTouchMove(GameObject obj, Vector2 position) {
			if(currentPiece == null) return;
			
			//The longer the distance the faster direction is detected
			float distance = Vector2.Distance(originalPosition, position);
			//Detect dragging direction
			if(direction == Vector2.zero && distance > _thoreshold) {
				
				float angle = TouchInputManager.instance.GetSwipeAngle();
				//Angular uncertainty +-45 degrees, X axis movement
				if((0f <= angle && angle < 45f) || (315f < angle && angle <= 360f)) {
					direction = Vector2.right;
					// Only the counter for the chosen axis is set to plus or minus one; the other
					// stays at the zero set on first touch.
					positionsMovedX = 1;
					_portal.OpenPortalHorizontal(currentPiece.CurrentRow);
				}
				//Y axis UP
				if(45f <= angle && angle < 135f) {	
					direction = Vector2.up;	
					positionsMovedY = 1;
					_portal.OpenPortalVertical(currentPiece.CurrentColumn);				
				}
				//X axis LEFT
				if(135f <= angle && angle < 225f) {	
					direction = Vector2.right * -1f;
					positionsMovedX = -1;
					_portal.OpenPortalHorizontal(currentPiece.CurrentRow);
				}
				//Y axis DOWN
				if(225f <= angle && angle < 315f) {	
					direction = Vector2.up * -1f;
					positionsMovedY = -1;
					_portal.OpenPortalVertical(currentPiece.CurrentColumn);
				}
				//_singleSlide does not need to apply dragging
				//Call onTouchEnd directly
				onTouchEnd();
			}
		}

		protected override void onTouchEnd(GameObject obj, Vector2 position) {
			onTouchEnd();
		}

		/// <summary>
		/// currentPiece is null after the first call, so a second call from the real touch end does
		/// nothing.
		/// </summary>
		private void onTouchEnd() {
			//Do nothing if no currentPiece found
			if(currentPiece == null) return;
			_portal.ClosePortals();

			//Clear dark from all pieces
			myView.ClearDarkAll();
			//Reset colliders and deactivate satellite objects
			_myCollider.gameObject.SetActive(false);

			//Present objects back to their original positions
			requestMove();
			currentPiece = null;
			direction = Vector2.zero;
		}
	}
}

using UnityEngine;
using BridaFen.Common.ObjectPool.Sync;
using BridaFen.Puzzle.Model;
using BridaFen.Common;
using BridaFen.Puzzle.Controller.Movement;
using BridaFen.Puzzle.View;
using BridaFen.Common.Singleton;

namespace BridaFen.Puzzle.Controller.Movement {
	//Press and swipe for single piece position change
	public class SingleSwapMoveController : BaseMoveController {

		protected override void OnEnable() {
			//Disable outside piece objects (with backgrounds)
			_wrappingView.Activate(false);
			base.OnEnable();
		}

		protected override void onFirstTouch(GameObject obj, Vector2 position) {
			//Check for view
			PieceActiveView view = myView.Recognize(obj);
			if(view != null) {
				currentPiece = view;
				highlightVecinity();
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
				//Angular uncertainty +-22.5 degrees, X axis RIGHT
				if((0f <= angle && angle < 22.5f) || (337.5f <= angle && angle <= 360f)) {
					direction = new Vector2(1, 0);
					positionsMovedX = 1;
					positionsMovedY = 0;
				}
				//Diagonal UP RIGHT
				if(22.5f <= angle && angle < 67.5f) {	
					direction = new Vector2(1, 1);
					positionsMovedX = 1;
					positionsMovedY = 1;	
				}
				//Y axis UP
				if(67.5f <= angle && angle < 112.5f) {	
					direction = new Vector2(0, 1);
					positionsMovedX = 0;
					positionsMovedY = 1;
				}
				//Diagonal UP LEFT
				if(112.5f <= angle && angle < 157.5f) {	
					direction = new Vector2(-1, 1);
					positionsMovedX = -1;
					positionsMovedY = 1;
				}
				if(157.5f <= angle && angle < 202.5f) {	
					direction = new Vector2(-1, 0);
					positionsMovedX = -1;
					positionsMovedY = 0;
				}
				if(202.5f <= angle && angle < 247.5f) {	
					direction = new Vector2(-1, -1);
					positionsMovedX = -1;
					positionsMovedY = -1;
				}
				if(247.5f <= angle && angle < 292.5f) {	
					direction = new Vector2(0, -1);
					positionsMovedX = 0;
					positionsMovedY = -1;
				}
				if(292.5f <= angle && angle < 337.5f) {	
					direction = new Vector2(1, -1);
					positionsMovedX = 1;
					positionsMovedY = -1;
				}
				//_singleSwap does not need to apply dragging
				//Call onTouchEnd directly
				onTouchEnd();
			}
		}
		
		protected override void onTouchEnd(GameObject obj, Vector2 position) {
			onTouchEnd();
		}
		
		private void onTouchEnd() {
			//Do nothing if no currentPiece found
			if(currentPiece == null) return;
			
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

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
	/// Drags a whole row or column with wrap-around: the line is held in a container, cloned one
	/// line-length to each side, and moved by the finger's delta until release.
	/// </summary>
	public class FreeSlideMoveController : BaseMoveController {
		#region Editor variables
		[SerializeField]
		private GameObjectSyncPool _piecePool;

		[SerializeField]
		private PortalEffectController _portal;
		#endregion

		#region Private variables
		//Object holder
		private GameObjectHolder _container;
		//Is container full?
		private bool _containerFull;

		//Last recorded finger position (to detect drag direction)
		private Vector2 lastPosition = Vector2.zero;
		//Total movement in single drop
		private Vector2 totalDelta = Vector2.zero;
		#endregion
		
		/// <summary>
		/// The container is created here and is given the same pool that onFirstTouch and
		/// onTouchEnd walk to toggle colliders.
		/// </summary>
		protected override void Awake () {
			base.Awake ();
			//Object holder
			_container = gameObject.AddComponentAsChild<GameObjectHolder>();
			//Assing pool
			_container.Pool = _piecePool;
		}

		protected override void OnEnable() {
			//Enable outside piece objects (with backgrounds)
			_wrappingView.Activate(true);
			base.OnEnable();
		}

		/// <summary>
		/// Position, step counters, lastPosition and totalDelta are reset even when no piece was
		/// hit, so a later move starts from fresh values.
		/// </summary>
		protected override void onFirstTouch(GameObject obj, Vector2 position) {
			//Check for view
			PieceActiveView view = myView.Recognize(obj);
			if(view != null) {
				currentPiece = view;
				highlightRowCol();
				//Activate collider for loop recognition and satellite objects for drag detection
				_myCollider.gameObject.SetActive(true);

				// Colliders on pooled objects stay off until onTouchEnd turns them back on.
				_piecePool.ApplyAllPool(delegate (GameObject go) {
					//Disable colliders of active objects for better recognition of nearby objects
					go.collider.enabled = false;
				});
			}
			originalPosition = position;
			positionsMovedX = 0;
			positionsMovedY = 0;
			lastPosition = position;
			totalDelta = Vector2.zero;
		}
		
		protected override void onTouchMove(GameObject obj, Vector2 position) {
			if(currentPiece == null) return;
			
			//The longer the distance the faster direction is detected
			float distance = Vector2.Distance(originalPosition, position);
			//Detect direction
			if(direction == Vector2.zero && distance > _thoreshold) {
				
				float angle = TouchInputManager.instance.GetSwipeAngle();
				//Angular uncertainty +-45 degrees, X axis movement
				if((0f <= angle && angle < 45f) || (315f < angle && angle <= 360f)) {
					highlightRow();
					direction = Vector2.right;
					_portal.OpenPortalHorizontal(currentPiece.CurrentRow);
				}
				//Y axis UP
				if(45f <= angle && angle < 135f) {	
					highlightCol();
					direction = Vector2.up;	
					_portal.OpenPortalVertical(currentPiece.CurrentColumn);					
				}
				//X axis LEFT
				if(135f <= angle && angle < 225f) {	
					highlightRow();
					direction = Vector2.right * -1f;
					_portal.OpenPortalHorizontal(currentPiece.CurrentRow);
				}
				//Y axis DOWN
				if(225f <= angle && angle < 315f) {	
					highlightCol();
					direction = Vector2.up * -1f;
					_portal.OpenPortalVertical(currentPiece.CurrentColumn);
				}
			}
			//Move objects after direction lock
			if(direction == Vector2.right || direction == Vector2.right * -1f) { //HORIZONTAL
				//Save total delta for proper single piece position coherency
				totalDelta = new Vector2(totalDelta.x + (position.x - lastPosition.x), 0f);

				//Detect delta
				float delta = position.x - lastPosition.x;
				//Select row objects
				collectObjects(currentPiece.CurrentRow, -1);

				//Move collected objects/soft holder
				moveDelta(new Vector3(delta, 0f, 0f), true, false);
				//Return objects if drag direction changed
				if(Mathf.Abs(originalPosition.x - position.x) < _thoreshold) {
					highlightRowCol();
					direction = Vector2.zero;
					//Destroy all objects collectd
					_container.transform.Zero();
					returnObjects();
					//Reset origin point
					originalPosition = position;
					_portal.ClosePortals();
				}
			}

			if(direction == Vector2.up || direction == Vector2.up * -1f) { //VERTICAL
				//Save total delta for proper single piece position coherency
				totalDelta = new Vector2(0f, totalDelta.y + (position.y - lastPosition.y));

				//Detect delta
				float delta = position.y - lastPosition.y;
				//Select column objects
				collectObjects(-1, currentPiece.CurrentColumn);
				//Move collected objects/soft holder
				moveDelta(new Vector3(0f, delta, 0f), false, true);
				//Return objects if drag direction changed
				if(Mathf.Abs(originalPosition.y - position.y) < _thoreshold) {
					highlightRowCol();
					direction = Vector2.zero;
					//Destroy all objects collected
					_container.transform.Zero();
					returnObjects();
					//Reset origin point
					originalPosition = position;
					_portal.ClosePortals();
				}
			}
			//Save last position
			lastPosition = position;
		}

		/// <summary>
		/// Step counts are applied before the null check, so they are committed even when no piece
		/// was selected.
		/// </summary>
		protected override void onTouchEnd(GameObject obj, Vector2 position) {
			//Add moved position to store piece data
			if(positionsMovedX != 0) _container.MovePositions(positionsMovedX);
			if(positionsMovedY != 0) _container.MovePositions(positionsMovedY);

			//Do nothing if no currentPiece found
			if(currentPiece == null) return;
			_portal.ClosePortals();
			//Disable outside piece objects (with backgrounds)
			_wrappingView.Activate(false);
			
			//Clear dark from all pieces
			myView.ClearDarkAll();
			//Reset colliders and deactivate satellite objects
			_myCollider.gameObject.SetActive(false);

			// Turns back on the pooled colliders that onFirstTouch turned off.
			_piecePool.ApplyAllPool(delegate (GameObject go) {
				//Reset colliders
				go.collider.enabled = true;
			});
			//Destroy all unnecassary objects
			returnObjects();
			//Present objects back to their original positions
			requestMove();
			currentPiece = null;
			direction = Vector2.zero;
			lastPosition = Vector3.zero;

			//Enable outside piece objects (with backgrounds)
			_wrappingView.Activate(true);
		}
		//Operations on container
		private void collectObjects(int row, int col) {
			// While _containerFull is set, the same line is never collected twice, so the clone
			// count does not grow on each move event.
			if(!_containerFull) {
				//Select only objects in same row and column
				myView.ExecuteOnEveryPiece(delegate (PieceActiveView p) {
					if(row >= 0 && p.CurrentRow == row) {
						_container.HoldThis(p.gameObject);
					}
					else if(col >= 0 && p.CurrentColumn == col) {
						_container.HoldThis(p.gameObject);
					}
				});
				//Clone row batch
				if(row >= 0) {
					Vector3 colNegMovement = new Vector3(myView.PieceSize.x * _container.OriginalCount, 0f, 0f);
					Vector3 colPosMovement = new Vector3(myView.PieceSize.x * _container.OriginalCount * -1, 0f, 0f);
					_container.CloneAll(colNegMovement, clonePieceType);
					_container.CloneAll(colPosMovement, clonePieceType);
				}
				//Clone column batch
				if(col >= 0) {
					Vector3 rowNegMovement = new Vector3(0f, myView.PieceSize.y * _container.OriginalCount, 0f);
					Vector3 rowPosMovement = new Vector3(0f, myView.PieceSize.y * _container.OriginalCount * -1, 0f);
					_container.CloneAll(rowNegMovement, clonePieceType);
					_container.CloneAll(rowPosMovement, clonePieceType);
				}
				//@Hotfix for some pieces left empty (not cloned)
				Invoke("showClones", 0.1f);
			}
			//Freeze container when second move occurs to forbit re-collecting of increasing number of pieces
			_containerFull = true;
		}
		//Configure clone pieces for proper functioning 
		private void showClones() {
			_container.ExecuteOnEveryClone(delegate (GameObject go, int index) {
				//@Show all clones after cloning (pieces are disabled by default when cloning)
				go.GetComponent<PieceActiveView>().Show();
			});
		}
		/// <summary>
		/// Shares the original's Dictionary with the clone and links the clone's model to the
		/// original model through a reflection component.
		/// </summary>
		private void clonePieceType(GameObject original, GameObject clone) {
			PieceActiveModel originalModel = original.FindComponent<PieceActiveModel>();
			PieceActiveModel cloneModel = clone.FindComponent<PieceActiveModel>();
			PieceActiveView cloneView = clone.FindComponent<PieceActiveView>();
			PieceActiveView originalView = original.FindComponent<PieceActiveView>();
			cloneView.Dictionary = originalView.Dictionary;
			PieceActiveModelCloneReflection reflection = cloneModel.gameObject.EnsureComponent<PieceActiveModelCloneReflection>();
			reflection.SetOriginalModel(originalModel);
		}
		private void moveDelta(Vector3 delta, bool horizontal, bool vertical) {
			//Move soft holder
			_container.transform.localPosition += delta;
			//Detect if whole piece have moved
			if(horizontal) {
				//Each piece width equals 2 positions, 
				int _cells = Mathf.FloorToInt (Mathf.Abs (totalDelta.x / (myView.PieceSize.x * 0.5f))) * (totalDelta.x < 0 ? -1 : 1);
				int newpos = (_cells % 2) + (_cells / 2);
				// A temporary move is requested only when the whole-piece count changes, not on
				// every frame.
				if(newpos != positionsMovedX) {
					positionsMovedX = newpos;
					requestTemporaryMove();
				}
			}
			if(vertical) {
				//Each piece height equals 2 positions
				int _cells = Mathf.FloorToInt (Mathf.Abs (totalDelta.y / (myView.PieceSize.y * 0.5f))) * (totalDelta.y < 0 ? -1 : 1);
				int newpos = (_cells % 2) + (_cells / 2);
				if(newpos != positionsMovedY) {
					positionsMovedY = newpos;
					requestTemporaryMove();
				}
			}
		}
		private void returnObjects() {
			// Clone reflections are reset before clones are destroyed, so each clone's link to its
			// original model is cleared first.
			if(_containerFull) {
				//Return all objects to their pool
				_container.ExecuteOnEveryClone(delegate (GameObject go, int index) {
					PieceActiveModelCloneReflection reflection = go.FindComponent<PieceActiveModelCloneReflection>();
					if(reflection != null) reflection.Reset();
				});
				_container.ReturnAll();
				_container.ResetTransform();
				_container.DestroyClones();
			}
			_containerFull = false;
		}
	}
}

/*
 * Keeps the PieceActiveModel on this GameObject in step with another model by subscribing to that
 * model's notifier and mirroring each change it reports. SetOriginalModel detaches from any
 * previous source, subscribes to the new one and copies its state once. Reset only detaches; it
 * leaves the clone's state as it is.
 */
using UnityEngine;
using BridaFen.Puzzle.Model.Notifiers;

namespace BridaFen.Puzzle.Model
{
	public class PieceActiveModelCloneReflection : MonoBehaviour 
	{
		private PieceActiveModel _originalModel = null;
		private PieceActiveModel _cloneModel = null;
		private bool _subscribed = false;

		void Awake()
		{
			// The clone is the model found on this same GameObject; notifications are ignored if
			// none was found.
			_cloneModel = gameObject.FindComponent<PieceActiveModel>();	
		}

		public void Reset()
		{
			// Unsubscribes only after a real subscription, so calling Reset twice, or before any
			// source is set, does nothing.
			if ( _originalModel != null && _subscribed )
			{
				_originalModel.Notifier.Unsubscribe( onModelNotification );	
			}
			_originalModel = null;
			_subscribed = false;
		}

		public void SetOriginalModel( PieceActiveModel original )
		{
			Reset();
			_originalModel = original;	
			// A null source leaves the reflection detached after the Reset above.
			if ( _originalModel != null )
			{
				_originalModel.Notifier.Subscribe( onModelNotification );
				_cloneModel.Copy( _originalModel );
				_subscribed = true;
			}
		}

		private void onModelNotification( PieceActiveNotificationObject notification )
		{
			if ( _cloneModel == null ) return;
			
			// Each case pushes the original's current value through the clone's own setter, so the
			// clone raises its own event only when the value differs; Set copies everything and
			// Reset clears the clone.
			switch( notification.Type )
			{
				case(PieceActiveNotificationType.Set):
					_cloneModel.Copy( _originalModel );
					break;

				case(PieceActiveNotificationType.Reset):
					_cloneModel.Reset();
					break;

				case(PieceActiveNotificationType.MarkedMatchType):
					_cloneModel.CurrentMatchType = _originalModel.CurrentMatchType;
					break;
				
				case(PieceActiveNotificationType.MarkedAsMatch):
					_cloneModel.isMatch = _originalModel.isMatch;
					break;
				
				case(PieceActiveNotificationType.MarkedAsCloseToMatch):
					_cloneModel.isCloseToMatch = _originalModel.isCloseToMatch;
					break;
				
				case(PieceActiveNotificationType.ChangedType):
					_cloneModel.Type = _originalModel.Type;
					break;
				
				case(PieceActiveNotificationType.ChangedTemporaryPosition):
					_cloneModel.SetTemporaryPosition( _originalModel.TemporaryRow, _originalModel.TemporaryColumn );
					break;
				
				case(PieceActiveNotificationType.ChangedPosition):
					_cloneModel.SetPosition( _originalModel.CurrentRow, _originalModel.CurrentColumn );
					break;
			}
		}
	}
}

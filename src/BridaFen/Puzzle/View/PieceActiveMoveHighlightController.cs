/*
 * Dims a piece that is neither matched nor close to a match by tweening a target object's scale
 * and local position. Matched or close pieces are restored to unit scale and zero position. With
 * AutoDark on, each MarkedAsMatch or MarkedAsCloseToMatch notification re-evaluates the piece.
 * Darklight can also be driven directly. Each new tween kills the previous one, so the latest
 * request wins.
 */
using UnityEngine;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Notifiers;

using BridaFen.Puzzle.View;
using BridaFen.Animations.Player;

using BridaFen.Animations.Player.Base;


namespace BridaFen.Puzzle.View
{
	public class PieceActiveMoveHighlightController : BaseModelView<PieceActiveModel>
	{
		[SerializeField]
		private GameObject _targetObject;
		
		[SerializeField]
		private Vector3 _targetScale;
		
		[SerializeField]
		private Vector3 _targetPosition;
		
		[SerializeField]
		protected TweenParamsContainer _tweenParams;
		
		/// <summary>
		/// When false, mark notifications leave the highlight unchanged.
		/// </summary>
		private bool _autoDark;
		
		private Holoville.HOTween.Tweener _currentTween;
		
		public override void SetModel (PieceActiveModel model)
		{
			base.SetModel (model);
			myModel.Notifier.Subscribe(onNotified);
		}
		
		private void onNotified( PieceActiveNotificationObject notification )
		{
			switch( notification.Type )
			{
			case PieceActiveNotificationType.MarkedAsMatch:
			case PieceActiveNotificationType.MarkedAsCloseToMatch:
				onMarkUpdate();
				break;
			default:
				break;
			}
		}
		
		private void onMarkUpdate()
		{
			if( _autoDark )
			{
				AutoDarklight();
			}
		}
		
		/// <summary>
		/// Setting AutoDark applies the current state at once, even when it is set to false.
		/// </summary>
		public bool AutoDark
		{
			get { return _autoDark; }
			set 
			{
				_autoDark = value;
				AutoDarklight();
			}
		}
		
		public void AutoDarklight()
		{
			// Either flag keeps the piece lit. Only a piece with both flags false gets darkened.
			if( myModel.isMatch || myModel.isCloseToMatch )
			{
				Darklight(false);
			}
			else
			{
				Darklight(true);
			}
		}
		
		public void Darklight( bool on )
		{
			if( on )
			{
				doAnimation(_targetScale, _targetPosition);
			}
			else
			{
				// Restoring always targets unit scale and zero position, whatever the object's
				// values were before dimming.
				doAnimation(Vector3.one, Vector3.zero);
			}
		}
		
		/// <summary>
		/// HOTween drives these two properties by the names passed to Prop in doAnimation.
		/// </summary>
		public Vector3 localScale
		{
			get { return _targetObject.transform.localScale; }
			set { _targetObject.transform.localScale = value; }
		}
		
		public Vector3 localPosition
		{
			get { return _targetObject.transform.localPosition; }
			set { _targetObject.transform.localPosition = value; }
		}
		
		private void doAnimation( Vector3 scaleTarget, Vector3 positionTarget )
		{
			// Killing the old tween stops it from continuing to write scale and position against
			// the new one.
			if( _currentTween != null )
			{
				_currentTween.Kill();
			}
			
			Holoville.HOTween.TweenParms next;
			next = new Holoville.HOTween.TweenParms();
			TweenParamsContainer.ApplyTo(next, _tweenParams);
			next.Prop("localScale", scaleTarget);
			next.Prop("localPosition", positionTarget);
			next.OnComplete(onTweenComplete);
			
			_currentTween = Holoville.HOTween.HOTween.To(this, _tweenParams.duration, next);
		}
		
		private void onTweenComplete()
		{
			_currentTween.Kill();
			_currentTween = null;
		}
	}
}

/*
 * Grows and turns a piece token in, or back out, with one HOTween tween plus a companion
 * animation. Show and a change to a scroll piece type both tween from the origin to the target
 * scale and rotation. Hide tweens back from target to origin. HOTween drives the localScale and
 * localRotation properties by name, and their setters write to both the token and the player. At
 * most one tween runs at a time. Each completion stops and hides the player, then calls the stored
 * callback.
 */
using UnityEngine;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Notifiers;

using BridaFen.Puzzle.View;
using BridaFen.Animations.Player;

using BridaFen.Animations.Player.Base;


namespace BridaFen.Puzzle.View
{
	public class PieceActiveFadeInController : BaseModelView<PieceActiveModel>
	{
		[SerializeField]
		protected TweenParamsContainer _tweenParams;
		
		[SerializeField]
		private BaseAnimatorPlayer _player;
		
		[SerializeField]
		private GameObject _pieceToken;
		
		[SerializeField]
		private Vector3 _originScale;
		
		[SerializeField]
		private Quaternion _originRotation;
		
		[SerializeField]
		private Vector3 _targetScale;
		
		[SerializeField]
		private Quaternion _targetRotation;
		
		/// <summary>
		/// The only running tween. Every new fade kills it first so two tweens never write the same
		/// properties.
		/// </summary>
		private Holoville.HOTween.Tweener _currentTween;
		
		private System.Action _showCallback;
		
		private System.Action _hideCallback;
		
		public override void SetModel (PieceActiveModel model)
		{
			base.SetModel (model);
			myModel.Notifier.Subscribe(onNotified);
		}
		
		private void onNotified( PieceActiveNotificationObject notification )
		{
			switch( notification.Type )
			{
			case PieceActiveNotificationType.ChangedType:
				onChangeType();
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// A type change replays the fade-in without touching _isVisible. Its completion still
		/// calls the _showCallback stored by the last Show.
		/// </summary>
		private void onChangeType()
		{
			if( BBPieceTypeHandler.IsScrollPiece(myModel.Type) )
			{
				doFadeIn();
			}
		}
		
		/// <summary>
		/// HOTween reads and writes this property by the name "localScale". The setter mirrors each
		/// value onto the player so both grow together.
		/// </summary>
		public Vector3 localScale
		{
			get { return _pieceToken.transform.localScale;}
			set
			{
				_pieceToken.transform.localScale = value;
				_player.transform.localScale = value;
			}
		}
		
		public Quaternion localRotation
		{
			get { return _pieceToken.transform.localRotation; }
			set
			{
				_pieceToken.transform.localRotation = value;
				_player.transform.localRotation = value;
			}
		}
		
		public override void Show (System.Action callback)
		{
			// A repeated Show is ignored, and its callback is dropped.
			if( _isVisible )
			{
				return;
			}
			
			_isVisible = true;
			_showCallback = callback;
			
			doFadeIn();
		}
		
		private void killCurrentTween()
		{
			if(_currentTween != null)
			{
				_currentTween.Kill();
				_currentTween = null;
			}
		}
		
		private void doFadeIn()
		{
			killCurrentTween();
			
			// Start values are set explicitly, so a fade interrupted halfway restarts from the
			// origin instead of its current state.
			localScale = _originScale;
			localRotation = _originRotation;
			
			Holoville.HOTween.TweenParms next;
			next = new Holoville.HOTween.TweenParms();
			TweenParamsContainer.ApplyTo(next, _tweenParams);
			next.Prop("localScale", _targetScale);
			next.Prop("localRotation", _targetRotation);
			next.OnComplete(onShowComplete);
			
			_currentTween = Holoville.HOTween.HOTween.To(this, _tweenParams.duration, next);
			
			_player.gameObject.SetActive(true);
			_player.PlayFirst();
		}
		
		/// <summary>
		/// Killing the tween clears the reference, so the next fade does not try to kill a finished
		/// tween.
		/// </summary>
		private void onShowComplete()
		{
			killCurrentTween();
			
			_player.Stop();
			_player.gameObject.SetActive(false);
			
			if(_showCallback != null)
			{
				_showCallback();
			}
		}
		
		/// <summary>
		/// Mirrors Show: it is ignored when already hidden, and it tweens from target back to
		/// origin.
		/// </summary>
		public override void Hide (System.Action callback)
		{
			if( _isVisible == false )
			{
				return;
			}
			
			_isVisible = false;
			_hideCallback = callback;
			
			killCurrentTween();
			
			localScale = _targetScale;
			localRotation = _targetRotation;
			
			Holoville.HOTween.TweenParms next;
			next = new Holoville.HOTween.TweenParms();
			TweenParamsContainer.ApplyTo(next, _tweenParams);
			next.Prop("localScale", _originScale);
			next.Prop("localRotation", _originRotation);
			next.OnComplete(onHideComplete);
			
			_currentTween = Holoville.HOTween.HOTween.To(this, _tweenParams.duration, next);
			
			_player.gameObject.SetActive(true);
			_player.PlayFirst();
		}
		
		private void onHideComplete()
		{
			killCurrentTween();
			
			_player.Stop();
			_player.gameObject.SetActive(false);
			
			if(_hideCallback != null)
			{
				_hideCallback();
			}
		}
		
	}
}

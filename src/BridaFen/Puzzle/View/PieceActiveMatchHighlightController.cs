/*
 * Keeps a piece's highlight player in step with its model. SetModel subscribes to the model's
 * notifier; ChangedType goes through UpdateView, while Reset, MarkedAsMatch and
 * MarkedAsCloseToMatch call doAutoHighlight directly, and every path ends in doHighlight.
 * Dictionary should be assigned before notifications arrive, or the player is hidden with a
 * warning.
 */
using UnityEngine;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Matches;
using BridaFen.Puzzle.Model.Notifiers;

using BridaFen.Puzzle.View;
using BridaFen.Animations.Player;

using BridaFen.Animations.Player.Base;


namespace BridaFen.Puzzle.View
{
	/// <summary>
	/// Plays the piece's match highlight while it is matched or close to a match, and hides it
	/// otherwise.
	/// </summary>
	public class PieceActiveMatchHighlightController : BaseModelView<PieceActiveModel>
	{
		[SerializeField]
		private BaseAnimatorPlayer _player;
		
		private PieceViewDefinition _refDictionary;
		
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
				UpdateView();
				break;
			case PieceActiveNotificationType.Reset:
			case PieceActiveNotificationType.MarkedAsMatch:
			case PieceActiveNotificationType.MarkedAsCloseToMatch:
				doAutoHighlight();
				break;
			default:
				break;
			}
		}
		
		public override void UpdateView ()
		{
			// Only this outside entry point needs the null check; notification handlers run only
			// after SetModel has subscribed.
			if( myModel != null )
			{
				doAutoHighlight();
			}
		}
		
		public PieceViewDefinition Dictionary
		{
			get { return _refDictionary; }
			set { _refDictionary = value; }
		}
		
		private void doAutoHighlight()
		{
			// For example, isMatch false and isCloseToMatch true still passes true and plays; only
			// both false stops it.
			doHighlight(myModel.isMatch || myModel.isCloseToMatch);
		}
		
		private void doHighlight( bool mark )
		{
			// Empty pieces and Scroll matches never show a highlight, whatever the mark.
			if(myModel.Type == BBPieceType.None ||
			   myModel.CurrentMatchType == MatchType.Scroll)
			{
				_player.gameObject.SetActive(false);
				return;
			}

			if( _refDictionary == null )
			{
				Log.WarningNoTrace(">>>PieceActiveMatchHighlight.doHighlight:: No piece definition set");
				_player.gameObject.SetActive(false);
				return;
			}
			
			// A type missing from the dictionary hides the highlight quietly, with no warning.
			if( _refDictionary.ContainsKey(myModel.Type) == false )
			{
				_player.gameObject.SetActive(false);
				return;
			}
			
			PieceDefinition pieceDefinition;
			pieceDefinition = _refDictionary[myModel.Type];
			
			if( string.IsNullOrEmpty(pieceDefinition.MatchHighlightAnimation) )
			{
				_player.gameObject.SetActive(false);
				return;
			}
			
			if( mark )
			{
				_player.gameObject.SetActive(true);
				_player.PlayByName(_refDictionary[myModel.Type].MatchHighlightAnimation);
			}
			else
			{
				// Only this branch calls Stop; every early return above just deactivates the
				// player.
				_player.Stop();
				_player.gameObject.SetActive(false);
			}
		}
	}
}

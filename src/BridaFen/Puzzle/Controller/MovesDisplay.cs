/*
 * Shows the current player's remaining moves in a tk2d text mesh. Awake subscribes to the
 * TurnController. Around each player change, the token subscription moves from the outgoing
 * current player to the incoming one, and the text is rewritten on every MovesUsedChanged. When a
 * token reports TurnsUsedChanged, the display stops listening to that token and shows a dash until
 * the next player change.
 */
using UnityEngine;
using BridaFen.Puzzle.Controller.Movement;

namespace BridaFen.Puzzle.Controller
{
/**
 * Monitor TurnController to update moves display
 */
	public class MovesDisplay : MonoBehaviour 
	{

#region Inspector

		[SerializeField] private TurnController _controller;
		[SerializeField] private tk2dTextMesh _textMesh;

#endregion

#region MonoBehaviour Methods

		/**
		 * Awake Cycle
		 * 
		 * following awake functions called during awake cycle
		 * 		+ subscribe to TurnController for changes in moves to update display
		 * 
		 * @return void
		 */
		private void Awake()
		{
			// Without a controller nothing is subscribed, so the text is never updated.
			if (_controller == null)
			{
				Log.WarningNoTrace(">>>MovesDisplay.Awake:: No TurnController attached.");
				return;
			}
			
			observeController();
		}

#endregion

		private void observeController()
		{
			_controller.Notifier.Subscribe(onNotify);
		}

		private void onNotify(TurnControllerNotificationObject notification)
		{
			switch (notification.Type)
			{
				// The Changing cases unsubscribe from whatever token is current at that moment,
				// and the Changed cases subscribe to the token current then, so each token is
				// observed while it is the current player's.
				case TurnControllerNotificationType.ChangingCurrentPlayer:
				case TurnControllerNotificationType.ChangingToFirstPlayer:
					if (_controller.CurrentPlayerToken != null)
					{
						_controller.CurrentPlayerToken.Notifier.Unsubscribe(onTokenNotify);
					}
					break;
			
				case TurnControllerNotificationType.ChangedCurrentPlayer:
				case TurnControllerNotificationType.ChangedToFirstPlayer:
					if (_controller.CurrentPlayerToken != null)
					{
						_controller.CurrentPlayerToken.Notifier.Subscribe(onTokenNotify);
						updateText();
					}
					break;
			}
		}

		private void onTokenNotify(TurnObjectNotificationObject notification)
		{
			switch (notification.Type)
			{
				case TurnObjectNotificationType.TurnsUsedChanged:
					if (_controller.CurrentPlayerToken != null)
					{
						_controller.CurrentPlayerToken.Notifier.Unsubscribe(onTokenNotify);
					}
					updateText("-");
				break;
				
				case TurnObjectNotificationType.MovesUsedChanged:
					updateText();
				break;
			}
		}

		private void updateText()
		{
			// Concatenating with an empty string turns the int into text, e.g. 5 becomes "5".
			updateText(string.Empty + _controller.CurrentPlayerToken.MovesRemaining);
		}

		private void updateText(string text)
		{
			_textMesh.text = text;
			// Commit makes the tk2d mesh rebuild with the new text.
			_textMesh.Commit();
		}
		
	}
}

/*
 * Keeps an end-turn button in step with one turn token. The Token setter hooks the token's
 * notifier, and each MovesUsedChanged or StateChanged notification enables, disables, relabels,
 * shows or hides the button. While the token is Active and this component is enabled, it listens
 * to TouchInputManager's first-touch and touch-end events: presses on the button are forwarded as
 * OnDown and OnClick messages, and the button is disabled while a piece is held. Every enable or
 * disable request goes through enableButton, where the AlwaysDisable flag overrides the request.
 */
using BridaFen.Common.Singleton;
using BridaFen.Puzzle.Controller.Movement;
using BridaFen.Puzzle.Model.Notifiers;
using BridaFen.Puzzle.View;
using UnityEngine;

namespace BridaFen.Puzzle.Controller
{
	/// <summary>
	/// Drives the end-turn button from the current turn token: it is enabled and relabelled as
	/// moves are used, and hidden while the token is not active.
	/// </summary>
	public class MatchButtonController : MonoBehaviour
	{
		[SerializeField] private BBButton _button;
		[SerializeField] private string _moveText;
		[SerializeField] private string _emptyText;

		private ITurnObject _token;
		private bool _registered;

		private bool _alwaysDisabled;

		private	void Awake()
		{
			// Placeholder label that stays until enableButton writes a localized text, which it
			// only does once a token is set.
			_button.text = "-";
		}

		private void OnEnable()
		{
			// On enable, touches are registered only if the token is already Active; otherwise
			// onStateChange registers them when the token becomes Active.
			if (_token != null && _token.State == TurnState.Active)
			{
				registerTouches();
			}
		}

		private void OnDisable()
		{
			// Does nothing when the handlers were never added, because unregisterTouches checks
			// _registered first.
			unregisterTouches();
		}

		// The flag keeps the touch handlers from being added twice when the token goes Active
		// repeatedly.
		private void registerTouches()
		{
			if (!_registered)
			{
				TouchInputManager.instance.onFirstTouch += onFirstTouch;
				TouchInputManager.instance.onTouchEnd += onTouchEnd;
				_registered = true;
			}
		}

		private void unregisterTouches()
		{
			if (_registered)
			{
				TouchInputManager.instance.onFirstTouch -= onFirstTouch;
				TouchInputManager.instance.onTouchEnd -= onTouchEnd;
				_registered = false;
			}
		}

		/// <summary>
		/// Setting a token unsubscribes from the previous token's notifier before subscribing to
		/// the new one.
		/// </summary>
		public ITurnObject Token
		{
			get { return _token; }
			set
			{
				if (_token != null)
				{
					_token.Notifier.Unsubscribe(onTokenNotify);
				}
				_token = value;
				if (_token != null)
				{
					_token.Notifier.Subscribe(onTokenNotify);
				}
			}
		}

		/// <summary>
		/// Turning the flag off enables the button even if the token has no moves left or is not
		/// Active, though enableButton still does nothing without a token.
		/// </summary>
		public void AlwaysDisable(bool value)
		{
			_alwaysDisabled = value;
			if (_alwaysDisabled)
			{
				enableButton(false);
			}
			else
			{
				enableButton(true);
			}
		}

		private void onTokenNotify(TurnObjectNotificationObject notification)
		{
			switch (notification.Type)
			{
				case TurnObjectNotificationType.MovesUsedChanged:
					onMoveUsed();
					break;
				case TurnObjectNotificationType.StateChanged:
					onStateChange();
					break;
			}
		}

		private void onMoveUsed()
		{
			// Example with MovesTotal 3: remaining 3 changes nothing, remaining 2 or 1 enables the
			// button with the move label, and remaining 0 disables it.
			if (_token.MovesRemaining <= 0)
			{
				enableButton(false);
			}
			if (0 < _token.MovesRemaining && _token.MovesRemaining < _token.MovesTotal)
			{
				enableButton(true);
			}
		}

		private void onStateChange()
		{
			if (_token.State == TurnState.Active)
			{
				_button.gameObject.SetActive(true);
				enableButton(true);
				// isActiveAndEnabled keeps the handlers off while this component is disabled;
				// OnEnable adds them later if the token is still Active.
				if (isActiveAndEnabled)
				{
					registerTouches();
				}
			}
			else
			{
				enableButton(false);
				_button.gameObject.SetActive(false);
				unregisterTouches();
			}
		}

		private void onFirstTouch(GameObject obj, Vector2 position)
		{
			// A touch on the button is forwarded as OnDown; a touch on any object that holds a
			// PieceActiveView disables the button until that touch ends.
			if (_button != null && _button.gameObject == obj)
			{
				obj.SendMessage("OnDown", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				var activePiece = obj.FindComponent<PieceActiveView>();
				if (activePiece != null)
				{
					enableButton(false);
				}
			}
		}

		private void onTouchEnd(GameObject obj, Vector2 position)
		{
			if (_button != null && _button.gameObject == obj)
			{
				obj.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				obj.SendMessage("OnUp", SendMessageOptions.DontRequireReceiver);
				// After a touch that is not on the button, the button is re-enabled as long as
				// moves remain; its label then depends on whether any move was used.
				if (_token.MovesRemaining > 0)
				{
					enableButton(true);
				}
			}
		}

		public void OnUserClick()
		{
			if (_token == null)
			{
				Log.WarningNoTrace(">>>MatchButtonController.OnUserClick:: No token available");
				return;
			}
			// UseTurn is only called when the token reports CanUseTurn, so clicks on a spent turn
			// are ignored.
			if (_token.CanUseTurn())
			{
				_token.UseTurn();
			}
		}

		private void enableButton(bool enable)
		{
			// The always-disabled flag wins over any request and shows the empty-text label.
			if (_alwaysDisabled)
			{
				_button.text = LocalizationManager.instance.Get(_emptyText);
				_button.buttonEnabled = false;
				return;
			}
			if (_token != null)
			{
				if (enable)
				{
					_button.buttonEnabled = true;
					// The empty text is shown while no move of the turn has been used yet, and the
					// move text once at least one has.
					if (_token.MovesRemaining == _token.MovesTotal)
					{
						_button.text = LocalizationManager.instance.Get(_emptyText);
					}
					else
					{
						_button.text = LocalizationManager.instance.Get(_moveText);
					}
				}
				else
				{
					_button.buttonEnabled = false;
				}
			}
		}
	}
}

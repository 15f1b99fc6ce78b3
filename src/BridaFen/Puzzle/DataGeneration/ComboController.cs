/*
 * Counts resolved matches into a running combo and a maximum, reporting changes through a
 * ComboControllerEventNotifier and playing a pooled ComboView for each counted match. Counting
 * runs only while ListenModel(true) keeps it subscribed to the puzzle model. Of the two outside
 * setters, only ResetCurrent raises an event.
 */
using UnityEngine;
using BridaFen.Puzzle.Controller;
using BridaFen.Puzzle.Model;
using BridaFen.Common.ObjectPool.Sync;
using BridaFen.Puzzle.Model.Matches;
using BridaFen.Common.Singleton;
using BridaFen.Puzzle.Model.Notifiers;

namespace BridaFen.Puzzle.DataGeneration {
	public class ComboController : BaseMC<PuzzleMatrixModel> {
		#region Editor variables
		[SerializeField]
		private ComboControllerEventNotifier _notifier;
		//Combo view pool
		[SerializeField]
		private GameObjectSyncPool _comboViewPool;
		#endregion
		#region Private variables
		private bool _listenModel;
		//Max combo value
		private int _maxCombo;
		//Current combo
		private int _currentCombo;
		#endregion

		protected override void Awake() {
			base.Awake();
			// The notifier is resolved first because the property setters call RaiseEvent on it
			// unconditionally.
			_notifier = this.CheckComponent<ComboControllerEventNotifier>(_notifier);
			_notifier.SetObserbable(this);

			//Get pool reference
			if(_comboViewPool == null) _comboViewPool = gameObject.FindComponent<GameObjectSyncPool>();
			if(_comboViewPool != null) _comboViewPool.InitPool(3);
		}

		//When temporary destroy prohibited matches or when all alive pieacs at same row/column got destroyed
		public void ResetCurrent() {
			_currentCombo = 0;
			_notifier.RaiseEvent(ComboNotificationType.CurrentComboReset);
		}

		/// <summary>
		/// Writes the fields directly, bypassing the setters, so listeners get no change events.
		/// </summary>
		public void Restore(int maxCombo, int currentCombo) {
			_maxCombo = maxCombo;
			_currentCombo = currentCombo;
		}

		public void ListenModel(bool listen) {
			if(listen) {
				// The _listenModel flag keeps subscription and unsubscription paired, so repeated
				// calls with the same value neither subscribe twice nor unsubscribe something
				// never subscribed.
				if(!_listenModel) myModel.Notifier.Subscribe(onPuzzleNotify);
			}
			else {
				if(_listenModel) myModel.Notifier.Unsubscribe(onPuzzleNotify);
			}
			_listenModel = listen;
		}

		//When new match found
		private void onPuzzleNotify(PuzzleNotificationObject notification) {
			switch(notification.Type) {
			case(PuzzleNotificationType.ResolvedItem):
				onResolvedItem(notification.Match);
				break;
			}
		}

		private void onResolvedItem(MatchItem item) {
			// Scroll matches neither add to nor reset the combo. Every other match raises
			// CurrentComboChanged, then MaxComboChanged on a new maximum: with both at 4, one
			// match sets both to 5 and raises two events.
			if(item.MatchedType == MatchType.Scroll) {
				return;
			}

			//Enumerate combo
			CurrentCombo++;
			//Save max combo number
			if(MaxCombo < CurrentCombo) MaxCombo = CurrentCombo;

			//Display combo
			if(_comboViewPool != null) {
				GameObject go = _comboViewPool.GetObject();
				ComboView comboView = go.FindComponent<ComboView>();
				// The counters are already updated by this point. Only the animation is skipped,
				// and the view is handed back to the pool at once.
				if(comboView == null) {
					Log.WarningNoTrace(">>>ComboController.onResolvedItem:: Could not find ComboView component. Cannot play animation.");
					//return borrowed view back
					_comboViewPool.ReturnObject(go);
					return;
				}
				// The callback returns this exact object to the pool when its animation completes.
				comboView.SetOnComplete(delegate() {
					_comboViewPool.ReturnObject(go);
				});
				comboView.transform.localPosition = item.Center;
				comboView.PlayCombo(CurrentCombo, item.PieceType);
			}
		}

		public ComboControllerEventNotifier Notifier {
			get {
				return _notifier;
			}
		}

		public int MaxCombo {
			get {
				return _maxCombo;
			}
			private set {
				_maxCombo = value;
				_notifier.RaiseEvent(ComboNotificationType.MaxComboChanged);
			}
		}

		public int CurrentCombo {
			get {
				return _currentCombo;
			}
			private set {
				_currentCombo = value;
				_notifier.RaiseEvent(ComboNotificationType.CurrentComboChanged);
			}
		}

		public GameObjectSyncPool Pool {
			get {
				return _comboViewPool;
			}
			set {
				_comboViewPool = value;
				if(_comboViewPool != null) _comboViewPool.InitPool(3);
			}
		}

		public bool isListening {
			get {
				return _listenModel;
			}
		}
	}
}

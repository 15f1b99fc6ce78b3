using UnityEngine;
using BridaFen.Animations.Player.Base;
using BridaFen.Common.Singleton;

namespace BridaFen.Puzzle.DataGeneration {
	//View which initiate combo text and some particular effects
	public class ComboView : MonoBehaviour {
		#region Editor variables
		//Main text
		[SerializeField]
		private tk2dTextMesh _mainText;
		//Ghost text
		[SerializeField]
		private tk2dTextMesh _ghostText;
		//Combo phrase (material for Localization manager)
		[SerializeField]
		private string _format;
		[SerializeField]
		private BaseAnimatorPlayer _player;
		[SerializeField]
		private ParticleSystem _system;
		//Forward color for internal use
		[SerializeField]
		private BBTypeColorPair[] _colors;
		#endregion

		private System.Action _onComplete;

		/// <summary>
		/// Uses _format as a localization key when it exists, and otherwise shows it as plain text
		/// with no count.
		/// </summary>
		public void PlayCombo(int comboCount, BBPieceType type) {
			if(Singleton<LocalizationManager>.instance.ExistKey(_format)) {
				_mainText.text = Singleton<LocalizationManager>.instance.Get(_format, comboCount);
				_ghostText.text = Singleton<LocalizationManager>.instance.Get(_format, comboCount);
			}
			else {
				_mainText.text = _format;
				_ghostText.text = _format;
			}
			_mainText.Commit();
			_ghostText.Commit();

			//Set on complete action
			_player.SetOnCompleteAction(onComplete);

			//Play animation
			_player.PlayFirst(null);

			//Setup particle color
			bool exist = false;
			// The first colour pair that matches the type is used; a type with no pair gets white
			// particles.
			for(int i = 0; i < _colors.Length; i++) {
				if(_colors[i].first == type) {
					_system.startColor = _colors[i].second;
					exist = true;
					break;
				}
			}
			if(!exist) {
				_system.startColor = Color.white;
			}
			_system.Play ();
		}

		public void SetOnComplete(System.Action action) {
			_onComplete = action;
		}

		/// <summary>
		/// The callback is cleared after it runs, so a view is returned to the pool at most once
		/// for each SetOnComplete.
		/// </summary>
		private void onComplete() {
			if(_onComplete != null) {
				//Return view to pool
				_onComplete();
				_onComplete = null;
			}
		}
	}
}

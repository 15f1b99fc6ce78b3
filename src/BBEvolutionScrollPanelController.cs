/*
 * A scroll panel of characters for evolution that tracks one selected character, keeps the
 * highlight on its item and reports each change through the model's callback. Initialization
 * creates the item map and runs a first model update, waiting for it to finish before wiring
 * scroll reports. EvolutionDone simply reruns the update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


	public class BBEvolutionScrollPanelController : BBScrollPanelController {
		private IDictionary<UserCharacter, BBScrollItemController> _items;

		public static DataModel CreateDataModel(
			UserProfile profile,
			Action<UserCharacter> selectedCharacterChangeAction = null,
			Action<float> scrollChangeAction = null,
			UserCharacter selectedCharacter = null,
			UnitConstants.UnitClass classFilter = UnitConstants.UnitClass.None
		) {
			return new DataModel() {
				profile = profile,
				selectedCharacterChangeAction = selectedCharacterChangeAction,
				scrollChangeAction = scrollChangeAction,
				selectedCharacter = selectedCharacter,
				classFilter = classFilter,
			};
		}

		new public DataModel model {
			get {
				return base.model as DataModel;
			}
		}

		public override UserCharacter selectedCharacter {
			get {
				return _selectedCharacter;
			}
			set {
				// Only a real change unhighlights the old item, highlights the new one and fires
				// the callback, so setting the same character twice does nothing.
				if (_selectedCharacter != value) {
					if (selectedItem != null) {
						selectedItem.highlighted = false;
					}
					_selectedCharacter = value;
					if (_selectedCharacter != null && selectedItem != null) {
						selectedItem.highlighted = true;
					}
					if (model.selectedCharacterChangeAction != null) {
						model.selectedCharacterChangeAction(_selectedCharacter);
					}
				}
			}
		}

		public BBScrollItemController selectedItem {
			get {
				BBScrollItemController item;
				// Yields null when nothing is selected or when the selected character has no item
				// in the map.
				return
					_selectedCharacter != null && _items.TryGetValue(_selectedCharacter, out item) ?
						item :
						null;
			}
		}

		protected override IEnumerator InitializePrimitive() {
			yield return StartCoroutine(base.InitializePrimitive());
			_items = new Dictionary<UserCharacter, BBScrollItemController>();
			_reservesOnly = false;
			var done = false;
			UpdateModel(c => {
				done = true;
			});
			while (!done) {
				yield return null;
			}
			// The scroll listener is attached only if a callback was given at initialization, and
			// it forwards the layout's Value rather than the event argument.
			if (model.scrollChangeAction != null) {
				_layout.OnScroll += s => {
					model.scrollChangeAction(_layout.Value);
				};
			}
		}

		protected void EvolutionDone() {
			UpdateModel();
		}


		#region DataModel
		new public class DataModel : BBScrollPanelController.DataModel {
			public Action<UserCharacter> selectedCharacterChangeAction = null;
		}
		#endregion
	}

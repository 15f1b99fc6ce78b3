using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LinqTools;
using System;


	/**
	 * `BBReservePanelController` is a `Controller` that manages a panel of
	 * reserve character. The character items are sequence into single
	 * container containing a fixed number of items. Currently there's no hard
	 * limit to the number of container but it assumed it wouldn't need to
	 * exceed two containers.
	 */
	public class BBReservePanelController : BBScrollPanelController {
		/**
		 * Dragging state of the scroll panel.
		 */
		private bool _dragging = false;

		/**
		 * Static build method to encapsulate the creation of a reserve scroll
		 * panel data model.
		 *
		 * @see DataModel
		 */
		public static DataModel CreateDataModel(
			UserProfile profile,
			Action<UserCharacter> selectedCharacterChangeAction = null,
			Action<float> scrollChangeAction = null,
			UserCharacter selectedCharacter = null,
			UnitConstants.UnitClass classFilter = UnitConstants.UnitClass.None,
			Action<BBDeckItemController, BBDeckItemController> swapAction = null
		) {
			return new DataModel() {
				profile = profile,
				selectedCharacterChangeAction = selectedCharacterChangeAction,
				scrollChangeAction = scrollChangeAction,
				selectedCharacter = selectedCharacter,
				classFilter = classFilter,
				swapAction = swapAction,
			};
		}

		/**
		 * Convenient shortcut for the `model` of this controller.
		 */
		new public DataModel model {
			get {
				return base.model as DataModel;
			}
		}

		override public UserCharacter selectedCharacter {
			get {
				return _selectedCharacter;
			}
			set {
				// A null value is ignored, so this setter cannot clear the selection.
				if (value == null) {
					return;
				}
				if (_selectedCharacter != value) {
					if (selectedItem != null) {
						selectedItem.highlighted = false;
					}
					_selectedCharacter = value;
					if (_selectedCharacter != null) {
						// The new character is assumed to have an item here; a character without
						// one makes selectedItem null and this throws.
						selectedItem.highlighted = true;
					}
					if (model.selectedCharacterChangeAction != null) {
						model.selectedCharacterChangeAction(_selectedCharacter);
					}
				}
			}
		}

		protected override IEnumerator InitializePrimitive() {
			yield return StartCoroutine(base.InitializePrimitive());
			_containers = new LinkedList<BBReserveItemContainer>();
			_controllers = new Dictionary<UserCharacter, BBBaseScrollItemController>();
			var done = false;
			UpdateModel(c => {
				done = true;
			});
			while (!done) {
				yield return null;
			}
			if (model.scrollChangeAction != null) {
				_layout.OnScroll += s => {
					model.scrollChangeAction(_layout.Value);
					// The page sound plays only away from both scroll ends and when the previous
					// event was not a background drag.
					if (_layout.Value > 0.01f && _layout.Value < 0.99f && !_dragging) {
						AudioController.PlaySFX(SFXClipType.PageScroll);
					}
					_dragging = _layout.isBackgroundButtonDown;
				};
			}
		}

		protected override void AddItem(UserCharacter character, Action<BBBaseScrollItemController> callback = null) {
			// Starts a new container when there is none or the last one is full; a capacity of 3
			// puts the fourth item in a second container.
			if (_containers.Last == null || _containers.Last.Value.count >= _containers.Last.Value.capacity) {
				var go = Instantiate(_containerPrefab) as GameObject;
				var c = go.GetComponent<BBReserveItemContainer>();
				_layout.ContentLayoutContainer.AddLayout(c.layout, tk2dUILayoutItem.FixedSizeLayoutItem());
				c.transform.localPosition = c.transform.localPosition.NewZ(0);
				_containers.AddLast(c);
			}
			var go2 = Instantiate(_itemPrefab) as GameObject;
			var controller = go2.GetComponent<BBDeckItemController>();
			_containers.Last.Value.AddItem(controller);
			controller.transform.localPosition = controller.transform.localPosition.NewZ(0);
			_controllers[character] = controller;
			controller.Initialize(
				BBDeckItemController.CreateDataModel(
					model.profile,
					character,
					BBDeckItemController.CharacterMode.Reserve,
					(Action<BBBaseScrollItemController>)(c => {
						selectedCharacter = c.model.character;
					}),
					(Action<BBDeckItemController>)(collided => {
						// Scrolling is turned off while an item is dragged so the drag does not
						// move the panel.
						GetComponent<tk2dUIScrollableArea>().enabled = false;
						if (collided != null && collided.model.characterMode == BBDeckItemController.CharacterMode.TeamMember) {
							collided.IsCollided = true;
						}
					}),
					(Action<BBDeckItemController, BBDeckItemController>)((dragged, collided) => {
						// Scrolling is turned back on at the drop, whether or not it hit a target.
						GetComponent<tk2dUIScrollableArea>().enabled = true;
						if (collided != null && collided.model.characterMode == BBDeckItemController.CharacterMode.TeamMember && model.swapAction != null) {
							// Arguments are passed as deck item then reserve item, the reverse of
							// the drag order, matching the deck side's swap.
							model.swapAction(collided, dragged);
						}
					})
				),
				c => {
					if (callback != null) {
						callback(controller);
					}
				}
			);
		}

		/**
		 * Replace a character in reserve with a character in deck.
		 *
		 * This method also ensures the character in reserve matching the
		 * current filtering of the panel continues to be qualified so.
		 */
		public void ReplaceCharacter(UserCharacter reserveCharacter, UserCharacter deckCharacter, Action<BBScrollPanelController> callback = null) {
			// The item is reused only when the incoming deck character still passes the class
			// filter; otherwise the full update rebuilds the list.
			if (model.classFilter == UnitConstants.UnitClass.None || deckCharacter.characterDM.UnitClass == model.classFilter) {
				// The deck character qualifies for the panel's filter so it's safe to
				// switch the item controller.
				var controller = (BBDeckItemController)_controllers[reserveCharacter];
				_controllers.Remove(reserveCharacter);
				_controllers[deckCharacter] = controller;
				controller.model.character = deckCharacter;
				controller.UpdateModel();
				// The selection is cleared because the selected reserve character may have left
				// the panel.
				_selectedCharacter = null;
			}
			UpdateModel(callback);
		}

		public void SetDragDropRaycastsActive(bool active) {
			foreach (BBDeckItemController c in _controllers.Values) {
				c.SetRayCastCollision(active);
			}
		}

		#region DataModel
		new public class DataModel : BBScrollPanelController.DataModel {
			/**
			 * Action performed when the selected character changes in the panel.
			 */
			public Action<UserCharacter> selectedCharacterChangeAction = null;

			/**
			 * Action to perform the swaping deck -> reserve.
			 */
			public Action<BBDeckItemController, BBDeckItemController> swapAction = null;
		}
		#endregion
	}
